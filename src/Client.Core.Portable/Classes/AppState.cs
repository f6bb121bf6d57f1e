/*
 * Mutable session state: user name, login and authorization flags, collection-cache flag, token
 * and device serial number.
 */
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class AppState : IAppState
    {
        public string CurrentUserName { get; set; }

        public bool IsUserLoggedIn { get; set; }

        public bool IsUserAuthorized { get; set; }

        public bool IsCollectionCached { get; set; }

        public string Token { get; set; }

        public string DeviceSerialNumber { get; set; }
    }
}
