/*
 * Validates a peer role row with two async rules: the name must be non-empty and unique among the
 * owner's other peer roles, and Inheritable may not be switched off for a stored role that direct
 * customers use or descendant resellers reshare. Both rules share the owner's role list through
 * RootContextData under "PeerRoles", so the controller is queried once per validation run by
 * whichever rule needs it first.
 */
using FluentValidation;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Validators.Users;

public class PeerRoleRowValidator : AbstractValidator<PeerRoleRow>
{
    public PeerRoleRowValidator(
        IPeerRolesController peerRolesController,
        IStringLocalizer<PeerRoleRowValidator> localize)
    {
        RuleFor(role => role.Name)
            .NotEmpty()
            .CustomAsync(async (name, context, _) =>
            {
                var roleToValidate = context.InstanceToValidate;

                if (!context.RootContextData.TryGetValue("PeerRoles", out var peerRoles))
                {
                    peerRoles = await peerRolesController.GetPeerRoles(roleToValidate.OwnerUserId);
                    context.RootContextData["PeerRoles"] = peerRoles;
                }

                // The cached value is assumed to be a PeerRoleRow array.
                var peerRolesArray = (PeerRoleRow[])peerRoles;

                name = name?.Trim();

                // Skipping the same Id keeps a role from clashing with its own stored name; "
                // Admin " and "admin" clash after trimming.
                if (Array.Exists(peerRolesArray, r =>
                    r.Id != roleToValidate.Id &&
                    string.Equals(r.Name?.Trim(), name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    context.AddFailure(localize["NameAlreadyExists"]);
                }
            });

        RuleFor(role => role.Inheritable)
            .CustomAsync(async (inheritable, context, _) =>
            {
                // Turning Inheritable on never fails.
                if (inheritable)
                    return;

                var roleToValidate = context.InstanceToValidate;

                // New rows have no stored state, so only saved roles are checked.
                if (roleToValidate.Id > 0)
                {
                    if (!context.RootContextData.TryGetValue("PeerRoles", out var peerRoles))
                    {
                        peerRoles = await peerRolesController.GetPeerRoles(roleToValidate.OwnerUserId);
                        context.RootContextData["PeerRoles"] = peerRoles;
                    }

                    // First throws if the role is missing from the owner's list.
                    var role = ((PeerRoleRow[])peerRoles).First(r => r.Id == roleToValidate.Id);

                    // The stored flag is checked, so this catches a change from inheritable to
                    // not.
                    if (role is { IsUsedByOwnerDirectCustomers: true, Inheritable: true })
                        context.AddFailure(nameof(role.Inheritable), localize["UsedByCustomers"]);

                    if (role is { IsResharedByDescendantResellers: true, Inheritable: true })
                        context.AddFailure(nameof(role.Inheritable), localize["ResharedByResellers"]);
                }
            });
    }
}
