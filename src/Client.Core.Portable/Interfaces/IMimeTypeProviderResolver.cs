/*
 * Chooses the MIME type provider that should serve a given URI string.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IMimeTypeProviderResolver
    {
        IMimeTypeProvider Resolve(string uri);
    }
}
