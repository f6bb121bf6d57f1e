/*
 * Fetches a lease's bundle for one device as streamed HTTP content through RestApi.GetContent.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Client.DataProviders.Portable.Interfaces;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiBundleFileProvider : IBundleFileProvider
    {
        readonly IRestApi _restApi;

        public RestApiBundleFileProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public Task<HttpContent> Get(string subscriptionId, string leaseId, string deviceSerialNumber, CancellationToken cancellationToken)
        {
            // Only the serial number is escaped; the ids go into the path as given, and a null
            // serial throws ArgumentNullException here.
            var path = string.Format("subscriptions/{0}/leases/{1}/bundle?device={2}", subscriptionId, leaseId, Uri.EscapeDataString(deviceSerialNumber));
            return _restApi.GetContent(path, cancellationToken);
        }
    }
}
