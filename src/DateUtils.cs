using System;

/// <summary>
/// Times as milliseconds since the Unix epoch (UTC).
/// </summary>
public class DateUtils {
    public const long DayInMiliSeconds = 24L * 60 * 60 * 1000;

    /// <summary>
    /// The Unix epoch; an unset date reads as this value.
    /// </summary>
    public static readonly DateTime Jan1St1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long CurrentTimeMilliseconds {
        get {
            return DateTimeToMillis(DateTime.UtcNow);
        }
    }

    /// <summary>
    /// The date is taken as UTC, as every stored date is.
    /// </summary>
    public static long DateTimeToMillis(DateTime date) {
        return (long)(date - Jan1St1970).TotalMilliseconds;
    }
}
