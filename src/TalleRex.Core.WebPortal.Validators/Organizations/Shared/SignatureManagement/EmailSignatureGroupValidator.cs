/*
 * Rejects an email signature group whose Name is null, empty or whitespace only.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Shared.SignatureManagement;

public class EmailSignatureGroupValidator : AbstractValidator<EmailSignatureGroupUi>
{
	public EmailSignatureGroupValidator()
	{
		RuleFor(model => model.Name).NotEmpty();
	}
}
