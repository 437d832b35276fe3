/*
 * Exposes the public-facing Microsoft Online Services operations as awaitable methods over one
 * esMicrosoftOnlineServicesOpenController: consent approval links, Verified ID callbacks,
 * Microsoft Cloud Agreement forms and acceptance, enhanced attestation, and E-Discovery result
 * downloads. The constructor builds that controller from the four injected dependencies, and every
 * method passes its arguments straight through. Most calls are synchronous on the controller and
 * are pushed to a thread-pool thread with Task.Run. GetConsentApprovalByLinkAsync is the one
 * exception, awaiting a call that the controller already returns as a task.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esMicrosoftOnlineServicesOpen
	{
		/// <summary>
		/// Created once in the constructor and shared by every method, so all behaviour comes from
		/// this one controller instance.
		/// </summary>
		private readonly esMicrosoftOnlineServicesOpenController _base;
        public esMicrosoftOnlineServicesOpen(IMicrosoftCloudAgreementController microsoftCloudAgreementController, IAzureAppConsentApprovalController azureAppConsentApprovalController, IVerifiedIdService verifiedIdService, IMicrosoftOnlineServicesController microsoftOnlineServicesController)
        {
            // The four dependencies are handed on in the order they arrive, and this wrapper keeps
            // no reference to them itself.
            this._base = new esMicrosoftOnlineServicesOpenController(microsoftCloudAgreementController, azureAppConsentApprovalController, verifiedIdService, microsoftOnlineServicesController);
        }
        public async Task<AzureAppConsentApprovalRequestInfo> GetConsentApprovalByLinkAsync(string linkCode, string ipAddress)
        {
            // Awaited directly rather than wrapped in Task.Run, because the controller call
            // already yields an awaitable result.
            return await _base.GetConsentApprovalByLink(linkCode, ipAddress);
        }
        public async Task<string> DecideConsentByLinkAsync(string linkCode, bool approve, string comment, string ipAddress)
        {
            return await Task.Run(() =>
            {
                return _base.DecideConsentByLink(linkCode, approve, comment, ipAddress);
            });
        }


		public async Task VerifiedIdCallbackAsync(string state, string apiKey, string requestStatus)
		{
			await Task.Run(() =>
			{
				_base.VerifiedIdCallback(state, apiKey, requestStatus);
			});
		}

		/// <summary>
		/// Callback for Verified ID presentation (Enhanced Attestation) events from Microsoft.
		/// </summary>
		public async Task VerifiedIdPresentationCallbackAsync(string state, string apiKey, string requestStatus, double? matchConfidenceScore)
		{
			// matchConfidenceScore is nullable and forwarded as is, so a callback that carries no
			// score reaches the controller as null.
			await Task.Run(() =>
			{
				_base.VerifiedIdPresentationCallback(state, apiKey, requestStatus, matchConfidenceScore);
			});
		}

        /// <summary>
        /// Gets the MS cloud agreement form.
        /// </summary>
        public async Task<byte[]> GetMSCloudAgreementFormAsync(string acceptanceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetMSCloudAgreementForm(acceptanceId);
            });
        }



        public async Task<CloudAgreementModel> GetMSCloudAgreementModelAsync(string acceptanceId)
        {
            return await Task.Run(() =>
            {
                return _base.GetMSCloudAgreementModel(acceptanceId);
            });
        }


        public async Task<CloudAgreementModel> GetMSCloudAgreementModelByCodeAsync(string linkCode)
        {
            return await Task.Run(() =>
            {
                return _base.GetMSCloudAgreementModelByCode(linkCode);
            });
        }



        /// <summary>
        /// Retrieves the Cloud Agreement PDF content for a given acceptance ID.
        /// </summary>
        public async Task<byte[]> GetCloudAgreementPdfAsync(string id)
        {
            return await Task.Run(() =>
            {
                return _base.GetCloudAgreementPdf(id);
            });
        }

		public async Task<byte[]> AcceptCloudAgreementAsync(CloudAgreementAcceptance acceptance)
		{
			return await Task.Run(() =>
			{
				// Acceptance and the later finalization both take a CloudAgreementAcceptance and
				// return the controller's bytes, so callers of either path receive the same kind
				// of result.
				return _base.AcceptCloudAgreement(acceptance);
			});
		}

		public async Task<Guid> CreateEnhancedAttestationAsync(string acceptanceId, string firstName, string lastName, string email, string phoneNumber)
		{
			return await Task.Run(() =>
			{
				// Returns the Guid produced by the controller for the attestation it creates from
				// the acceptance ID and the contact details.
				return _base.CreateEnhancedAttestation(acceptanceId, firstName, lastName, email, phoneNumber);
			});
		}

		public async Task<string> GetEnhancedAttestationStatusAsync(string acceptanceId)
		{
			return await Task.Run(() =>
			{
				return _base.GetEnhancedAttestationStatus(acceptanceId);
			});
		}

		/// <summary>
		/// Submits the enhanced attestation (for the case when Verified ID callback didn't fire).
		/// </summary>
		public async Task<byte[]> FinalizeEnhancedAttestationAsync(CloudAgreementAcceptance acceptance)
		{
			return await Task.Run(() =>
			{
				return _base.FinalizeEnhancedAttestation(acceptance);
			});
		}

		/// <summary>
		/// Gets the E-Discovery search result file name (used by the portal to know the file extension).
		/// </summary>
		public async Task<string> GetEDiscoverySearchResultFileNameAsync(string linkCode, string ipAddress)
		{
			return await Task.Run(() =>
			{
				return _base.GetEDiscoverySearchResultFileName(linkCode, ipAddress);
			});
		}

		/// <summary>
		/// Gets a chunk of the E-Discovery search result file (used for streaming downloads).
		/// </summary>
		public async Task<byte[]> GetEDiscoverySearchResultChunkAsync(string linkCode, string ipAddress, long offset, int length)
		{
			// Both values are forwarded unchanged. The offset is a long, so positions beyond the
			// int range can be requested, while each request's length stays an int.
			return await Task.Run(() =>
			{
				return _base.GetEDiscoverySearchResultChunk(linkCode, ipAddress, offset, length);
			});
		}
    }
}
