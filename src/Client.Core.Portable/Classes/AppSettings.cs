/*
 * A mutable holder for the API and site base URLs and a cache switch.
 */
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class AppSettings : IAppSettings
    {
        public string ApiUrl { get; set; }

        public string SiteUrl { get; set; }

        public bool UseCache { get; set; }
    }
}
