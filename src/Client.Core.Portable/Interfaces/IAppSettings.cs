/*
 * Read-only settings: API and site URLs and the cache flag.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IAppSettings
    {
        string ApiUrl { get; }

        string SiteUrl { get; }

        bool UseCache { get; }
    }
}
