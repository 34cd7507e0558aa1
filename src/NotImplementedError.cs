/// <summary>
/// Thrown where the game reaches a case it has no handling for.
/// </summary>
public class NotImplementedError : System.Exception {
    public NotImplementedError(string message) : base(message) {
    }
}
