/*
 * Async contract for social features: the current user, posts filtered by URI, author and time,
 * groups and their users, content bindings, and creating, sharing, commenting on and deleting
 * posts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Portable.Core.Models.Social;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface ISocialProvider
    {
        Task<User> GetMe();

        Task<IEnumerable<Post>> GetPosts();

        /// <summary>
        /// RestApiSocialProvider treats a null authorId as no author filter and the feed URI as no
        /// URI filter.
        /// </summary>
        Task<IEnumerable<Post>> GetPostsFiltered(string uri, string authorId, DateTime since);

        Task<IEnumerable<Group>> GetGroups();

        Task<IEnumerable<User>> GetGroupUsers(string groupId);

        Task<ContentBinding> CreateContentBinding(string uri, string type, string data);

        Task<Post> CreatePost(string data, string bindingId);

        Task DeletePost(string postId);

        Task<PostShare> SharePostToUser(string postId, string userId);

        Task<PostShare> SharePostToGroup(string postId, string groupId);

        Task<Comment> CreatePostComment(string postId, string data);

        Task DeletePostComment(string postId, string commentId);
    }
}
