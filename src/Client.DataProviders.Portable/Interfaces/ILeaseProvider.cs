/*
 * Fetches a subscription's leases, or the license of one lease, asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface ILeaseProvider
    {
        Task<IEnumerable<Lease>> Get(string subscriptionId);

        Task<License> GetLicense(string subscriptionId, string leaseId);
    }
}
