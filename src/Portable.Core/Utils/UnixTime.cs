/*
 * Converts DateTime values to milliseconds since the Unix epoch.
 */
using System;

namespace Portable.Core.Utils
{
    public static class UnixTime
    {
        public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public static long GetTimestamp(DateTime date)
        {
            // Local and Unspecified kinds are converted from local time to UTC, and the cast
            // truncates, so 1.9 ms gives 1.
            return (long)(date.ToUniversalTime() - Epoch).TotalMilliseconds;
        }
    }
}
