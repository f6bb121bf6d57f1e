/*
 * Subscription fields readable by callers: id and name.
 */
namespace Client.Core.Portable.Interfaces.Cache.Entities
{
    public interface ICachedSubscription
    {
        string Id { get; }

        string Name { get; }
    }
}
