/*
 * Converts millisecond timestamps to DateTime; 1000 gives UnixTime.Epoch plus one second.
 */
using System;
using Portable.Core.Utils;

namespace Client.Core.Portable.Helpers
{
    public static class UnixTimeHelper
    {
        public static DateTime Initial
        {
            get { return UnixTime.Epoch; }
        }

        public static DateTime GetDateTime(this long timestamp)
        {
            return UnixTime.Epoch.AddMilliseconds(timestamp);
        }
    }
}
