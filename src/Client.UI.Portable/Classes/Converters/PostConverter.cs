/*
 * Builds a PostViewModel from a Post for display in a feed. It works out whether the post is the
 * user's own, the author's name, the dates and an optional decoded content binding with its title,
 * then fills in the comments. The view model is created through the IoC container, so its own
 * dependencies are injected before the post's values are copied onto it.
 */
using Cirrious.CrossCore;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Models;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models.Social;
using System;

namespace Client.UI.Portable.Classes.Converters
{
	public class PostConverter : IPostConverter
	{
		public PostViewModel ToViewModel(FeedViewModel feed, Post post, User me)
		{
			var vm = Mvx.IocConstruct<PostViewModel>();
			vm.Feed = feed;
			vm.Id = post.Id;
			// A post is the user's own if either AuthorId or the embedded Author's Id matches the
			// user's Id. With no user it is never own.
			vm.IsMy = me != null && (me.Id == post.AuthorId || post.Author != null && post.Author.Id == me.Id);
			// A post without an embedded Author shows "-" as its author.
			vm.Author = post.Author != null ? string.Format("{0} {1}", post.Author.FirstName, post.Author.LastName) : "-";
			vm.Data = post.Data;
			vm.Date = post.Date.GetDateTime();
			vm.LastUpdateDate = post.LastUpdate.GetDateTime();
			vm.Uri = post.ContentBinding != null ? post.ContentBinding.Uri : null;

			string b64 = post.ContentBinding != null ? post.ContentBinding.Data : null;
			if (!string.IsNullOrEmpty(b64))
			{
				vm.Binding = PostBinding.FromBase64<PostBinding>(b64);
			}
		
			// When no binding was decoded or the binding has no title, the title falls back to the
			// Uri. It stays null when both are absent.
			vm.BindingTitle = vm.Binding != null && vm.Binding.Title != null ? vm.Binding.Title : vm.Uri;
			vm.IsSelected = false;
			vm.FillComments(post);

			return vm;
		}
	}
}
