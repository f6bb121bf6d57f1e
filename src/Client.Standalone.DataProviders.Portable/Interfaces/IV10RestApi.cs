/*
 * Marker that adds nothing to IRestApi; RestApi implements it, so classes can ask for it by this
 * type.
 */
using Client.DataProviders.Portable.Interfaces;

namespace Client.Standalone.DataProviders.Portable.Interfaces
{
    public interface IV10RestApi : IRestApi
    {
    }
}
