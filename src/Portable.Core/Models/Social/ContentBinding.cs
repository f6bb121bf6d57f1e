/*
 * A content binding: id, URI, type and a data string.
 */
namespace Portable.Core.Models.Social
{
    public class ContentBinding
    {
        public string Id { get; set; }

        public string Uri { get; set; }

        public string Type { get; set; }

        public string Data { get; set; }
    }
}
