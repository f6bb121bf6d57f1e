/*
 * Fetches a bundle's file as HTTP content for a lease and a device serial, cancellable by token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface IBundleFileProvider
    {
        Task<HttpContent> Get(string subscriptionId, string leaseId, string deviceSerialNumber, CancellationToken cancellationToken);
    }
}
