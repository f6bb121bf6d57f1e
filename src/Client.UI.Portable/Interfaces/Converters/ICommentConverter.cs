/*
 * Turns a comment model into a view model tied to its parent post view model.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using global::Portable.Core.Models.Social;
    using ViewModels;

    public interface ICommentConverter
    {
        CommentViewModel ToViewModel(PostViewModel post, Comment comment);
    }
}
