/*
 * Client-side implementation of IArchivedAssetsController: each call becomes one Post call on
 * ProxyBase with a fixed "AssetManager/ArchivedAssets/<MethodName>" route, the single int argument
 * as payload, and a cancellation token and timeout. Every operation comes as a pair: the short
 * overload passes null for both token and timeout, and the long one forwards the caller's values.
 * Operations with a result name its type as Post's generic argument, while the others use the
 * non-generic Post.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager
{
    /// <summary>
    /// It implements the same interface that ProxyBase is typed with, so each route's last segment
    /// matches an interface method name.
    /// </summary>
    public class ArchivedAssetsProxy : ProxyBase<IArchivedAssetsController>, IArchivedAssetsController
    {
        /// <summary>
        /// The class adds no fields; both services go straight to ProxyBase.
        /// </summary>
        public ArchivedAssetsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {

        }

        public async Task MoveAssetToArchive(int assetId)
        {
            await Post("AssetManager/ArchivedAssets/MoveAssetToArchive", assetId, null, null);
        }

        /// <summary>
        /// Passing null for both token and timeout makes this call identical to the short overload.
        /// </summary>
        public async Task MoveAssetToArchive(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/ArchivedAssets/MoveAssetToArchive", assetId, cancellationToken, timeout);
        }

        public async Task DeleteArchivedAsset(int assetId)
        {
            await Post("AssetManager/ArchivedAssets/DeleteArchivedAsset", assetId, null, null);
        }

        public async Task DeleteArchivedAsset(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/ArchivedAssets/DeleteArchivedAsset", assetId, cancellationToken, timeout);
        }

        public async Task<ArchivedAssetInfoUi> GetArchivedAsset(int assetId)
        {
            return await Post<ArchivedAssetInfoUi>("AssetManager/ArchivedAssets/GetArchivedAsset", assetId, null, null);
        }

        public async Task<ArchivedAssetInfoUi> GetArchivedAsset(int assetId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ArchivedAssetInfoUi>("AssetManager/ArchivedAssets/GetArchivedAsset", assetId, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike the other three operations, this one sends a user id rather than an asset id.
        /// </summary>
        public async Task<ArchivedAssetShortInfoUi[]> GetArchivedAssets(int userId)
        {
            return await Post<ArchivedAssetShortInfoUi[]>("AssetManager/ArchivedAssets/GetArchivedAssets", userId, null, null);
        }

        public async Task<ArchivedAssetShortInfoUi[]> GetArchivedAssets(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ArchivedAssetShortInfoUi[]>("AssetManager/ArchivedAssets/GetArchivedAssets", userId, cancellationToken, timeout);
        }
    }
}
