/*
 * Destroys its object as soon as its renderer is no longer seen by any camera.
 */
using UnityEngine;

public class DestroyWhenBecomesInvisible : MonoBehaviour
{

  void OnBecameInvisible()
  {
    Destroy(gameObject);
  }
}
