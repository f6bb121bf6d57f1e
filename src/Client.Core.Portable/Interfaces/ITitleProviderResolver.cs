/*
 * Chooses the title provider that should serve a given URI string.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface ITitleProviderResolver
    {
        ITitleProvider Resolve(string uri);
    }
}
