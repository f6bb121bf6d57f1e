/*
 * Maps profile, post, group, binding, share and comment operations onto RestApi calls under
 * social/. Every post read or created through this class comes back with Delivered set to true.
 * Reads go through the private GetPosts helper; GetPostsFiltered only builds the query string for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Core.Portable.Helpers;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models.Social;
using Portable.Core.Utils;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiSocialProvider : ISocialProvider
    {
        readonly IRestApi _restApi;

        public RestApiSocialProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public Task<User> GetMe()
        {
            return _restApi.Get<User>("social/me");
        }

        public Task<IEnumerable<Post>> GetPosts()
        {
            return GetPosts("social/posts");
        }

        /// <summary>
        /// Posts updated after the time: for the global feed's URI all of them, else those bound to the URI.
        /// </summary>
        public Task<IEnumerable<Post>> GetPostsFiltered(string uri, string authorId, DateTime since)
        {
            // Sent as epoch milliseconds after conversion to UTC: 1970-01-01 00:00:01 UTC gives
            // since=1000.
            var query = string.Format("social/posts?since={0}", UnixTime.GetTimestamp(since));
            // This is an exact string comparison, so a feed URI that differs in case or by a
            // trailing slash is sent as a uri filter.
            if (uri != UriHelper.FeedUri)
            {
                // Escaping keeps characters such as ? & / inside the URI from splitting the query.
                query += "&uri=" + Uri.EscapeDataString(uri);
            }

            // Null means no author filter, but an empty string still sends author=.
            if (authorId != null)
            {
                query += "&author=" + Uri.EscapeDataString(authorId);
            }

            return GetPosts(query);
        }

        public async Task<IEnumerable<Group>> GetGroups()
        {
            return await _restApi.Get<List<Group>>("social/groups");
        }

        public async Task<IEnumerable<User>> GetGroupUsers(string groupId)
        {
            return await _restApi.Get<List<User>>(string.Format("social/groups/{0}/users", groupId));
        }

        public Task<ContentBinding> CreateContentBinding(string uri, string type, string data)
        {
            // The binding returned is the one the server sends back, not the object posted.
            return _restApi.Post<ContentBinding>("social/bindings", new ContentBinding { Uri = uri, Type = type, Data = data });
        }

        public async Task<Post> CreatePost(string data, string bindingId)
        {
            // A null bindingId is serialized as "BindingId": null rather than left out.
            var post = await _restApi.Post<Post>("social/posts", new { Data = data, BindingId = bindingId });
            // Delivered is set only on the returned object; it is not sent to the server.
            post.Delivered = true;
            return post;
        }

        public Task DeletePost(string postId)
        {
            // The post id goes into the path without escaping.
            return _restApi.Delete("social/posts/" + postId);
        }

        public Task<PostShare> SharePostToUser(string postId, string userId)
        {
            // Both share methods post to this same path; only one of UserId and GroupId is filled
            // in the body.
            return _restApi.Post<PostShare>(string.Format("social/posts/{0}/shares", postId), new PostShare { UserId = userId });
        }

        public Task<PostShare> SharePostToGroup(string postId, string groupId)
        {
            return _restApi.Post<PostShare>(string.Format("social/posts/{0}/shares", postId), new PostShare { GroupId = groupId });
        }

        public Task<Comment> CreatePostComment(string postId, string data)
        {
            return _restApi.Post<Comment>(string.Format("social/posts/{0}/comments", postId), new Comment { Data = data });
        }

        public Task DeletePostComment(string postId, string commentId)
        {
            return _restApi.Delete(string.Format("social/posts/{0}/comments/{1}", postId, commentId));
        }

        async Task<IEnumerable<Post>> GetPosts(string query)
        {
            var posts = await _restApi.Get<List<Post>>(query);
            // List.ForEach marks each post in place before it is returned.
            posts.ForEach(p => p.Delivered = true);
            return posts;
        }
    }
}
