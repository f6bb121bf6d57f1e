/*
 * Logs in by posting the login and password to auth. It then writes the returned token and the
 * user name into app state and saves that state. Later RestApi calls send this token as the bearer
 * header.
 */
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;
using Client.DataProviders.Portable.Interfaces;
using Newtonsoft.Json.Linq;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiAuthProvider : IAuthorizationProvider
    {
        readonly IRestApi _restApi;
        readonly IAppState _appState;
        readonly IAppEnvironment _appEnvironment;

        public RestApiAuthProvider(IRestApi restApi, IAppState appState, IAppEnvironment appEnvironment)
        {
            _restApi = restApi;
            _appState = appState;
            _appEnvironment = appEnvironment;
        }

        public async Task Authorize(AuthorizationRequest request)
        {
            var response = await _restApi.Post<JObject>("auth", request);

            // A response without a Token field gives null here, and requests then go without an
            // Authorization header.
            _appState.Token = (string)response["Token"];
            _appState.CurrentUserName = request.Login;
            _appState.IsUserLoggedIn = true;
            _appState.IsUserAuthorized = true;

            // This runs only after the post succeeded; a failed post throws before any state field
            // changes.
            _appEnvironment.SaveState(_appState);
        }
    }
}
