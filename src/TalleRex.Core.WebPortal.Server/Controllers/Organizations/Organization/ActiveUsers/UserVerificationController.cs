/*
 * Builds the model for a user verification request and sends that request by email or SMS through
 * the Organizations proxy. GetUserVerificationRequestModel loads the user's general settings, maps
 * them and adds whether a verified ID can be offered, which needs three remote checks to pass in
 * turn. UserVerificationRequest validates the model first. For SMS it then formats the phone
 * number, sends the message and checks the outcome. When asked, it writes the formatted number
 * back as the user's mobile in both the portal settings and Azure AD.
 */
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
	[Authorize]
	[ApiController]
	[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
	public class UserVerificationController : ControllerBaseExt, IUserVerificationController
	{
		/// <summary>
		/// The localizer is keyed on the reset-password controller type, so the message keys used
		/// here are looked up in that type's resources.
		/// </summary>
		private readonly IStringLocalizer<ActiveUsersResetPasswordController> _loc;
		private readonly PhoneNumberFormattingHelper _phoneNumberFormattingHelper;

		public UserVerificationController(IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser,
			IStringLocalizer<ActiveUsersResetPasswordController> loc,
			PhoneNumberFormattingHelper phoneNumberFormattingHelper
		)
			: base(proxies, authorizedUser)
		{
			_loc = loc;
			_phoneNumberFormattingHelper = phoneNumberFormattingHelper;
		}

		[HttpPost]
		public async Task<UserVerificationRequestModel> GetUserVerificationRequestModel(int orgItemId, int accountId)
		{
			var userGeneralSettings = await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);

			var model = userGeneralSettings.ToUserVerificationRequestModel();
			// The request form trims the number; a user with none gets an empty one.
			model.Mobile ??= string.Empty;
			model.CanOfferVerifiedId = await CanOfferVerifiedIdAsync(orgItemId, accountId);

			return model;
		}

		/// <summary>
		/// Returns true only when the organization has verified ID enabled, verified ID is
		/// configured for it, and the user's credential status is Verified. The checks run in that
		/// order and stop at the first failure, so later remote calls are skipped. A null
		/// organization settings result or a null status counts as not available.
		/// </summary>
		private async Task<bool> CanOfferVerifiedIdAsync(int orgItemId, int accountId)
		{
			// check if verified is enabled on org
			var orgSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);

			if (orgSettings == null || !orgSettings.EnableVerifiedId)
			{
				return false; // verified id not enabled
			}

			// check if verified ID is configured
			var isConfigured = await Proxies.MicrosoftOnline.IsVerifiedIdConfiguredAsync(orgItemId);

			if (!isConfigured)
			{
				return false; // verified id not configured
			}

			// check if user has a verified id
			var status = await Proxies.MicrosoftOnline.GetVerifiedIdStatusAsync(orgItemId, accountId);

			return status?.Status == VerifiedIdCredentialStatus.Verified;
		}

		[HttpPost]
		public async Task UserVerificationRequest(UserVerificationRequestModel model)
		{
			// Validation runs before any remote call, so an invalid model throws before anything
			// is sent.
			CheckActiveUserResetPasswordRequestModel(model);

			// Every request type other than Email takes the SMS branch.
			if (model.RequestType == UserRequestType.Email)
			{
				await Proxies.Organizations.SendUserVerificationEmailAsync(model.OrgItemId, model.AccountId, model.Reason,
					model.Email, model.EnableSmsVerification, model.AllowVerifiedId);
			}
			else
			{
				// The same formatted number is used for sending and for saving, so the stored
				// mobile equals the number the SMS went to.
				var mobile = await _phoneNumberFormattingHelper.FormatForStoring(model.Mobile, model.CountryCode);

				var result = await Proxies.Organizations.SendUserVerificationSmsAsync(model.OrgItemId, model.AccountId, model.Reason,
					mobile, model.EnableSmsVerification, model.AllowVerifiedId);

				if (result == null)
				{
					// A null result gets a localized message because there are no error codes to
					// report.
					throw new ApiException(_loc["UnexpectedResultOfSendUserVerificationSms"]); ;
				}

				if (!result.IsSuccess)
				{
					// The first error code from the failed send becomes the exception message, and
					// nothing is saved.
					throw new ApiException(result.ErrorCodes[0]);
				}

				// save as mobile
				if (model.SaveAsMobile)
				{
					// The settings are read again just before writing, and every value is passed
					// back as read except the mobile, which becomes the formatted number. The
					// second and fourth arguments are fixed to an empty string and false.
					var userGeneralSettings = await Proxies.Organizations.GetUserGeneralSettingsAsync(model.OrgItemId, model.AccountId);

					await Proxies.Organizations.SetUserGeneralSettingsAsync(model.OrgItemId, model.AccountId,
						userGeneralSettings.DisplayName,
						string.Empty,
						userGeneralSettings.AlternateEmailAddress,
						false,
						userGeneralSettings.Disabled,
						userGeneralSettings.Locked,
						userGeneralSettings.ExcludedFromIUReport,
						userGeneralSettings.FirstName,
						userGeneralSettings.Initials,
						userGeneralSettings.LastName,
						userGeneralSettings.Address,
						userGeneralSettings.City,
						userGeneralSettings.State,
						userGeneralSettings.Zip,
						userGeneralSettings.Country,
						userGeneralSettings.JobTitle,
						userGeneralSettings.Company,
						userGeneralSettings.Department,
						userGeneralSettings.Office,
						userGeneralSettings.Manager?.AccountName,
						userGeneralSettings.BusinessPhone,
						userGeneralSettings.Fax,
						userGeneralSettings.HomePhone,
						mobile,
						userGeneralSettings.Extension1,
						userGeneralSettings.DirectPhone,
						userGeneralSettings.Extension2,
						userGeneralSettings.Pager,
						userGeneralSettings.WebPage,
						userGeneralSettings.Notes,
						userGeneralSettings.ExternalEmail,
						userGeneralSettings.SubscriberNumber,
						userGeneralSettings.LevelId,
						userGeneralSettings.IsVIP,
						userGeneralSettings.UserMustChangePassword,
						userGeneralSettings.PasswordNeverExpires,
						userGeneralSettings.OrganizationLocationId,
						userGeneralSettings.TwoFactorProvider,
						userGeneralSettings.ExcludeFromMailchimpSync,
						userGeneralSettings.DeviceProfileOverride,
						userGeneralSettings.AutoRenewPassword,
						userGeneralSettings.SavePasswordToVault,
						userGeneralSettings.ExcludeFromUsersWithoutManagerReport,
						userGeneralSettings.ExcludeFromMFACompliance,
						userGeneralSettings.ExclusionReasonMFACompliance,
						userGeneralSettings.ExclusionReasonMFAComplianceUpdatedBy,
						userGeneralSettings.ExcludeFromMFAEnforcement,
						userGeneralSettings.ExcludeFromBlockLegacyAuthentication,
						userGeneralSettings.IgnoreOversizedMailboxCondition);

					// Azure AD is updated after the portal settings, so if the first call throws,
					// Azure AD keeps its previous number.
					await Proxies.MicrosoftOnline.UpdateAzureADUserMobilePhoneAsync(model.OrgItemId,
						model.AccountId, mobile);
				}
			}
		}

		/// <summary>
		/// Checks incoming UserVerificationRequestModel for validity
		/// </summary>
		/// <param name="model">Incoming UserVerificationRequestModel</param>
		private void CheckActiveUserResetPasswordRequestModel(UserVerificationRequestModel model)
		{
			if (model == null)
			{
				// A null model throws ArgumentNullException, while every other failure throws
				// ApiException with the localized InvalidModel text.
				throw new ArgumentNullException(nameof(model), _loc["ExpectedInitializedModel"]);
			}

			// These rules apply to both request types, so the ids must be positive and the reason
			// must not be empty.
			if (model.OrgItemId <= 0 || model.AccountId <= 0 || string.IsNullOrEmpty(model.Reason))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}

			if (model.RequestType == UserRequestType.Email && string.IsNullOrEmpty(model.Email))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}

			// An SMS request needs both the mobile and the country code, since both are passed to
			// FormatForStoring.
			if (model.RequestType == UserRequestType.Sms && (string.IsNullOrEmpty(model.Mobile) || string.IsNullOrEmpty(model.CountryCode)))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}
		}
	}
}
