using UnityEngine;

// FUNCTION: This code allows us to grab functions from the animations that we drag in. We just
// make the events' function names the same as this class' function names. Yup.
public class SpecialsAnimationsEvents : MonoBehaviour
{
    public void callFunction(string function_name)
    {
        // Sends to this object and its parents, so any script up the hierarchy with a method of
        // that name gets called.
        SendMessageUpwards(function_name);
    }

    public void startSpecial()
    {
        transform.root.gameObject.GetComponent<CharacterSpecial>().startSpecial();
    }

    public void stopSpecial()
    {
        transform.root.gameObject.GetComponent<CharacterSpecial>().stopSpecial();
    }
}
