/*
 * A title provider for bundle URIs, implemented by BundleContentProvider.
 */
using Client.Core.Portable.Interfaces;

namespace Client.BundleServices.Portable.Classes
{
    public interface IBundleTitleProvider : ITitleProvider
    {
    }
}
