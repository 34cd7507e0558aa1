/*
 * Declares a Unity component class that holds no state and defines no behavior.
 */
using UnityEngine;

public class BackgroundsController:MonoBehaviour {
	public BackgroundsController() { }
}
