/*
 * A wound sprite, with its random sprite chosen in Hole.Awake, that spawns blood as its child on
 * Start. It destroys itself once the body part it is parented to has its PolygonCollider2D
 * disabled.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FleshWound : Hole, RecyclableInterface {

	[SerializeField]
	protected GameObject blood_prefab;
	[SerializeField]
	protected ObscuredBool is_dismemberment;

	//--------------------------------------------------------------------------
	// Hole interface

	override public void Awake(){
		base.Awake();
	}

	// Use this for initialization
	override public void Start () {
		base.Start();

		spawnBlood();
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

		// The wound must have a parent, or transform.parent is null here. It is destroyed in the
		// first Update after the parent's collider is switched off.
		if(transform.parent.gameObject.GetComponent<PolygonCollider2D>() != null && transform.parent.gameObject.GetComponent<PolygonCollider2D>().enabled == false){
			Destroy(gameObject);
		}
	}

	override public void OnCollisionEnter2D(Collision2D collision_2d){
		base.OnCollisionEnter2D(collision_2d);
	}

	override public void OnTriggerEnter2D(Collider2D collider_2d){
		base.OnTriggerEnter2D(collider_2d);
	}

	protected void spawnBlood(){
		// Blood is created at the wound with no rotation and parented to it, so it moves and is
		// destroyed along with the wound.
		GameObject blood = GameObject.Instantiate(blood_prefab, transform.position, Quaternion.identity, transform);
	}

	public void Restart(){

	}

	public void Shutdown(){

	}
}
