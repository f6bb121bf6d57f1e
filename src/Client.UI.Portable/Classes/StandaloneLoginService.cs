/*
 * Handles sign-in and sign-out for the standalone app. Login authorizes first and stores
 * credentials only when asked, and Logout clears the collection, stored credentials, environment
 * data and app state flags, then saves that state.
 */
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;
using Client.DataProviders.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models;

namespace Client.UI.Portable.Classes
{
    public class StandaloneLoginService : ILoginService
    {
        readonly IAppState _appState;
        readonly IAuthorizationProvider _authorization;
        readonly IUserCredentialsManager _userCredentialsManager;
        readonly ICollection _collection;
        readonly IStandaloneAppEnvironment _standaloneAppEnvironment;

        public StandaloneLoginService(IAppState appState, IUserCredentialsManager userCredentialsManager, ICollection collection, IAuthorizationProvider authorization, IStandaloneAppEnvironment standaloneAppEnvironment)
        {
            _appState = appState;
            _authorization = authorization;
            _standaloneAppEnvironment = standaloneAppEnvironment;
            _userCredentialsManager = userCredentialsManager;
            _collection = collection;
        }

        public async Task Login(string userName, string password, bool rememberMe)
        {
            // If authorization throws, the exception propagates and the credentials below are
            // never saved.
            await _authorization.Authorize(new AuthorizationRequest
            {
                Login = userName,
                Password = password
            });

            // Credentials are stored only after authorization has completed without an exception.
            if (rememberMe)
            {
                _userCredentialsManager.SaveCredentials(new UserCredentials()
                {
                    UserName = userName,
                    Password = password
                });
            }
        }

        public virtual async Task Logout()
        {
            _collection.SourceGroups = null;

            // Must run before CurrentUserName is reset to null below, since it needs the name to
            // find which credentials to remove.
            _userCredentialsManager.RemoveCredentials(_appState.CurrentUserName);

            _standaloneAppEnvironment.Clear();

            _appState.CurrentUserName = null;
            _appState.IsUserLoggedIn = false;
            _appState.IsUserAuthorized = false;
            _appState.IsCollectionCached = false;

            // Saved last so the stored state already has every flag reset to logged out.
            _standaloneAppEnvironment.SaveState(_appState);
        }
    }
}
