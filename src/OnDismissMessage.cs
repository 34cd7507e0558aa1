/// <summary>
/// Called when a TransitionMessage is dismissed.
/// </summary>
public delegate void OnDismissMessage();
