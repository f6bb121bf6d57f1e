/*
 * Event data that carries the post whose new-comment editor was opened.
 */
using System;

namespace Client.UI.Portable.ViewModels
{
	public class NewCommentEditStartedEventArgs : EventArgs
	{
		public NewCommentEditStartedEventArgs(PostViewModel post)
		{
			Post = post;
		}

		public PostViewModel Post { get; set; }
	}
}
