/*
 * Server calls that bind a lease to a device serial number or unbind it; both return the lease.
 */
using System.Threading.Tasks;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface IBundleProvider
    {
        Task<Lease> Bind(string subscriptionId, string leaseId, string deviceSerialNumber);

        Task<Lease> Unbind(string subscriptionId, string leaseId);
    }
}
