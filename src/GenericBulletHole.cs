/*
 * A bullet hole that gets its random sprite through Hole and tints itself with the main camera's
 * PixelColorPicker color when one exists. It throws optional debris on Start and again on each
 * Restart from recycling.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GenericBulletHole : Hole, RecyclableInterface {

	//--------------------------------------------------------------------------

	public GameObject optional_debris_prefab;

	//--------------------------------------------------------------------------
	// Hole interface

	override public void Awake(){
		base.Awake();
	}

	// Use this for initialization
	override public void Start () {
		base.Start();

		// Without a PixelColorPicker on the main camera, the sprite keeps its prefab color.
		if(UnityEngine.Camera.main.GetComponent<PixelColorPicker>()){
			GetComponent<SpriteRenderer> ().color = UnityEngine.Camera.main.GetComponent<PixelColorPicker>().color;
		}

		launchDebris();
	}

	// Update is called once per frame
	override public void FixedUpdate () {
		base.FixedUpdate();
	}

	//--------------------------------------------------------------------------
	// Recyclable interface
	//--------------------------------------------------------------------------
	override public void Update(){
		base.Update();
	}

	override public void OnCollisionEnter2D(Collision2D collision_2d){
		base.OnCollisionEnter2D(collision_2d);
	}

	override public void OnTriggerEnter2D(Collider2D collider_2d){
		base.OnTriggerEnter2D(collider_2d);
	}

	//--------------------------------------------------------------------------

	protected void launchDebris(){

		// Holes without a debris prefab skip this step.
		if(optional_debris_prefab == null){
			return;
		}

		ObscuredVector3 position = (ObscuredVector3)transform.position;

		// The debris spawns at the hole's position with no rotation and becomes its child, so it
		// is removed together with the hole.
		GameObject debris = (GameObject)GameObject.Instantiate(optional_debris_prefab, (Vector3)position, Quaternion.identity);
		debris.transform.SetParent(transform);
	}


	public void Restart(){

		// A recycled hole launches fresh debris here, since Start does not run again when an
		// object is reused.
		launchDebris();
	}

	public void Shutdown(){

	}
}
