/*
 * Reports whether a URI may be opened by a user who has not logged in.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IUriChecker
    {
        bool CanAnonymousAccess(string uri);
    }
}
