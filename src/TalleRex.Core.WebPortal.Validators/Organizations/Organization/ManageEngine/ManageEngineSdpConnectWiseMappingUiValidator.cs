/*
 * Validates one mapping entry entered in the UI. Both type fields must be set, and both value
 * fields must be non-empty. WithName sets the label used in error messages.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ManageEngine;

public class ManageEngineSdpConnectWiseMappingUiValidator : AbstractValidator<ManageEngineSdpConnectWiseMappingUi>
{
	public ManageEngineSdpConnectWiseMappingUiValidator()
	{
		RuleFor(x => x.MappingType)
			.NotNull()
			.WithName("Mapping Type");

		RuleFor(x => x.FieldType)
			.NotNull()
			.WithName("Field Type");

		// NotEmpty fails on null, on empty or whitespace-only strings and on default values, so it
		// is stricter than the NotNull checks above.
		RuleFor(x => x.ManageEngineValue)
			.NotEmpty()
			.WithName("ManageEngine Value");

		RuleFor(x => x.CwValue)
			.NotEmpty()
			.WithName("CW Value");
	}
}
