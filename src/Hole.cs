/*
 * Base class for bullet holes and wounds. Awake gives each one a random sprite from the serialized
 * list, and the other hooks are empty virtual methods that subclasses override and chain to.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hole : MonoBehaviour {
	
	protected SpriteRenderer sprite_renderer;

	[SerializeField]
	protected List<Sprite> sprites = new List<Sprite>();

	//--------------------------------------------------------------------------
	// BulletHole

	virtual public void Awake(){

		sprite_renderer = GetComponent<SpriteRenderer>();

		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1. An
		// empty list gives Range(0, 0) = 0, and the indexing throws.
		sprite_renderer.sprite = sprites[Random.Range(0, sprites.Count)];
	}

	// Use this for initialization
	virtual public void Start () {
		
	}

	// Update is called once per frame
	virtual public void FixedUpdate () {

	}

	//--------------------------------------------------------------------------
	// Recyclable interface
	//--------------------------------------------------------------------------
	virtual public void Update(){

	}

	virtual public void OnCollisionEnter2D(Collision2D collision_2d){

	}

	virtual public void OnTriggerEnter2D(Collider2D collider_2d){

	}

	//--------------------------------------------------------------------------
	// Hole interface
	//--------------------------------------------------------------------------
	virtual public void scaleForGround(){

		// Halves the height for holes on the ground, while scaleForObjects halves the width
		// instead.
		transform.localScale = new Vector3(1.0f, 0.5f, 1.0f);
	}

	virtual public void scaleForObjects(){
		
		transform.localScale = new Vector3(0.5f, 1.0f, 1.0f);
	}
}
