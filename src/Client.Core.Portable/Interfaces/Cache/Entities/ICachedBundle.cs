/*
 * Bundle fields that callers may set: the device serial and the local path.
 */
namespace Client.Core.Portable.Interfaces.Cache.Entities
{
    public interface ICachedBundle
    {
        string DeviceSn { get; set; }

        string LocalPath { get; set; }
    }
}
