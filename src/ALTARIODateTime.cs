using System;

/// <summary>
/// A date that JsonUtility can save with the account data: it is held as a unix timestamp in
/// seconds (UTC), the form the server exchanges, and converts to and from DateTime.
/// </summary>
[Serializable]
public class ALTARIODateTime
{
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public double unix_timestamp;

    /// <summary>
    /// The moment of construction.
    /// </summary>
    public ALTARIODateTime()
    {
        unix_timestamp = (DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
    }

    public ALTARIODateTime(double the_unix_timestamp)
    {
        unix_timestamp = the_unix_timestamp;
    }

    public static ALTARIODateTime now()
    {
        return new ALTARIODateTime();
    }

    public static implicit operator ALTARIODateTime(DateTime datetime)
    {
        return new ALTARIODateTime((datetime - UNIX_EPOCH).TotalSeconds);
    }

    /// <summary>
    /// A date never set (null) reads as DateTime.MinValue, the mark of "not yet" its callers test for.
    /// </summary>
    public static implicit operator DateTime(ALTARIODateTime altario_datetime)
    {
        if (altario_datetime == null)
            return DateTime.MinValue;

        return UNIX_EPOCH.AddSeconds(altario_datetime.unix_timestamp);
    }

    public ALTARIODateTime AddMinutes(double minutes)
    {
        return new ALTARIODateTime(unix_timestamp + minutes * 60);
    }

    public TimeSpan Subtract(DateTime datetime)
    {
        return ((DateTime)this).Subtract(datetime);
    }

    public override string ToString()
    {
        return ((DateTime)this).ToString();
    }
}
