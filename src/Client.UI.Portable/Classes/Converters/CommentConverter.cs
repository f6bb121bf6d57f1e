/*
 * Maps a social Comment and its parent post view model into a CommentViewModel, which is created
 * through the MvvmCross IoC container.
 */
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Cirrious.CrossCore;
using Client.Core.Portable.Helpers;
using Portable.Core.Models.Social;

namespace Client.UI.Portable.Classes.Converters
{
    public class CommentConverter : ICommentConverter
    {
        public CommentViewModel ToViewModel(PostViewModel post, Comment comment)
        {
            var commentModel = Mvx.IocConstruct<CommentViewModel>();

            commentModel.Post = post;
            commentModel.Id = comment.Id;
            commentModel.PostId = comment.PostId;
            // A null author gives an empty string; otherwise first and last names are joined by
            // one space, so "Ann" and "Lee" become "Ann Lee".
            commentModel.Author = comment.Author != null ? string.Format("{0} {1}", comment.Author.FirstName, comment.Author.LastName) : string.Empty;
            commentModel.Date = UnixTimeHelper.GetDateTime(comment.Date);
            commentModel.Data = comment.Data;

            return commentModel;
        }
    }
}
