/*
 * Slides the object along x by speed units per second, independent of frame rate.
 */
using UnityEngine;

public class CameraBackgroundTestMover : MonoBehaviour 
{
    public float speed;

	private void Update ()
    {
        transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
	}
}
