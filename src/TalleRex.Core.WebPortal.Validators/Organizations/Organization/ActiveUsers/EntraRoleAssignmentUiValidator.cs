/*
 * FluentValidation rules for an EntraRoleAssignmentUi, run when the validator is invoked on that
 * object.
 */
using FluentValidation;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

namespace TalleRex.Core.WebPortal.Validators.Organizations.Organization.ActiveUsers
{
    public class EntraRoleAssignmentUiValidator
            : AbstractValidator<EntraRoleAssignmentUi>
    {
        public EntraRoleAssignmentUiValidator()
        {
            // Justification is checked only for ActiveNow assignments, so it may be empty for any
            // other assignment type.
            RuleFor(x => x.Justification)
                .NotEmpty()
                .When(r => r.AssignmentType == RoleAssignmentType.ActiveNow);

            RuleFor(r => r.StartDateTime)
                .NotEmpty();

            RuleFor(r => r.RoleDefinitionId)
                .NotEmpty();
        }
    }
}
