/*
 * A subscription provider on the IV10RestApi client; it only passes that client on to
 * RestApiSubscriptionProvider.
 */
using Client.DataProviders.Portable.Classes.RestApi;
using Client.Standalone.DataProviders.Portable.Interfaces;

namespace Client.Standalone.DataProviders.Portable.Classes
{
    public class V10RestApiSubscriptionProvider : RestApiSubscriptionProvider
    {
        public V10RestApiSubscriptionProvider(IV10RestApi restApi)
            : base(restApi)
        {
        }
    }
}
