/*
 * A content item: id, title, authors, cover image URL and a demo flag.
 */
namespace Portable.Core.Models
{
    public class ContentItem
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string[] Authors { get; set; }

        public string CoverUrl { get; set; }

        public bool IsDemo { get; set; }
    }
}
