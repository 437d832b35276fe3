/*
 * Client-side implementation of IAssetManagerAssetsController: each method sends one request
 * through ProxyBase with a fixed "AssetManager/AssetManagerAssets/<MethodName>" route and returns
 * what the generic Post or PostNullable helper yields. Single-argument operations pass the value
 * itself as the payload. Operations with several arguments bundle them into an anonymous object
 * whose member names are taken from the parameter names, so renaming a parameter renames the
 * matching payload member. Every operation comes as a pair: the short overload passes null token
 * and timeout, and the long one forwards the caller's values.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager
{
    /// <summary>
    /// Because it implements the interface that ProxyBase is typed with, any member added to
    /// IAssetManagerAssetsController needs a matching method here with its own route string.
    /// </summary>
    public class AssetManagerAssetsProxy : ProxyBase<IAssetManagerAssetsController>, IAssetManagerAssetsController
    {
        /// <summary>
        /// Both services are handed to ProxyBase unchanged, and this class keeps no fields of its
        /// own.
        /// </summary>
        public AssetManagerAssetsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {

        }

        /// <summary>
        /// userId and state travel together as one anonymous object with members named userId and
        /// state, not as two separate arguments.
        /// </summary>
        public async Task<AssetManagerAssetUi[]> GetAssets(int userId, AssetState state)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAssets", new { userId, state }, null, null);
        }

        /// <summary>
        /// Passing null for both token and timeout makes this call identical to the short overload.
        /// </summary>
        public async Task<AssetManagerAssetUi[]> GetAssets(int userId, AssetState state, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAssets", new { userId, state }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the bare user id is sent; unlike GetAssets, no state value is part of the payload.
        /// </summary>
        public async Task<TinyAssetManagerAssetUi[]> GetAllTinyAssetsByUserTagTypeId(int userId)
        {
            return await Post<TinyAssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAllTinyAssetsByUserTagTypeId", userId, null, null);
        }

        public async Task<TinyAssetManagerAssetUi[]> GetAllTinyAssetsByUserTagTypeId(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TinyAssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAllTinyAssetsByUserTagTypeId", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// assetFilters sits as a nested member of the payload beside userId and state, so its own
        /// members are one level down.
        /// </summary>
        public async Task<AssetManagerAssetUi[]> GetAssetsWithTags(int userId, AssetState state, AssetFiltersUi assetFilters)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAssetsWithTags", new { userId, state, assetFilters }, null, null);
        }

        public async Task<AssetManagerAssetUi[]> GetAssetsWithTags(int userId, AssetState state, AssetFiltersUi assetFilters, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/GetAssetsWithTags", new { userId, state, assetFilters }, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole asset object is the payload, and the int result is whatever Post&lt;int&gt;
        /// returns.
        /// </summary>
        public async Task<int> AddAsset(AssetManagerAssetUi asset)
        {
            return await Post<int>("AssetManager/AssetManagerAssets/AddAsset", asset, null, null);
        }

        public async Task<int> AddAsset(AssetManagerAssetUi asset, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("AssetManager/AssetManagerAssets/AddAsset", asset, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses the non-generic Post, so no value reaches the caller and the task only signals
        /// completion.
        /// </summary>
        public async Task UpdateAsset(AssetManagerAssetUi model)
        {
            await Post("AssetManager/AssetManagerAssets/UpdateAsset", model, null, null);
        }

        public async Task UpdateAsset(AssetManagerAssetUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/UpdateAsset", model, cancellationToken, timeout);
        }

        /// <summary>
        /// The payload is the bare id. Archiving goes through a separate route in
        /// ArchivedAssetsProxy.MoveAssetToArchive.
        /// </summary>
        public async Task DeleteAsset(int id)
        {
            await Post("AssetManager/AssetManagerAssets/DeleteAsset", id, null, null);
        }

        public async Task DeleteAsset(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/DeleteAsset", id, cancellationToken, timeout);
        }

        /// <summary>
        /// The result is declared non-nullable and is fetched with Post, unlike
        /// GetAssetByQrCodeSerialNumber, which uses PostNullable.
        /// </summary>
        public async Task<AssetManagerAssetUi> GetAsset(int id)
        {
            return await Post<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAsset", id, null, null);
        }

        public async Task<AssetManagerAssetUi> GetAsset(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAsset", id, cancellationToken, timeout);
        }

        /// <summary>
        /// The id is sent bare, and the result uses DocTag, a type from the Documentation DTO
        /// namespace rather than the AssetManager one.
        /// </summary>
        public async Task<DocTag[]> GetUsers(int id)
        {
            return await Post<DocTag[]>("AssetManager/AssetManagerAssets/GetUsers", id, null, null);
        }

        public async Task<DocTag[]> GetUsers(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DocTag[]>("AssetManager/AssetManagerAssets/GetUsers", id, cancellationToken, timeout);
        }

        /// <summary>
        /// All four values, accountName included, go into one anonymous object, whereas
        /// DissociateUser sends only assetId and accountId.
        /// </summary>
        public async Task AssociateUser(int userId, int assetId, int accountId, string accountName)
        {
            await Post("AssetManager/AssetManagerAssets/AssociateUser", new { userId, assetId, accountId, accountName }, null, null);
        }

        public async Task AssociateUser(int userId, int assetId, int accountId, string accountName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/AssociateUser", new { userId, assetId, accountId, accountName }, cancellationToken, timeout);
        }

        /// <summary>
        /// The link is identified by assetId and accountId alone; no user id or account name is
        /// sent.
        /// </summary>
        public async Task DissociateUser(int assetId, int accountId)
        {
            await Post("AssetManager/AssetManagerAssets/DissociateUser", new { assetId, accountId }, null, null);
        }

        public async Task DissociateUser(int assetId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/DissociateUser", new { assetId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// It has the same payload and result shape as GetUsers, differing only in route.
        /// </summary>
        public async Task<DocTag[]> GetDevices(int id)
        {
            return await Post<DocTag[]>("AssetManager/AssetManagerAssets/GetDevices", id, null, null);
        }

        public async Task<DocTag[]> GetDevices(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DocTag[]>("AssetManager/AssetManagerAssets/GetDevices", id, cancellationToken, timeout);
        }

        /// <summary>
        /// Its payload members match AssociateUser exactly and only the route string differs, so
        /// swapping the two strings would silently call the other operation.
        /// </summary>
        public async Task AssociateDevice(int userId, int assetId, int accountId, string accountName)
        {
            await Post("AssetManager/AssetManagerAssets/AssociateDevice", new { userId, assetId, accountId, accountName }, null, null);
        }

        public async Task AssociateDevice(int userId, int assetId, int accountId, string accountName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/AssociateDevice", new { userId, assetId, accountId, accountName }, cancellationToken, timeout);
        }

        /// <summary>
        /// It mirrors DissociateUser with the same two-member payload on the device route.
        /// </summary>
        public async Task DissociateDevice(int assetId, int accountId)
        {
            await Post("AssetManager/AssetManagerAssets/DissociateDevice", new { assetId, accountId }, null, null);
        }

        public async Task DissociateDevice(int assetId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/DissociateDevice", new { assetId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// This sends the asset id and returns predecessor rows. GetAssetPredecessor then takes a
        /// single predecessor id to fetch a full AssetManagerAssetUi.
        /// </summary>
        public async Task<AssetManagerAssetPredecessorRow[]> GetAssetPredecessors(int id)
        {
            return await Post<AssetManagerAssetPredecessorRow[]>("AssetManager/AssetManagerAssets/GetAssetPredecessors", id, null, null);
        }

        public async Task<AssetManagerAssetPredecessorRow[]> GetAssetPredecessors(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetPredecessorRow[]>("AssetManager/AssetManagerAssets/GetAssetPredecessors", id, cancellationToken, timeout);
        }

        public async Task<AssetManagerAssetUi> GetAssetPredecessor(int predecessorId)
        {
            return await Post<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAssetPredecessor", predecessorId, null, null);
        }

        public async Task<AssetManagerAssetUi> GetAssetPredecessor(int predecessorId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAssetPredecessor", predecessorId, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the predecessor id is sent; no current-asset id is part of the payload.
        /// </summary>
        public async Task ReplaceCurrentAssetWithPredecessor(int predecessorId)
        {
            await Post("AssetManager/AssetManagerAssets/ReplaceCurrentAssetWithPredecessor", predecessorId, null, null);
        }

        public async Task ReplaceCurrentAssetWithPredecessor(int predecessorId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/ReplaceCurrentAssetWithPredecessor", predecessorId, cancellationToken, timeout);
        }

        /// <summary>
        /// FilterAssetsModel is nested under the member name model, with userId beside it.
        /// </summary>
        public async Task<AssetManagerAssetUi[]> FilterAssets(int userId, FilterAssetsModel model)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/FilterAssets", new { userId, model }, null, null);
        }

        public async Task<AssetManagerAssetUi[]> FilterAssets(int userId, FilterAssetsModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetManagerAssetUi[]>("AssetManager/AssetManagerAssets/FilterAssets", new { userId, model }, cancellationToken, timeout);
        }

        /// <summary>
        /// The four GetAssetUsageBy methods share the AssetUsageUi[] result and differ only in
        /// route and in which id they send. Their rows can be passed on to GetAssetUsageExcel.
        /// </summary>
        public async Task<AssetUsageUi[]> GetAssetUsageByProperty(int propertyId)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByProperty", propertyId, null, null);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageByProperty(int propertyId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByProperty", propertyId, cancellationToken, timeout);
        }

        /// <summary>
        /// collectedAssets goes as an int array inside the payload; a null array becomes a null
        /// member of the anonymous object.
        /// </summary>
        public async Task UpdateDeletedUserAssets(int userId, int[] collectedAssets)
        {
            await Post("AssetManager/AssetManagerAssets/UpdateDeletedUserAssets", new { userId, collectedAssets }, null, null);
        }

        public async Task UpdateDeletedUserAssets(int userId, int[] collectedAssets, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/UpdateDeletedUserAssets", new { userId, collectedAssets }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only this pair of methods uses PostNullable, so the declared result admits null. The
        /// serial number string is the whole payload.
        /// </summary>
        public async Task<AssetManagerAssetUi?> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber)
        {
            return await PostNullable<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAssetByQrCodeSerialNumber", qrCodeSerialNumber, null, null);
        }

        public async Task<AssetManagerAssetUi?> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<AssetManagerAssetUi>("AssetManager/AssetManagerAssets/GetAssetByQrCodeSerialNumber", qrCodeSerialNumber, cancellationToken, timeout);
        }

        /// <summary>
        /// assetId is paired with an AssetDispositionStatusUi value in one payload object.
        /// </summary>
        public async Task SetInactiveAsset(int assetId, AssetDispositionStatusUi status)
        {
            await Post("AssetManager/AssetManagerAssets/SetInactiveAsset", new { assetId, status }, null, null);
        }

        public async Task SetInactiveAsset(int assetId, AssetDispositionStatusUi status, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("AssetManager/AssetManagerAssets/SetInactiveAsset", new { assetId, status }, cancellationToken, timeout);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageByCategory(int categoryId)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByCategory", categoryId, null, null);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageByCategory(int categoryId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByCategory", categoryId, cancellationToken, timeout);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageBySection(int sectionId)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageBySection", sectionId, null, null);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageBySection(int sectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageBySection", sectionId, cancellationToken, timeout);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageByType(int typeId)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByType", typeId, null, null);
        }

        public async Task<AssetUsageUi[]> GetAssetUsageByType(int typeId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AssetUsageUi[]>("AssetManager/AssetManagerAssets/GetAssetUsageByType", typeId, cancellationToken, timeout);
        }

        /// <summary>
        /// The caption and the caller's usage rows, such as those from a GetAssetUsageBy call, are
        /// sent together, and the method returns the bytes that Post&lt;byte[]&gt; yields.
        /// </summary>
        public async Task<byte[]> GetAssetUsageExcel(string caption, AssetUsageUi[] assets)
        {
            return await Post<byte[]>("AssetManager/AssetManagerAssets/GetAssetUsageExcel", new { caption, assets }, null, null);
        }

        public async Task<byte[]> GetAssetUsageExcel(string caption, AssetUsageUi[] assets, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<byte[]>("AssetManager/AssetManagerAssets/GetAssetUsageExcel", new { caption, assets }, cancellationToken, timeout);
        }

        /// <summary>
        /// The image64 string is the whole payload, and the text result comes back through
        /// Post&lt;string&gt;.
        /// </summary>
        public async Task<string?> DecodeAssetQrCode(string image64)
        {
            return await Post<string>("AssetManager/AssetManagerAssets/DecodeAssetQrCode", image64, null, null);
        }

        /// <summary>
        /// Like every long overload, this one forwards the caller's token and timeout untouched.
        /// </summary>
        public async Task<string?> DecodeAssetQrCode(string image64, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("AssetManager/AssetManagerAssets/DecodeAssetQrCode", image64, cancellationToken, timeout);
        }
    }
}
