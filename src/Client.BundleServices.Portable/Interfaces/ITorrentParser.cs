/*
 * Interface with no members; implementers need provide nothing.
 */
namespace Client.BundleServices.Portable.Interfaces
{
    public interface ITorrentParser
    {
    }
}
