/*
 * Links a post to a user id and a group id.
 */
namespace Portable.Core.Models.Social
{
    public class PostShare
    {
        public string PostId { get; set; }

        public string UserId { get; set; }

        public string GroupId { get; set; }
    }
}
