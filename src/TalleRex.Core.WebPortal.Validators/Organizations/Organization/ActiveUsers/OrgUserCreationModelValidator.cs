/*
 * Validates a request to create an organization user with FluentValidation. Before any rule runs,
 * PreValidate puts the organization item id and an empty-password flag into the root context data
 * that the whole validation run shares. The constructor then registers field rules that always
 * apply, followed by blocks gated on the model's own flags and its CreationOptions. The final rule
 * works out which required offer groups have none of their offers selected, and the two private
 * helpers build the error message from those groups.
 */
using System.Linq;
using FluentValidation;
using FluentValidation.Validators;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Validators.Shared;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers;

public class OrgUserCreationModelValidator : AbstractValidator<OrgUserCreationModel>
{
	protected override bool PreValidate(
		ValidationContext<OrgUserCreationModel> context,
		FluentValidation.Results.ValidationResult result
	)
	{
		// Root context data is shared with nested validators, including the one attached to
		// PasswordString, so these values must be set before base.PreValidate lets the rules run.
		context.RootContextData["OrgItemId"] = context.InstanceToValidate.ItemId;
		context.RootContextData["EmptyPasswordAllowed"] = false;
		return base.PreValidate(context, result);
	}

	public OrgUserCreationModelValidator(
		PasswordValidator orgPasswordValidator,
		IStringLocalizer<OrgUserCreationModelValidator> localize,
		ISystemController systemController)
	{
		// The lookahead rejects only names that are exactly a reserved device name, so "COM1"
		// fails and "COM10" passes. The character class bans the listed symbols and control
		// characters, and the final lookbehind rejects a trailing space or dot, as in "Sales.".
		RuleFor(model => model.DisplayName)
			.NotEmpty()
			.Matches("^(?!^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])$)[^<>:!$#%\"\"/\\\\|?*\\x00-\\x1F]+(?<![\\s.])$");

		RuleFor(model => model.FirstName).NotEmpty();
		RuleFor(model => model.LastName).NotEmpty();

		RuleFor(model => model.SubscriberNumber)
			.NotEmpty()
			.When(x => x.CreationOptions.SubscruberNumberVisible);

		RuleFor(model => model.UserPrincipalName).EmailAddress(EmailValidationMode.AspNetCoreCompatible);

		RuleFor(model => model.AlternateEmail).EmailAddress(EmailValidationMode.AspNetCoreCompatible);

		// AspNetCoreCompatible mode fails an empty string because it needs one '@' that is neither
		// first nor last, so this guard keeps the field optional.
		RuleFor(model => model.ExternalEmail)
			.EmailAddress(EmailValidationMode.AspNetCoreCompatible)
			.When(m => !string.IsNullOrEmpty(m.ExternalEmail));

		// The pattern accepts alphanumeric runs joined by single '-', '.', '_' or '+', so
		// "john.smith" passes while "john..smith", ".john" and "john." fail.
		RuleFor(model => model.AccountName).NotEmpty().Matches(@"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+$");
		RuleFor(model => model.Initials).MaximumLength(6);

		// This adds a second rule on AlternateEmail, so it becomes required when the password
		// request goes by email.
		When(x => x.IsSendPasswordRequestEmail, () => { RuleFor(model => model.AlternateEmail).NotEmpty().EmailAddress(EmailValidationMode.AspNetCoreCompatible);});

		When(x => x.IsSendPasswordRequestMobile, () =>
		{
			RuleFor(model => model.SendPasswordRequestMobile).NotEmpty().Phone(systemController, model => model.Country);
		});

		When(x => x.TwoFactorProvider == TwoFactorProviderUi.SmsCode.ToString(),
			() => {
				RuleFor(model => model.MobilePhone)
					.NotEmpty()
					.WithMessage(localize["Message.MfaMobilePhoneRequired"]);
			});

		// A password is required only when it is not being requested by email or mobile.
		When(
			x => !x.IsSendPasswordRequestEmail && !x.IsSendPasswordRequestMobile,
			() => {
				RuleFor(model => model.PasswordString).NotEmpty().SetValidator(orgPasswordValidator);
				// The comparison is skipped when both fields are empty, so that case reports only
				// the NotEmpty error on PasswordString.
				RuleFor(model => model.ConfirmPasswordString)
					.Equal(model => model.PasswordString)
					.When(x => !string.IsNullOrEmpty(x.PasswordString) || !string.IsNullOrEmpty(x.ConfirmPasswordString))
					.WithMessage(localize["Message.BothIdentical"]);
			});

		When(x => x.CreationOptions.CloudFoldersSectionVisible, () =>
		{
			When(x => x.IsNeedSetPersonalFolder, () =>
			{
				// WithMessage applies only to the validator just before it, so the quota message
				// is used only for the maximum-size check.
				RuleFor(model => model.PersonalFolderSize)
					.NotEmpty()
					.LessThanOrEqualTo(other => other.CreationOptions.CreateFolderMaxSize)
					.WithMessage(localize["Message.PersonalFolderQuota"])
					.GreaterThanOrEqualTo(0);
			});
		});

		When(x => x.IsSendWelcomeUserLetter, () =>
		{
			RuleFor(model => model.SendWelcomeUserEmail).NotEmpty().EmailAddress(EmailValidationMode.AspNetCoreCompatible);

		});

		When(x => x.IsMailboxUser, () =>
		{
			When(x => x.IsSendEmailSetupInstructions, () =>
			{
				RuleFor(model => model.SendEmailSetupInstructions).NotEmpty().EmailAddress(EmailValidationMode.AspNetCoreCompatible);
			});
		});

		When(x => x.CreationOptions.ServiceLevelRequired, () =>
		{
            RuleFor(model => model.ServiceLevel)
				.GreaterThan(0)
				.WithMessage(localize["Message.SelectServiceLevel"]);
		});

		When(x => x.CreationOptions.RequireManager && !x.IsExcludeFromUsersWithoutManagerReport, () =>
		{
			RuleFor(model => model.ManagerAccountId)
				.GreaterThan(0)
				.WithMessage(localize["Message.SelectManager"]);
		});

		When(x => x.CreationOptions.IsO365UserVisible, () =>
		{
				When(x => x.IsO365User, () =>
				{
					RuleFor(x => x.Country)
						.NotEmpty()
						.WithMessage(localize["Message.CountryNotSet"]);
				});
		});

		When(x => (x.ServiceLevelOfferWithUpgrades.Length != 0 && x.IsEnforceLicenseAssignment) ||
		          (x.UserRoleLicensesOffers.Length != 0 && x.IsEnforceUserRoleLicenseAssignment), () =>
		{
			// The property value is ignored. The message callback runs the helper a second time to
			// list the missing groups.
			RuleFor(x => x.OfferIds)
				.Must((model, value, context) => GetServiceLevelMissedOffersIds(model).Length == 0)
				.WithMessage(model =>
				{
					var missedOfferIds = GetServiceLevelMissedOffersIds(model).Select(l => FormatMissedOffer(l, model));
					return string.Format(localize["Message.MissedOffers"], string.Join("; ", missedOfferIds));
				});
		});
	}

	/// <summary>
	/// Each entry is a '|'-separated group of alternatives, and a group counts as missing when none
	/// of its ids is in OfferIds. For example, "A|B" is met by ["B"] but missing for ["C"]. Union
	/// drops duplicate groups, and a null OfferIds reports nothing as missing.
	/// </summary>
	private static string[] GetServiceLevelMissedOffersIds(OrgUserCreationModel model)
	{
		return model.ServiceLevelOfferWithUpgrades
			.Union(model.UserRoleLicensesOffers)
			.Where(sl => model.OfferIds != null && !model.OfferIds.Intersect(sl.Split('|')).Any())
			.ToArray();
	}

	/// <summary>
	/// Formats an offer (ID or group) for display. An offer-ID string "alt1|alt2"
	/// is displayed as "PrimaryName (or upgrade: AltName)"; names are resolved from
	/// HostingPlanAddonsOffers when available.
	/// </summary>
	private static string FormatMissedOffer(string offerIdsGroup, OrgUserCreationModel model)
	{
		var offerIds = offerIdsGroup.Split('|');
		// An offer that isn't in HostingPlanAddonsOffers, or that has no extra display name, is
		// shown by its raw id.
		string Resolve(string offerId) =>
			model.HostingPlanAddonsOffers.FirstOrDefault(o => o.OfferId == offerId)?.DisplayNameExtra ?? offerId;

		// Split always returns at least one element, so index 0 exists even for an empty group.
		var primary = Resolve(offerIds[0]);
		if (offerIds.Length <= 1) return primary;

		var alternatives = string.Join(", ", offerIds.Skip(1).Select(Resolve));
		return $"{primary} (or upgrade: {alternatives})";
	}
}
