/*
 * Gets a subscription's software key with a GET on subscriptions/{id}/software through the V10
 * API.
 */
using System.Threading.Tasks;
using Client.Standalone.DataProviders.Portable.Interfaces;
using Client.Standalone.DataProviders.Portable.Models;

namespace Client.Standalone.DataProviders.Portable.Classes
{
    public class V10RestApiSoftwareKeyProvider : IV10RestApiSoftwareKeyProvider
    {
        readonly IV10RestApi _restApi;

        public V10RestApiSoftwareKeyProvider(IV10RestApi restApi)
        {
            _restApi = restApi;
        }

        public Task<V10SoftwareKey> Get(string subscriptionId)
        {
            // The subscription id goes into the path without escaping.
            return _restApi.Get<V10SoftwareKey>(string.Format("subscriptions/{0}/software", subscriptionId));
        }
    }
}
