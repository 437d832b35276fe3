/*
 * Checks that an email signature has a non-empty name that no other signature of the same
 * organization already uses, comparing names case-insensitively with the list the organization
 * controller returns.
 */
using FluentValidation;

using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Shared.SignatureManagement;

public class EmailSignatureValidator : AbstractValidator<EmailSignatureUi>
{
	public EmailSignatureValidator(IOrganizationSharedController organizationController, IStringLocalizer<EmailSignatureValidator> localizer)
	{
		RuleFor(model => model.Name).NotEmpty().MustAsync(async (signature, _, _) =>
		{
			var signatures = await organizationController.GetOrganizationEmailSignatures(signature.OrgItemID);
			var foundedSignature = Array.Find(signatures, e => e.Name.Equals(signature.Name, StringComparison.InvariantCultureIgnoreCase));
			// A match with the same ID is the signature being edited, so saving it unchanged or
			// changing only its letter case still passes.
			return foundedSignature == null || foundedSignature.ID == signature.ID;
		}).WithMessage(localizer["SignatureNameExists"]);
	}
}
