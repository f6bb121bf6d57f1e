/*
 * Keeps RestApiContentItemProvider's behaviour unchanged but requires an IV10RestApi in its
 * constructor.
 */
using Client.DataProviders.Portable.Classes.RestApi;
using Client.Standalone.DataProviders.Portable.Interfaces;

namespace Client.Standalone.DataProviders.Portable.Classes
{
    public class V10RestApiContentItemProvider : RestApiContentItemProvider
    {
        public V10RestApiContentItemProvider(IV10RestApi restApi)
            : base(restApi)
        {
        }
    }
}
