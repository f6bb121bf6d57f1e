/*
 * Lists a subscription's leases and gets a lease's license through GETs on subscription-scoped
 * paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiLeaseProvider : ILeaseProvider
    {
        readonly IRestApi _restApi;

        public RestApiLeaseProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public async Task<IEnumerable<Lease>> Get(string subscriptionId)
        {
            // A JSON null body deserializes to null, not an empty list.
            return await _restApi.Get<List<Lease>>(string.Format("subscriptions/{0}/leases", subscriptionId));
        }

        public async Task<License> GetLicense(string subscriptionId, string leaseId)
        {
            // Both ids go into the path without escaping.
            return await _restApi.Get<License>(string.Format("subscriptions/{0}/leases/{1}/license", subscriptionId, leaseId));
        }
    }
}
