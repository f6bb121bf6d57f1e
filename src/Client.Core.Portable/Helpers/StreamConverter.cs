/*
 * Reads a stream from its current position into a byte array and disposes that stream.
 */
using System.IO;

namespace Client.Core.Portable.Helpers
{
    public static class StreamConverter
    {
        public static byte[] ToMemoryBytes(Stream stream)
        {
            using (stream)
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
