/*
 * Returns the current UTC time as Unix seconds, or milliseconds when isMinseconds is true, rounded
 * by Convert.ToInt64; the DateTime value it extends does not affect the result.
 */
using System;

namespace DravoVel.Framework.Extension
{
    public static class DateTimeExtensions
    {
        public static long CurrentTimeStamp(this DateTime dateTime, bool isMinseconds = false)
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(isMinseconds ? ts.TotalMilliseconds : ts.TotalSeconds);
        }
    }
}
