/*
 * Login, authorization, collection-cache and device state, kept between runs by SaveState.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IAppState
    {
        string CurrentUserName { get; set; }

        bool IsUserLoggedIn { get; set; }

        bool IsUserAuthorized { get; set; }

        bool IsCollectionCached { get; set; }

        string Token { get; set; }

        string DeviceSerialNumber { get; set; }
    }
}
