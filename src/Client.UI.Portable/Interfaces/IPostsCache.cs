/*
 * Stores the current user and the posts; reading the user is synchronous, while posts are read,
 * saved and cleared asynchronously.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using global::Portable.Core.Models.Social;

    public interface IPostsCache
    {
        User GetMe();

        Task SaveMe(User me);

        Task<IEnumerable<Post>> GetPosts();

        Task SavePosts(IEnumerable<Post> posts);

        Task ClearCachedPosts();
    }
}
