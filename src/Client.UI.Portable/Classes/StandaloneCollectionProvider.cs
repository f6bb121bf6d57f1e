/*
 * Builds the user's collection as a list of view-model groups, one per subscription, taken either
 * from a local cache or from the remote REST API. Get checks login, then picks the source by the
 * app state's cached flag. GetFromServer walks subscriptions, each subscription's leases and each
 * lease's content item in turn. When caching is requested it clears the cache and saves every
 * record, cover image, software key and any device-bound license, then marks the collection as
 * cached and persists the app state. GetFromCache rebuilds the same subscription, lease and item
 * structure from the cache, and both paths order groups by subscription name and items by title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Client.Core.Portable;
using Client.Core.Portable.Exceptions;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;
using Client.Core.Portable.Interfaces.Cache.Entities;
using Client.DataProviders.Portable.Interfaces;
using Client.Standalone.DataProviders.Portable.Classes;
using Client.Standalone.DataProviders.Portable.Interfaces;
using Client.Standalone.DataProviders.Portable.Models;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Newtonsoft.Json.Linq;
using Portable.Core.Models;
using Portable.Localization;

namespace Client.UI.Portable.Classes
{
	public class StandaloneCollectionProvider : ICollectionProvider
	{
		private readonly ICollectionGroupConverter _collectionGroupConverter;
		private readonly ICollectionGroupFromCacheConverter _collectionFromCacheGroupConverter;
		private readonly IContentItemProvider _serverContentItemProvider;
		private readonly ISubscriptionProvider _serverSubscriptionProvider;
		private readonly IV10RestApiSoftwareKeyProvider _softwareKeyProvider;
		private readonly ILeaseProvider _serverLeaseProvider;
		private readonly ICacheContextFactory _cacheContextFactory;
		private readonly IAppState _appState;
		private readonly IAppSettings _appSettings;
		private readonly IAppEnvironment _appEnvironment;
		private readonly IImageFileCache _imageFileCache;

		public StandaloneCollectionProvider(ICollectionGroupConverter collectionGroupConverter,
			ICollectionGroupFromCacheConverter collectionFromCacheGroupConverter,
			IV10RestApi v10RestApi,
			IV10RestApiSoftwareKeyProvider softwareKeyProvider,
			ICacheContextFactory cacheContextFactory,
			IImageFileCache fileCache,
			IAppState appState, IAppSettings appSettings,
			IAppEnvironment appEnvironment)
		{
			_appEnvironment = appEnvironment;
			_appSettings = appSettings;
			_appState = appState;
			_softwareKeyProvider = softwareKeyProvider;
			_collectionGroupConverter = collectionGroupConverter;
			_collectionFromCacheGroupConverter = collectionFromCacheGroupConverter;
			_cacheContextFactory = cacheContextFactory;
			_imageFileCache = fileCache;

			// The three server providers are built here from the REST API rather than injected, so
			// they all share the one v10RestApi instance.
			_serverSubscriptionProvider = new V10RestApiSubscriptionProvider(v10RestApi);
			_serverLeaseProvider = new V10RestApiLeaseProvider(v10RestApi);
			_serverContentItemProvider = new V10RestApiContentItemProvider(v10RestApi);
		}

		/// <summary>
		/// Marked async but awaits nothing, so it runs synchronously and returns a completed task;
		/// the cache context is disposed before the list is returned.
		/// </summary>
		public async Task<List<CollectionGroupViewModel>> GetFromCache()
		{
			var collection = new List<CollectionGroupViewModel>();

			using (var cacheContext = _cacheContextFactory.Create())
			{
				var subscriptions = cacheContext.GetSubscriptions();

				var cachedSubscriptions = subscriptions.OrderBy(x => x.Name);

				foreach (var cachedSubscription in cachedSubscriptions)
				{
					var leases = cacheContext.GetLeases(cachedSubscription.Id);

					var contentItems = new List<ICachedContentItem>();

					foreach (var cachedLease in leases)
					{
						// Each lease's content item is looked up by catalog id, then linked back
						// to its subscription, lease and bundle so the converter receives the full
						// record.
						var cachedContentItem = cacheContext.GetContentItem(cachedLease.CatalogId);

						cachedContentItem.Subscription = cachedSubscription;
						cachedContentItem.Lease = cachedLease;
						cachedContentItem.Bundle = cacheContext.GetBundle(cachedSubscription.Id, cachedLease.Id, cachedContentItem.Id);

						contentItems.Add(cachedContentItem);
					}

					var groupCollectionViewModel = _collectionFromCacheGroupConverter.ToViewModel(cachedSubscription,
						contentItems.OrderBy(x => x.Title));

					collection.Add(groupCollectionViewModel);
				}
			}

			return collection;
		}

		/// <summary>
		/// shouldCache selects between two result shapes: with it, items are saved and converted
		/// from cached entities; without it, raw ContentItem objects go to the plain converter,
		/// though the cache context is still created and cleared.
		/// </summary>
		public async Task<List<CollectionGroupViewModel>> GetFromServer(bool shouldCache)
		{
			var groupCollection = new List<CollectionGroupViewModel>();

			try
			{
				var subscriptions = await _serverSubscriptionProvider.Get();

				if (subscriptions != null)
				{
					using (var cacheContext = _cacheContextFactory.Create())
					{
						// Clearing happens before any save, so the cache is rebuilt from the
						// server's subscriptions rather than merged with older records.
						cacheContext.Clear();

						var orderedSubscriptions = subscriptions.OrderBy(x => x.Name);

						foreach (var subscription in orderedSubscriptions)
						{
							// Stays null when shouldCache is false; it is read only inside the
							// caching branches.
							ICachedSubscription cachedSubscription = null;

							V10SoftwareKey software = null;
							string softwareInternalId = null;
							byte[] softwareData = null;

							if (shouldCache)
							{
								software = await _softwareKeyProvider.Get(subscription.Id);

								// A missing software key still saves the subscription, just with a
								// null internal id and null data.
								if (software != null)
								{
									softwareInternalId = software.Id;
									softwareData = software.Data;
								}

								cachedSubscription = cacheContext.SaveSubscription(subscription, softwareInternalId, softwareData);
							}

							var contentItems = new List<ContentItem>();
							var cachedContentItems = new List<ICachedContentItem>();

							var leases = await _serverLeaseProvider.Get(subscription.Id);

							if (leases != null)
							{
								foreach (var lease in leases)
								{
									var contentItem = await _serverContentItemProvider.Get(lease.CatalogId);

									if (shouldCache)
									{
										var cachedCoverFile = await _imageFileCache.Save(contentItem.CoverUrl);

										var cachedLease = cacheContext.SaveLease(lease, subscription.Id);
										var cachedContentItem = cacheContext.SaveContentItem(contentItem, lease.Id, cachedCoverFile);

										cachedContentItem.Lease = cachedLease;
										cachedContentItem.Subscription = cachedSubscription;
										cachedContentItem.Bundle = cacheContext.GetBundle(subscription.Id, lease.Id, contentItem.Id);

										// The license is fetched only for items bound to the
										// current device, and its Base64 data is decoded to bytes
										// before being attached under the subscription and lease
										// ids.
										if (cachedContentItem.IsBoundToCurrentDevice)
										{
											var license = await _serverLeaseProvider.GetLicense(cachedSubscription.Id, lease.Id);

											if (license.Data != null)
											{
												var bytes = Convert.FromBase64String(license.Data);
												cacheContext.AttachLicense(cachedSubscription.Id, lease.Id, bytes);
											}
										}

										cachedContentItems.Add(cachedContentItem);
									}
									else
									{
										contentItems.Add(contentItem);
									}
								}
							}

							var groupCollectionViewModel = shouldCache
								? _collectionFromCacheGroupConverter.ToViewModel(cachedSubscription, cachedContentItems.OrderBy(x => x.Title))
								: _collectionGroupConverter.ToViewModel(subscription, contentItems.OrderBy(x => x.Title));

							groupCollection.Add(groupCollectionViewModel);
						}
					}
				}

				// Reached only if every subscription was processed without throwing, including
				// when the server returned null subscriptions, so the next Get reads from the
				// cache.
				if (shouldCache)
				{
					_appState.IsCollectionCached = true;

					_appEnvironment.SaveState(_appState);
				}
			}
			catch (Exception e)
			{
				// Any failure, including ones from the cache, image saving or converters, is
				// rethrown as one collection-filling error code wrapping the original exception.
				throw ErrorHelper.Convert(ErrorCodes.CollectionFillingFailedFromServer, e);
			}

			return groupCollection;
		}

		/// <summary>
		/// Throws access denied when no user is logged in; otherwise the cached flag picks the
		/// source and the UseCache setting decides whether a server fetch writes the cache.
		/// Example: flag false and UseCache true gives GetFromServer(true), which fills the cache
		/// and sets the flag, so the following call uses GetFromCache.
		/// </summary>
		public async Task<List<CollectionGroupViewModel>> Get()
		{
			if (!_appState.IsUserLoggedIn)
			{
				throw new AccessDeniedException(ErrorCodes.CollectionFillingFailedAccessDenied);
			}

			var collection = _appState.IsCollectionCached
				? await GetFromCache()
				: await GetFromServer(_appSettings.UseCache);

			return collection;
		}
	}
}
