/*
 * A license holding a single Data string.
 */
namespace Portable.Core.Models
{
    public class License
    {
        public string Data { get; set; }
    }
}
