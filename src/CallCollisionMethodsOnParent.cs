/*
 * Forwards each 2D trigger and collision callback that this child collider receives to the root
 * object of its hierarchy through SendMessage. Scripts on the root can then react to hits on child
 * colliders, since SendMessage reaches every MonoBehaviour on the root that has a method with the
 * matching name.
 */
using UnityEngine;

public class CallCollisionMethodsOnParent : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // DontRequireReceiver keeps the call silent when nothing on the root has a handler.
        transform.root.SendMessage("OnTriggerEnter2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        transform.root.SendMessage("OnTriggerStay2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        transform.root.SendMessage("OnTriggerExit2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        transform.root.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        transform.root.SendMessage("OnCollisionStay2D", collision, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        transform.root.SendMessage("OnCollisionExit2D", collision, SendMessageOptions.DontRequireReceiver);
    }
}
