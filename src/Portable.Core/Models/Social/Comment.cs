/*
 * A comment on a post: its id, post id, author, a numeric date and its data text.
 */
namespace Portable.Core.Models.Social
{
    public class Comment
    {
        public string Id { get; set; }

        public string PostId { get; set; }

        public User Author { get; set; }

        public long Date { get; set; }

        public string Data { get; set; }
    }
}
