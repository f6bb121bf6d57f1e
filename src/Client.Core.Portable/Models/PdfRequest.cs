/*
 * Names a URI, a post reference and a page, all held as strings.
 */
namespace Client.Core.Portable.Models
{
    public class PdfRequest
    {
        public string Uri { get; set; }

        public string PostRef { get; set; }

        public string Page { get; set; }
    }
}
