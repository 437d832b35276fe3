/*
 * Builds one Exchange Online runspace command that either creates or updates an anti-phishing
 * policy from a policy object, without running it. The isUpdate flag picks the cmdlet, the key
 * parameter (Id versus Name), and what happens to unset values. On create, unset nullable enums,
 * null or empty lists and null quarantine tags are left off the command. On update, they are sent
 * as null or as empty arrays, so the matching setting is passed empty rather than skipped. Boolean
 * switches and the threshold level are sent on both paths.
 */
using System;
using System.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService
{
    /// <summary>
    /// Returns a command for the caller to execute; nothing here talks to the service, and the
    /// policy object is only read.
    /// </summary>
    private EoRunspaceCommand BuildAntiPhishPolicyCreateUpdateCommand(
        ExchangeOnlineAntiPhishPolicy policy,
        bool isUpdate)
    {
        var cmd = new EoRunspaceCommand(isUpdate ? "Set-AntiPhishPolicy" : "New-AntiPhishPolicy");

        // An update addresses the existing policy by its Id rendered as a string, while a create
        // supplies only the Name, so Name is never sent on update.
        if (isUpdate)
        {
            cmd.AddParameter(IdentityParameter, policy.Id.ToString());
        }
        else
        {
            cmd.AddParameter("Name", policy.Name);
        }

        // Added on both paths with no null check, so whatever Description holds, including null,
        // is passed through.
        cmd.AddParameter("AdminDisplayName", policy.Description);

        // Pattern for every nullable enum setting below: a value is sent as its enum member name
        // via ToString; with no value, an update sends an explicit null and a create omits the
        // parameter.
        if (policy.AuthenticationFailAction.HasValue)
        {
            cmd.AddParameter("AuthenticationFailAction", policy.AuthenticationFailAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("AuthenticationFailAction", null);
        }

        if (policy.DmarcQuarantineAction.HasValue)
        {
            cmd.AddParameter("DmarcQuarantineAction", policy.DmarcQuarantineAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("DmarcQuarantineAction", null);
        }

        if (policy.DmarcRejectAction.HasValue)
        {
            cmd.AddParameter("DmarcRejectAction", policy.DmarcRejectAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("DmarcRejectAction", null);
        }

        // These twelve boolean switches, and HonorDmarcPolicy further down, have no unset state
        // here, so every create and every update restates all of them.
        cmd.AddParameter("EnableFirstContactSafetyTips", policy.EnableFirstContactSafetyTips);
        cmd.AddParameter("EnableMailboxIntelligence", policy.EnableMailboxIntelligence);
        cmd.AddParameter("EnableMailboxIntelligenceProtection", policy.EnableMailboxIntelligenceProtection);
        cmd.AddParameter("EnableOrganizationDomainsProtection", policy.EnableOrganizationDomainsProtection);
        cmd.AddParameter("EnableSimilarDomainsSafetyTips", policy.EnableSimilarDomainsSafetyTips);
        cmd.AddParameter("EnableSimilarUsersSafetyTips", policy.EnableSimilarUsersSafetyTips);
        cmd.AddParameter("EnableSpoofIntelligence", policy.EnableSpoofIntelligence);
        cmd.AddParameter("EnableTargetedDomainsProtection", policy.EnableTargetedDomainsProtection);
        cmd.AddParameter("EnableTargetedUserProtection", policy.EnableTargetedUserProtection);
        cmd.AddParameter("EnableUnauthenticatedSender", policy.EnableUnauthenticatedSender);
        cmd.AddParameter("EnableUnusualCharactersSafetyTips", policy.EnableUnusualCharactersSafetyTips);
        cmd.AddParameter("EnableViaTag", policy.EnableViaTag);

        // Pattern for every list setting below: the property pattern is false for both null and
        // zero-length arrays. With ExcludedDomains null or empty, an update sends an empty array
        // and a create sends nothing. Select(x => x).ToArray() passes a new array, so later edits
        // to the policy's array do not change the built command.
        if (policy.ExcludedDomains is { Length: > 0 })
        {
            cmd.AddParameter("ExcludedDomains", policy.ExcludedDomains.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ExcludedDomains", Array.Empty<string>());
        }

        if (policy.ExcludedSenders is { Length: > 0 })
        {
            cmd.AddParameter("ExcludedSenders", policy.ExcludedSenders.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ExcludedSenders", Array.Empty<string>());
        }

        cmd.AddParameter("HonorDmarcPolicy", policy.HonorDmarcPolicy);

        // Same nullable enum pattern as the DMARC and authentication actions above.
        if (policy.ImpersonationProtectionState.HasValue)
        {
            cmd.AddParameter("ImpersonationProtectionState", policy.ImpersonationProtectionState.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ImpersonationProtectionState", null);
        }

        if (policy.MailboxIntelligenceProtectionAction.HasValue)
        {
            cmd.AddParameter("MailboxIntelligenceProtectionAction", policy.MailboxIntelligenceProtectionAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("MailboxIntelligenceProtectionAction", null);
        }

        if (policy.MailboxIntelligenceProtectionActionRecipients is { Length: > 0 })
        {
            cmd.AddParameter("MailboxIntelligenceProtectionActionRecipients", policy.MailboxIntelligenceProtectionActionRecipients.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("MailboxIntelligenceProtectionActionRecipients", Array.Empty<string>());
        }

        // Pattern for the quarantine tags: only null counts as unset, so an empty string is sent
        // as is even on create. On update the tag is always passed, null included.
        if (policy.MailboxIntelligenceQuarantineTag is not null || isUpdate)
        {
            cmd.AddParameter("MailboxIntelligenceQuarantineTag", policy.MailboxIntelligenceQuarantineTag);
        }

        // Sent on both paths without a condition, like the boolean switches.
        cmd.AddParameter("PhishThresholdLevel", policy.PhishThresholdLevel);

        if (policy.SpoofQuarantineTag is not null || isUpdate)
        {
            cmd.AddParameter("SpoofQuarantineTag", policy.SpoofQuarantineTag);
        }

        if (policy.TargetedDomainActionRecipients is { Length: > 0 })
        {
            cmd.AddParameter("TargetedDomainActionRecipients", policy.TargetedDomainActionRecipients.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedDomainActionRecipients", Array.Empty<string>());
        }

        // Same nullable enum pattern as above, for the targeted domain action.
        if (policy.TargetedDomainProtectionAction.HasValue)
        {
            cmd.AddParameter("TargetedDomainProtectionAction", policy.TargetedDomainProtectionAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedDomainProtectionAction", null);
        }

        if (policy.TargetedDomainQuarantineTag is not null || isUpdate)
        {
            cmd.AddParameter("TargetedDomainQuarantineTag", policy.TargetedDomainQuarantineTag);
        }

        if (policy.TargetedDomainsToProtect is { Length: > 0 })
        {
            cmd.AddParameter("TargetedDomainsToProtect", policy.TargetedDomainsToProtect.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedDomainsToProtect", Array.Empty<string>());
        }

        if (policy.TargetedUserActionRecipients is { Length: > 0 })
        {
            cmd.AddParameter("TargetedUserActionRecipients", policy.TargetedUserActionRecipients.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedUserActionRecipients", Array.Empty<string>());
        }

        // Same nullable enum pattern as above, for the targeted user action.
        if (policy.TargetedUserProtectionAction.HasValue)
        {
            cmd.AddParameter("TargetedUserProtectionAction", policy.TargetedUserProtectionAction.Value.ToString());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedUserProtectionAction", null);
        }

        if (policy.TargetedUserQuarantineTag is not null || isUpdate)
        {
            cmd.AddParameter("TargetedUserQuarantineTag", policy.TargetedUserQuarantineTag);
        }

        if (policy.TargetedUsersToProtect is { Length: > 0 })
        {
            cmd.AddParameter("TargetedUsersToProtect", policy.TargetedUsersToProtect.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("TargetedUsersToProtect", Array.Empty<string>());
        }

        // The default switch is only added when IsDefault is true; a false value adds nothing to
        // the command.
        if (policy.IsDefault)
        {
            cmd.AddMakeDefault();
        }

        // Added last on both paths so the cmdlet does not stop for a confirmation prompt when run
        // without a user present.
        cmd.AddParameter("Confirm", false);

        return cmd;
    }
}
