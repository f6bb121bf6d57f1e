/*
 * Binds a lease to a device, or unbinds it, by posting to the lease's bind or unbind path, and
 * returns the lease as the server sends it back.
 */
using System.Threading.Tasks;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiBundleProvider : IBundleProvider
    {
        readonly IRestApi _restApi;

        public RestApiBundleProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public async Task<Lease> Bind(string subscriptionId, string leaseId, string deviceSerialNumber)
        {
            // The anonymous object serializes to a JSON body of the form {"DeviceSerialNumber":
            // ...}.
            return await _restApi.Post<Lease>(string.Format("subscriptions/{0}/leases/{1}/bind", subscriptionId, leaseId), new { DeviceSerialNumber = deviceSerialNumber });
        }

        public async Task<Lease> Unbind(string subscriptionId, string leaseId)
        {
            // Null data makes RestApi send this post with no body.
            return await _restApi.Post<Lease>(string.Format("subscriptions/{0}/leases/{1}/unbind", subscriptionId, leaseId), null);
        }
    }
}
