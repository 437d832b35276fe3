/*
 * Drives the VerifiedId state of an account through the server. GetVerifiedIdStatus and
 * CreateVerifiedIdIssuanceRequest both post an organization item id and an account id and return a
 * VerifiedIdStatusUi. ResetVerifiedId posts the same pair with no result, and
 * IsVerifiedIdAvailable posts only the organization item id and returns a bool. Routes are
 * Organizations/Organization/ActiveUsers/VerifiedId/ plus the method name. The class holds no
 * state and enforces no order among these calls; each is a single request.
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

    public class VerifiedIdProxy:
        ProxyBase<MyNamespacedObjs.IVerifiedIdController>,
        MyNamespacedObjs.IVerifiedIdController
    {
        public VerifiedIdProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor VerifiedIdProxy
               
        /// <summary>
        /// The payload is an anonymous object with orgItemId and accountId, and the route ends in
        /// GetVerifiedIdStatus.
        /// </summary>
        public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus(
        int orgItemId, int accountId) => await this.Post
            <VerifiedIdStatusUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(GetVerifiedIdStatus),
                new { orgItemId, accountId });

        /// <summary>
        /// Cancellable variant; the payload and route match the overload above.
        /// </summary>
        public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus(
        int orgItemId, int accountId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<VerifiedIdStatusUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(GetVerifiedIdStatus),
                new { orgItemId, accountId },
                cancellationToken, timeout);

        /// <summary>
        /// Returns the same VerifiedIdStatusUi type as GetVerifiedIdStatus, so a caller can use one
        /// status model both for the query and for the result of creating a request.
        /// </summary>
        public async Task<VerifiedIdStatusUi>
                CreateVerifiedIdIssuanceRequest(
        int orgItemId, int accountId) => await this.Post
            <VerifiedIdStatusUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(CreateVerifiedIdIssuanceRequest),
                new { orgItemId, accountId });

        /// <summary>
        /// Same two-member payload, with cancellation and timeout passed to Post unchanged.
        /// </summary>
        public async Task<VerifiedIdStatusUi>
                CreateVerifiedIdIssuanceRequest(
        int orgItemId, int accountId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<VerifiedIdStatusUi>(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(CreateVerifiedIdIssuanceRequest),
                new { orgItemId, accountId },
                cancellationToken, timeout);

        /// <summary>
        /// Uses the untyped Post, so no status comes back; a caller wanting the state afterwards
        /// has to ask GetVerifiedIdStatus.
        /// </summary>
        public async Task ResetVerifiedId(
                int orgItemId, int accountId)
            => await this.Post(
		"Organizations/Organization/"
			+ "ActiveUsers/VerifiedId/"
			+ nameof(ResetVerifiedId),
		new { orgItemId, accountId });

        /// <summary>
        /// Cancellable variant of the reset, with the same orgItemId and accountId payload.
        /// </summary>
        public async Task ResetVerifiedId(
        int orgItemId, int accountId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(ResetVerifiedId),
                new { orgItemId, accountId },
                cancellationToken, timeout);

        /// <summary>
        /// This is the only call in this class that sends the organization item id as a bare int
        /// rather than inside an anonymous object; the bool comes straight from Post.
        /// </summary>
        public async Task<bool> IsVerifiedIdAvailable(
            int orgItemId) => await this.Post<bool>(
		"Organizations/Organization/"
			+ "ActiveUsers/VerifiedId/"
			+ nameof(IsVerifiedIdAvailable),
		orgItemId);

        /// <summary>
        /// Overload with cancellation and timeout; the payload is still the bare organization item
        /// id.
        /// </summary>
        public async Task<bool> IsVerifiedIdAvailable(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<bool>(
                "Organizations/Organization/"
                    + "ActiveUsers/VerifiedId/"
                    + nameof(IsVerifiedIdAvailable),
                orgItemId, cancellationToken, timeout);

    }   //class VerifiedIdProxy
}   //namespace TalleRex.  Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
