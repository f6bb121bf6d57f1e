/*
 * A lease provider on the IV10RestApi client; it only passes that client on to
 * RestApiLeaseProvider.
 */
using Client.DataProviders.Portable.Classes.RestApi;
using Client.Standalone.DataProviders.Portable.Interfaces;

namespace Client.Standalone.DataProviders.Portable.Classes
{
    public class V10RestApiLeaseProvider : RestApiLeaseProvider
    {
        public V10RestApiLeaseProvider(IV10RestApi restApi)
            : base(restApi)
        {
        }
    }
}
