/*
 * A social post: author id and author, data text, numeric date and last-update values, a delivery
 * flag, its content binding, its comments and its shares.
 */
using System.Collections.Generic;

namespace Portable.Core.Models.Social
{
    public class Post
    {
        public string Id { get; set; }

        public string AuthorId { get; set; }

        public User Author { get; set; }

        public string Data { get; set; }

        public long Date { get; set; }

        public long LastUpdate { get; set; }

        public bool Delivered { get; set; }

        public ContentBinding ContentBinding { get; set; }

        public List<Comment> Comments { get; set; }

        public List<PostShare> Shares { get; set; }
    }
}
