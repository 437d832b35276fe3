/*
 * Reads and writes an account's thumbnail photo through the server. GetThumbnailPhoto posts an
 * organization item id and an account id and returns a UserThumbnailPhotoUi, and SetThumbnailPhoto
 * posts such an object back with no result. Because SetThumbnailPhoto takes nothing but that
 * object, whatever identifies the account on save has to travel inside it. Each call has an
 * overload that adds cancellation and timeout.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
{
    using MyNamespacedObjs = TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

    public class UserThumbnailPhotoProxy:
        ProxyBase<MyNamespacedObjs.IUserThumbnailPhotoController>,
        MyNamespacedObjs.IUserThumbnailPhotoController
    {
        public UserThumbnailPhotoProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor UserThumbnailPhotoProxy
               
        /// <summary>
        /// The two ids are sent as an anonymous object whose members are named orgItemId and
        /// accountId, after the parameters.
        /// </summary>
        public async Task<UserThumbnailPhotoUi> GetThumbnailPhoto(
            int orgItemId, int accountId) => await this.Post
            <UserThumbnailPhotoUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserThumbnailPhoto/"
                    + nameof(GetThumbnailPhoto),
                new { orgItemId, accountId });

        /// <summary>
        /// Cancellable variant of the read; the payload is unchanged.
        /// </summary>
        public async Task<UserThumbnailPhotoUi> GetThumbnailPhoto(
        int orgItemId, int accountId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<UserThumbnailPhotoUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserThumbnailPhoto/"
                    + nameof(GetThumbnailPhoto),
                new { orgItemId, accountId }, cancellationToken, timeout);

        /// <summary>
        /// Sends photoUi as the whole payload and awaits the untyped Post, so the caller gets
        /// completion only.
        /// </summary>
        public async Task SetThumbnailPhoto(
        UserThumbnailPhotoUi photoUi) => await this.Post(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/UserThumbnailPhoto/"
                + nameof(SetThumbnailPhoto),
            photoUi);

        /// <summary>
        /// Same payload as above, with cancellation and timeout passed to Post unchanged.
        /// </summary>
        public async Task SetThumbnailPhoto(
        UserThumbnailPhotoUi photoUi,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/UserThumbnailPhoto/"
                    + nameof(SetThumbnailPhoto),
                photoUi, cancellationToken, timeout);

    }   //class UserThumbnailPhotoProxy
}   //namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
