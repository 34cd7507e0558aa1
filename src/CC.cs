/// <summary>
/// Common constants.
/// </summary>
public static class CC
{
    public const int Zero = 0;
}
