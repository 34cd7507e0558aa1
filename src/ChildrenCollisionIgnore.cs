/*
 * Only logs an error when started; it changes no collisions.
 */
using UnityEngine;

public class ChildrenCollisionIgnore : MonoBehaviour 
{
	void Start () 
    {
        Debug.LogError("Very bad method, add what is needed into collision matrix instead!");
	}
}
