/*
 * Decides which view model type a URI opens once login state is applied. A logged-out user is
 * redirected to the login screen unless the URI allows anonymous access, and a logged-in user
 * asking for login goes to the collection. The adjusted URI is then passed to the app view model
 * resolver.
 */
using System;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Helpers;
using Client.UI.Portable.Interfaces;

namespace Client.UI.Portable.Classes
{
    public class ViewModelTypeResolver: IViewModelTypeResolver
    {
        readonly IAppState _appState;
        readonly IUriChecker _uriChecker;
        readonly IAppViewModelTypeResolver _appViewModelTypeResolver;

        public ViewModelTypeResolver(IAppState appState, IUriChecker uriChecker, IAppViewModelTypeResolver appViewModelTypeResolver)
        {
            _appState = appState;
            _uriChecker = uriChecker;
            _appViewModelTypeResolver = appViewModelTypeResolver;
        }

        public Type Resolve(string uri)
        {
            // Example: logged out with a URI that denies anonymous access, the URI becomes the
            // login URI and LoginViewModel is returned.
            if (!_appState.IsUserLoggedIn)
            {
                if (!_uriChecker.CanAnonymousAccess(uri))
                {
                    uri = UriHelper.LoginUri;
                }
            } 
            else if (UriHelper.IsLoginUri(uri))
            {
                // Stops a logged-in user from landing on the login screen again.
                uri = UriHelper.CollectionUri;
            }
            
            return _appViewModelTypeResolver.Resolve(uri);
        }
    }
}
