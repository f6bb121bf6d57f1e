/*
 * An id paired with a byte array held in Data.
 */
namespace Client.Standalone.DataProviders.Portable.Models
{
    public class V10SoftwareKey
    {
        public string Id { get; set; }

        public byte[] Data { get; set; }
    }
}
