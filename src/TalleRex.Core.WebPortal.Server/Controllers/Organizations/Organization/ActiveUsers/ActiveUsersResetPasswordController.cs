/*
 * Sends a password-reset notice to an organization user by email or by SMS.
 * GetUserResetPasswordRequestModel prefills the request from the user's general settings, and the
 * client posts it back to UserResetPasswordRequest. That method validates the request, sends the
 * email and stops, or formats the mobile number and sends the SMS. After a successful SMS it can
 * also save the formatted number to the user's general settings and then to the Microsoft Online
 * user.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// Every action needs an authorized caller, and the [action] segment gives each public method
    /// its own route.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
    public class ActiveUsersResetPasswordController : ControllerBaseExt, IActiveUsersResetPasswordController
    {
        /// <summary>
        /// Supplies the localized text for every error this controller raises.
        /// </summary>
        private readonly IStringLocalizer<ActiveUsersResetPasswordController> _loc;
        /// <summary>
        /// Turns the entered number and country code into the stored form, which is used both to
        /// send the SMS and to save the number.
        /// </summary>
        private readonly PhoneNumberFormattingHelper _phoneNumberFormattingHelper;

        public ActiveUsersResetPasswordController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IStringLocalizer<ActiveUsersResetPasswordController> loc, PhoneNumberFormattingHelper phoneNumberFormattingHelper) : base(proxies, authorizedUser)
        {
            _loc = loc;
            _phoneNumberFormattingHelper = phoneNumberFormattingHelper;
        }

        /// <summary>
        /// Builds the model the client edits before posting it back to UserResetPasswordRequest.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUserResetPasswordRequestModel> GetUserResetPasswordRequestModel(int orgItemId, int accountId)
        {
            var user = await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);
            return user.ToActiveUserResetPasswordRequestModel();
        }

        [HttpPost]
        public async Task UserResetPasswordRequest(ActiveUserResetPasswordRequestModel model)
        {
            // Throws before any proxy call, so an invalid request sends nothing.
            CheckActiveUserResetPasswordRequestModel(model);
            // The email channel returns right after sending, so the SMS result checks and the
            // mobile save apply only to the SMS path.
            if (model.RequestType == Dto.Shared.UserRequestType.Email)
            {
                await Proxies.Organizations.SendResetUserPasswordEmailAsync(model.OrgItemId, model.AccountId, model.Reason, model.Email);
                return;
            }

            // Any request type other than Email reaches this SMS path.
            string mobile = await _phoneNumberFormattingHelper.FormatForStoring(model.Mobile, model.CountryCode);
            var result = await Proxies.Organizations.SendResetUserPasswordLinkSmsAsync(model.OrgItemId, model.AccountId, model.Reason, mobile!);
            // A null result gets a localized message, while a failed result is reported with its
            // first error code as the message.
            if (result is null)
            {
                throw new ApiException(_loc["UnexpectedResultOfSendResetUserPasswordLinkSms"]);
            }

            if (!result.IsSuccess)
            {
                throw new ApiException(result.ErrorCodes[0]);
            }

            // With SaveAsMobile false, the method ends after a successful SMS and stores nothing.
            if (!model.SaveAsMobile)
            {
                return;
            }

            // Reads the settings again just before writing, so every other field is written back
            // with its current value and only the mobile position gets the newly formatted number.
            var user = await Proxies.Organizations.GetUserGeneralSettingsAsync(model.OrgItemId, model.AccountId);

            await Proxies.Organizations.SetUserGeneralSettingsAsync(model.OrgItemId, model.AccountId, user.DisplayName, string.Empty, user.AlternateEmailAddress, false, user.Disabled, user.Locked,
                user.ExcludedFromIUReport, user.FirstName, user.Initials, user.LastName, user.Address, user.City, user.State, user.Zip, user.Country, user.JobTitle, user.Company, user.Department, user.Office,
                user.Manager?.AccountName, user.BusinessPhone, user.Fax, user.HomePhone, mobile, user.Extension1, user.DirectPhone, user.Extension2, user.Pager, user.WebPage, user.Notes, user.ExternalEmail,
                user.SubscriberNumber, user.LevelId, user.IsVIP, user.UserMustChangePassword, user.PasswordNeverExpires, user.OrganizationLocationId, user.TwoFactorProvider, user.ExcludeFromMailchimpSync,
                user.DeviceProfileOverride, user.AutoRenewPassword, user.SavePasswordToVault, user.ExcludeFromUsersWithoutManagerReport, user.ExcludeFromMFACompliance, user.ExclusionReasonMFACompliance,
                user.ExclusionReasonMFAComplianceUpdatedBy, user.ExcludeFromMFAEnforcement, user.ExcludeFromBlockLegacyAuthentication, user.IgnoreOversizedMailboxCondition);

            // Runs only after the settings write returns, so if that write throws, this update is
            // skipped.
            await Proxies.MicrosoftOnline.UpdateAzureADUserMobilePhoneAsync(model.OrgItemId, model.AccountId, mobile!);
        }

        /// <summary>
        /// NotNull tells nullable analysis that model is non-null once this returns, so the caller
        /// can use it without further checks.
        /// </summary>
        private void CheckActiveUserResetPasswordRequestModel([NotNull] ActiveUserResetPasswordRequestModel? model)
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model), _loc["ExpectedInitializedModel"]);
            }

            // Applies to both channels: ids must be positive and a reason must be present, so
            // AccountId 0 or an empty Reason gives InvalidModel.
            if (model.OrgItemId <= 0 || model.AccountId <= 0 || string.IsNullOrEmpty(model.Reason))
            {
                throw new ApiException(_loc["InvalidModel"]);
            }

            if (model.RequestType == Dto.Shared.UserRequestType.Email && string.IsNullOrEmpty(model.Email))
            {
                throw new ApiException(_loc["InvalidModel"]);
            }

            // A mobile request needs both values, because FormatForStoring takes the number and
            // the country code together.
            if (model.RequestType == Dto.Shared.UserRequestType.Mobile && (string.IsNullOrEmpty(model.Mobile) || string.IsNullOrEmpty(model.CountryCode)))
            {
                throw new ApiException(_loc["InvalidModel"]);
            }
        }
    }
}
