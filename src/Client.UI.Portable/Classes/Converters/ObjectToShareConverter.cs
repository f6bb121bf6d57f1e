/*
 * Converts users and groups into shareable view model entries and turns a chosen entry back into a
 * share record for a post. The Type set on each entry decides which id field the share record
 * receives.
 */
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models.Social;

namespace Client.UI.Portable.Classes.Converters
{
    public class ObjectToShareConverter : IObjectToShareConverter
    {
        public ObjectToShareViewModel ToViewModel(PostSharingViewModel sharing, User user)
        {
            return new ObjectToShareViewModel(sharing)
            {
                Id = user.Id,
                Title = string.Format("{0} {1}", user.FirstName, user.LastName),
                Type = ObjectToShareType.User,
            };
        }

        public ObjectToShareViewModel ToViewModel(PostSharingViewModel sharing, Group group)
        {
            return new ObjectToShareViewModel(sharing)
            {
                Id = group.Id,
                Title = group.Name,
                Type = ObjectToShareType.Group,
            };
        }

        /// <summary>
        /// The share always gets the post id, but only the id field matching the entry's type.
        /// </summary>
        public PostShare ToShareModel(ObjectToShareViewModel viewModel, string postId)
        {
            var share = new PostShare() { PostId = postId};
            // Both known types set exactly one id; any other type value leaves both UserId and
            // GroupId unset.
            switch (viewModel.Type)
            {
                case ObjectToShareType.User: share.UserId = viewModel.Id; break;
                case ObjectToShareType.Group: share.GroupId = viewModel.Id; break;
            }

            return share;
        }
    }
}
