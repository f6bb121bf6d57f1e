/*
 * Wraps one post comment for data binding, raising change notifications when Author, Date, Data or
 * IsDeleteProcess are set, and deletes the comment through the injected social provider. While
 * IsDeleteProcess is true, the delete command is disabled, so repeated taps during a pending
 * deletion do nothing. On success, the comment asks its owning Post to drop it; errors go to the
 * base class handler.
 */
namespace Client.UI.Portable.ViewModels
{
  using Cirrious.MvvmCross.ViewModels;
  using Client.DataProviders.Portable.Interfaces;
  using System;
  using global::Portable.Localization;

    public class CommentViewModel : BaseViewModel
    {
        private readonly ISocialProvider _socialProvider;

        public CommentViewModel(
          ISocialProvider socialProvider
            )
        {
            _socialProvider = socialProvider;
            // The command asks CanDelete, which reads IsDeleteProcess; that flag's setter
            // re-raises CanExecuteChanged.
            DeleteCommand = new MvxCommand(Delete, CanDelete);
        }

        /// <summary>
        /// Must be set before Delete runs, which reads Post.Id and calls back into Post to remove
        /// this comment.
        /// </summary>
        internal PostViewModel Post { get; set; } 

        public string Id { get; set; }
        public string PostId { get; set; }

        private string _author;
        public string Author
        {
            get { return _author; }
            set
            {
                _author = value;
                RaisePropertyChanged(() => Author);
            }
        }

        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        private string _data;
        public string Data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged(() => Data);
            }
        }

        private bool _isDeleteProcess;
        public bool IsDeleteProcess
        {
            get { return _isDeleteProcess; }
            set
            {
                _isDeleteProcess = value;
                // Notifies the command so bound controls re-query CanDelete whenever the flag
                // changes.
                DeleteCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsDeleteProcess);
            }
        }

        private bool CanDelete()
        {
            return !IsDeleteProcess;
        }

        /// <summary>
        /// The command action returns void, so exceptions are caught here because no caller can
        /// observe them.
        /// </summary>
        private async void Delete()
        {
            try
            {
                IsDeleteProcess = true;
                await _socialProvider.DeletePostComment(Post.Id, Id);
                // Reached only after the provider call succeeds, so a failed delete leaves the
                // comment in the post.
                Post.RemoveSourceComment(this);
            }
            catch (Exception ex)
            {
                HandleError(ex, ErrorMessages.AtCommentDeleting); 
            }
            finally
            {
                // Runs after failure too, so the command becomes executable again.
                IsDeleteProcess = false;
            }
        }

        public MvxCommand DeleteCommand { get; set; }  
    }
}
