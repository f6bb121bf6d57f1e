/*
 * Lists subscriptions with a GET on subscriptions, read as a list of Subscription.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiSubscriptionProvider : ISubscriptionProvider
    {
        readonly IRestApi _restApi;

        public RestApiSubscriptionProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public async Task<IEnumerable<Subscription>> Get()
        {
            // A JSON null body gives null, not an empty list.
            return await _restApi.Get<List<Subscription>>("subscriptions");
        }
    }
}
