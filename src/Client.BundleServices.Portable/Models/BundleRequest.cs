/*
 * Parts of a bundle URI: the content item id, a path inside the bundle, and a base URI.
 */
namespace Client.BundleServices.Portable.Models
{
    public class BundleRequest
    {
        public string ContentItemId { get; set; }

        public string Path { get; set; }

        public string BaseUri { get; set; }
    }
}
