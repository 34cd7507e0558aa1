/// <summary>
/// A yes/no dialog: it shows itself, wires its yes, no and close buttons, and removes the listeners
/// again when it is answered.
/// </summary>
public interface AreYouSureInterface
{
    void enableAreYouSureUI();
    void initializeListeners();
    void removeAreYouSureListeners();
    void yes_Button();
    void no_Button();
    void close_Button();
}
