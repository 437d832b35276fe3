/*
 * Carries the user verification round trip to the server. GetUserVerificationRequestModel fetches
 * a UserVerificationRequestModel for an organization item and an account, and
 * UserVerificationRequest posts such a model back with no result. Routes sit under
 * ActiveUsers/UserVerification, without the SharedControls segment, and end in the method name.
 * Each call has an overload that adds cancellation and timeout.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    using MyNamespacedObjs = TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;

    public class UserVerificationProxy:
        ProxyBase<MyNamespacedObjs.IUserVerificationController>,
        MyNamespacedObjs.IUserVerificationController
    {
        public UserVerificationProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor UserVerificationProxy
               
        /// <summary>
        /// Example route:
        /// Organizations/Organization/ActiveUsers/UserVerification/GetUserVerificationRequestModel,
        /// with payload members orgItemId and accountId.
        /// </summary>
        public async Task<UserVerificationRequestModel
                > GetUserVerificationRequestModel(
                int orgItemId, int accountId) => await this.Post
            <UserVerificationRequestModel
                >(
                    "Organizations/Organization/"
                        + "ActiveUsers/UserVerification/"
                        + nameof(GetUserVerificationRequestModel),
                    new { orgItemId, accountId });

        /// <summary>
        /// Cancellable variant; the payload is the same anonymous object as above.
        /// </summary>
        public async Task<UserVerificationRequestModel
                > GetUserVerificationRequestModel(
                int orgItemId, int accountId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<UserVerificationRequestModel
                >(
                    "Organizations/Organization/"
                        + "ActiveUsers/UserVerification/"
                        + nameof(GetUserVerificationRequestModel),
                    new { orgItemId, accountId }, 
                    cancellationToken, timeout);

        /// <summary>
        /// Sends the same model type that the query above returns, so a caller can fill in the
        /// fetched model and post it here. Nothing in this class requires that order.
        /// </summary>
        public async Task UserVerificationRequest(
                UserVerificationRequestModel model) => await this
                    .Post(
                        "Organizations/Organization/"
                            + "ActiveUsers/UserVerification/"
                            + nameof(UserVerificationRequest),
                        model);

        /// <summary>
        /// Passes the model, the cancellation token and the timeout to Post unchanged.
        /// </summary>
        public async Task UserVerificationRequest(
                UserVerificationRequestModel model,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post(
                "Organizations/Organization/"
                    + "ActiveUsers/UserVerification/"
                    + nameof(UserVerificationRequest),
                model, cancellationToken, timeout);

    }   //class UserVerificationProxy
}   //namespace TalleRex.  Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
