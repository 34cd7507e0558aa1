/*
 * Adds a BaseCharacter component to its own object on Start, passing the type through a helper
 * that adds whatever component type it receives.
 */
using UnityEngine;

public class SendingType : MonoBehaviour {
    // Use this for initialization
    void Start() {
        ReceiveType(typeof(BaseCharacter));
    }

    void ReceiveType(System.Type received_object) {
        this.gameObject.AddComponent(received_object);
    }
}
