/*
 * Builds a post view model inside a feed, using the given current user as me.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using global::Portable.Core.Models.Social;
    using ViewModels;

    public interface IPostConverter
    {
        PostViewModel ToViewModel(FeedViewModel feed, Post post, User me);
    }
}
