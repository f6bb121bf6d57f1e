/*
 * Turns a user or a group into a share target view model within a sharing view model, and turns a
 * selected target back into a PostShare for the given post id.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using global::Portable.Core.Models.Social;
    using ViewModels;
    
    public interface IObjectToShareConverter
    {
        ObjectToShareViewModel ToViewModel(PostSharingViewModel sharing, User user);

        ObjectToShareViewModel ToViewModel(PostSharingViewModel sharing, Group group);

        PostShare ToShareModel(ObjectToShareViewModel viewModel, string postId);
    }
}
