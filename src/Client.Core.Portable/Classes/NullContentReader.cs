using System.IO;
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    /// <summary>
    /// For content that its view reads itself, such as a web page: an empty stream.
    /// </summary>
    public class NullContentReader : INullContentReader
    {
        public async Task<Stream> ReadContent(string uri)
        {
            return Stream.Null;
        }
    }
}
