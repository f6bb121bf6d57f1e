/*
 * Stores one user's posts for one feed URI, and that user's profile, as JSON files in a per-login
 * folder under the cache directory. The string constructor derives both file paths and creates the
 * folder. The other constructor leaves both paths null, so a usable cache comes only from the
 * string constructor. Reading posts turns any failure into an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Client.Core.Portable.Classes;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.UI.Portable.Interfaces;
using Portable.Core.Models.Social;

namespace Client.UI.Portable.Classes
{
	public class PostsCache : JsonObjectStorage, IPostsCache
	{
		private readonly IStandaloneAppEnvironment _appEnvironment;
		private readonly IFileManager _fileManager;
		private readonly string _filePath;
		private readonly string _filePathMe;

		public PostsCache(IStandaloneAppEnvironment appEnvironment, IFileManager fileManager)
			: base(fileManager)
		{
			_appEnvironment = appEnvironment;
			_fileManager = fileManager;
		}

		public PostsCache(string uri, string login)
			: this(Mvx.Resolve<IStandaloneAppEnvironment>(), Mvx.Resolve<IFileManager>())
		{
			if (login == null)
			{
				throw new ArgumentNullException("login");
			}

			string dir = System.IO.Path.Combine(_appEnvironment.FileCacheDirectoryPath, "Posts");
			// The login is URI-escaped so that whatever characters it contains form a single
			// folder name.
			string userDir = System.IO.Path.Combine(dir, Uri.EscapeDataString(login));
			userDir = _appEnvironment.MapPath(userDir);

			_fileManager.CreateDirectoryIfNotExists(userDir);

			// A null uri means the main feed, so the feed and other URIs get separate files.
			uri = uri ?? UriHelper.FeedUri;
			// Only the last 150 characters of the URI are kept. For example, a 200-character URI
			// keeps characters 50 to 199, which bounds the file name length.
			int length = Math.Min(uri.Length, 150);
			uri = uri.Substring(uri.Length - length, length);

			// The file name is the Base64 of the URI's UTF-8 bytes with '/' removed, since '/'
			// would be taken as a path separator.
			_filePath = System.IO.Path.Combine(userDir, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(uri)).Replace("/", ""));
			_filePathMe = System.IO.Path.Combine(userDir, "me");
		}

		public async Task<IEnumerable<Post>> GetPosts()
		{
			try
			{
				return GetObject<List<Post>>(_filePath);
			}
			catch (Exception)
			{
				// A missing or unreadable file yields an empty list rather than an error.
				return new List<Post>();
			}
		}

		public async Task SavePosts(IEnumerable<Post> posts)
		{
			SaveObject<List<Post>>(_filePath, posts.ToList());
		}

		public User GetMe()
		{
			return GetObject<User>(_filePathMe);
		}

		public async Task SaveMe(User me)
		{
			SaveObject<User>(_filePathMe, me);
		}

		public async Task ClearCachedPosts()
		{
			// Clearing writes an empty list to the same file instead of deleting it.
			SaveObject<List<Post>>(_filePath, new List<Post>());
		}
	}
}
