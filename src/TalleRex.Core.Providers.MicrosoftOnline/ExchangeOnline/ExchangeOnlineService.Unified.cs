/*
 * Applies and removes the Standard preset security policy in Exchange Online by running cmdlets
 * through runspace executors. SetStandardProtectionPolicy works in three stages, in order: the EOP
 * rule, the ATP rule, then anti-phish impersonation settings. Each stage opens its own executor,
 * which is disposed when the stage's block ends. For each rule it reads the current rule by
 * identity, then either updates it or creates it linked to the policies marked "Standard".
 * DisableStandardProtectionPolicy shares one executor across all its steps and treats not-found
 * errors as warnings. Both methods log start and end and rethrow any other failure after logging
 * it.
 */
using System;
using System.Linq;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>
/// Consolidates Exchange Online protection policy providers
/// </summary>
public abstract partial class ExchangeOnlineService
{
    /// <summary>
    /// Sets the standard protection policy for Exchange Online.
    /// </summary>
    /// <param name="credentials">Exchange Online credentials.</param>
    /// <param name="policy">The standard protection policy to be set.</param>
    public void SetStandardProtectionPolicy(
        ExchangeOnlineCredentials credentials,
        ExchangeOnlineStandardProtectionPolicy policy)
    {
        // The start is logged before the try, so the LogEnd in the finally block pairs with it on
        // every path, including a failure.
        ExchangeOnlineLog.LogStart("Start of SetStandardProtectionPolicy.");

        try
        {
            // EOP Protection Policy Rule
            {
                using EoRunspaceExecutor actions = GetRunspaceExecutor(credentials);
                // Both flags start false, so a Get that returns no item, or throws a not-found
                // error, sends control to the creation branch.
                bool exists = false;
                bool isEnabled = false;

                try
                {
                    // Only the first item the Get returns is used; any further items are ignored.
                    EoRunspaceCommand eopProtectionPolicyRuleCmd = new("Get-EOPProtectionPolicyRule");
                    eopProtectionPolicyRuleCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                    var result = actions.Execute(eopProtectionPolicyRuleCmd)?.FirstOrDefault();
                    if (result != null)
                    {
                        exists = true;
                        // The comparison is exact, so any State other than the string "Enabled"
                        // counts as disabled. For example, "Disabled" gives false, and so does
                        // "enabled" in lower case.
                        isEnabled = result.GetString("State") == "Enabled";
                    }
                }
                catch (Exception ex)
                {
                    // A not-found error for the preset identity is swallowed, leaving exists false
                    // so the rule is created below. Any other error reaches the outer catch, which
                    // logs it and rethrows.
                    if (!this.IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                    {
                        throw;
                    }
                }

                if (exists)
                {
                    // Update path. Recipient conditions are written with a final argument of true
                    // here, while the creation path passes false.
                    EoRunspaceCommand eopProtectionPolicyRuleCmd = new("Set-EOPProtectionPolicyRule");
                    eopProtectionPolicyRuleCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                    this.AddRecipientParametersToCommand(
                        eopProtectionPolicyRuleCmd,
                        policy.EOPSentTo,
                        policy.EOPSentToMemberOf,
                        policy.EOPRecipientDomainIs,
                        policy.EOPExceptIfSentTo,
                        policy.EOPExceptIfSentToMemberOf,
                        policy.EOPExceptIfRecipientDomainIs,
                        true);

                    // Confirm set to false suppresses the cmdlet's confirmation prompt, which a
                    // non-interactive runspace could not answer.
                    eopProtectionPolicyRuleCmd.AddParameter("Confirm", false);
                    actions.Execute(eopProtectionPolicyRuleCmd);

                    // The enabled state is changed through a separate cmdlet, and only when it
                    // differs. For example, State "Enabled" with EOPRuleEnabled false runs
                    // Disable-EOPProtectionPolicyRule, while equal values run nothing.
                    if (isEnabled != policy.EOPRuleEnabled)
                    {
                        EoRunspaceCommand jobCmd = new(
                            policy.EOPRuleEnabled
                            ? "Enable-EOPProtectionPolicyRule"
                            : "Disable-EOPProtectionPolicyRule");
                        jobCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                        jobCmd.AddParameter("Confirm", false);
                        actions.Execute(jobCmd);
                    }
                }
                else
                {
                    // Each name stays null unless a policy with RecommendedPolicyType "Standard"
                    // is found below; the values go to the New cmdlet exactly as they are.
                    string? antiPhishPolicyName = null;
                    string? contentFilterPolicyName = null;
                    string? malwarePolicyName = null;

                    // Picks the first policy whose RecommendedPolicyType equals "Standard"
                    // exactly. The null-conditional operator turns a null result from Execute into
                    // null rather than an exception.
                    var antiPhish = actions.Execute(new EoRunspaceCommand("Get-AntiPhishPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (antiPhish != null)
                    {
                        antiPhishPolicyName = antiPhish.GetString("Name");
                    }

                    var contentFilter = actions.Execute(new EoRunspaceCommand("Get-HostedContentFilterPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (contentFilter != null)
                    {
                        contentFilterPolicyName = contentFilter.GetString("Name");
                    }

                    var malware = actions.Execute(new EoRunspaceCommand("Get-MalwareFilterPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (malware != null)
                    {
                        malwarePolicyName = malware.GetString("Name");
                    }

                    // Creation path. The rule's Name uses the same constant that the Get, Set,
                    // Enable and Disable calls pass as Identity.
                    EoRunspaceCommand eopProtectionPolicyRuleCmd = new("New-EOPProtectionPolicyRule");
                    eopProtectionPolicyRuleCmd.AddParameter("Name", StandardPresetSecurityPolicyIdentity);
                    eopProtectionPolicyRuleCmd.AddParameter("AntiPhishPolicy", antiPhishPolicyName!);
                    eopProtectionPolicyRuleCmd.AddParameter("HostedContentFilterPolicy", contentFilterPolicyName!);
                    eopProtectionPolicyRuleCmd.AddParameter("MalwareFilterPolicy", malwarePolicyName!);
                    // Priority is fixed at 1. The enabled state is set at creation, so this path
                    // needs no separate Enable or Disable call.
                    eopProtectionPolicyRuleCmd.AddParameter("Priority", 1);
                    eopProtectionPolicyRuleCmd.AddParameter("Enabled", policy.EOPRuleEnabled);

                    this.AddRecipientParametersToCommand(
                        eopProtectionPolicyRuleCmd,
                        policy.EOPSentTo,
                        policy.EOPSentToMemberOf,
                        policy.EOPRecipientDomainIs,
                        policy.EOPExceptIfSentTo,
                        policy.EOPExceptIfSentToMemberOf,
                        policy.EOPExceptIfRecipientDomainIs,
                        false);

                    eopProtectionPolicyRuleCmd.AddParameter("Confirm", false);
                    actions.Execute(eopProtectionPolicyRuleCmd);
                }
            }

            // ATP Protection Policy Rule
            {
                using EoRunspaceExecutor actions = GetRunspaceExecutor(credentials);
                // Same flow as the EOP block: look up by identity, then update and toggle if
                // found, otherwise create.
                bool exists = false;
                bool isEnabled = false;

                try
                {
                    EoRunspaceCommand atpProtectionPolicyRuleCmd = new("Get-ATPProtectionPolicyRule");
                    atpProtectionPolicyRuleCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                    // Only the first returned item is used; its State string decides isEnabled
                    // exactly as in the EOP block.
                    var result = actions.Execute(atpProtectionPolicyRuleCmd)?.FirstOrDefault();
                    if (result != null)
                    {
                        exists = true;
                        isEnabled = result.GetString("State") == "Enabled";
                    }
                }
                catch (Exception ex)
                {
                    // As for EOP, only a not-found error for the preset identity leads to
                    // creation; other errors propagate.
                    if (!this.IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                    {
                        throw;
                    }
                }

                if (exists)
                {
                    // The ATP recipient conditions are taken from the policy's ATP-prefixed
                    // properties, with the update flag true.
                    EoRunspaceCommand atpProtectionPolicyRuleCmd = new("Set-ATPProtectionPolicyRule");
                    atpProtectionPolicyRuleCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                    this.AddRecipientParametersToCommand(
                        atpProtectionPolicyRuleCmd,
                        policy.ATPSentTo,
                        policy.ATPSentToMemberOf,
                        policy.ATPRecipientDomainIs,
                        policy.ATPExceptIfSentTo,
                        policy.ATPExceptIfSentToMemberOf,
                        policy.ATPExceptIfRecipientDomainIs,
                        true);

                    atpProtectionPolicyRuleCmd.AddParameter("Confirm", false);
                    actions.Execute(atpProtectionPolicyRuleCmd);

                    // Toggles only on a mismatch; for example, a rule already "Enabled" with
                    // ATPRuleEnabled true runs no extra cmdlet.
                    if (isEnabled != policy.ATPRuleEnabled)
                    {
                        EoRunspaceCommand jobCmd = new(
                            policy.ATPRuleEnabled
                            ? "Enable-ATPProtectionPolicyRule"
                            : "Disable-ATPProtectionPolicyRule");
                        jobCmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                        jobCmd.AddParameter("Confirm", false);
                        actions.Execute(jobCmd);
                    }
                }
                else
                {
                    // Creation links the Safe Attachments and Safe Links policies whose
                    // RecommendedPolicyType is exactly "Standard"; each name stays null if none
                    // matches.
                    string? safeAttachmentPolicyName = null;
                    string? safeLinksPolicyName = null;

                    var safeAttachment = actions.Execute(new EoRunspaceCommand("Get-SafeAttachmentPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (safeAttachment != null)
                    {
                        safeAttachmentPolicyName = safeAttachment.GetString("Name");
                    }

                    var safeLinks = actions.Execute(new EoRunspaceCommand("Get-SafeLinksPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (safeLinks != null)
                    {
                        safeLinksPolicyName = safeLinks.GetString("Name");
                    }

                    EoRunspaceCommand atpProtectionPolicyRuleCmd = new("New-ATPProtectionPolicyRule");
                    atpProtectionPolicyRuleCmd.AddParameter("Name", StandardPresetSecurityPolicyIdentity);
                    atpProtectionPolicyRuleCmd.AddParameter("SafeAttachmentPolicy", safeAttachmentPolicyName!);
                    atpProtectionPolicyRuleCmd.AddParameter("SafeLinksPolicy", safeLinksPolicyName!);
                    // As with the EOP rule, priority is fixed at 1 and the enabled state comes
                    // from the policy.
                    atpProtectionPolicyRuleCmd.AddParameter("Priority", 1);
                    atpProtectionPolicyRuleCmd.AddParameter("Enabled", policy.ATPRuleEnabled);

                    this.AddRecipientParametersToCommand(
                        atpProtectionPolicyRuleCmd,
                        policy.ATPSentTo,
                        policy.ATPSentToMemberOf,
                        policy.ATPRecipientDomainIs,
                        policy.ATPExceptIfSentTo,
                        policy.ATPExceptIfSentToMemberOf,
                        policy.ATPExceptIfRecipientDomainIs,
                        false);

                    atpProtectionPolicyRuleCmd.AddParameter("Confirm", false);
                    actions.Execute(atpProtectionPolicyRuleCmd);
                }
            }

            // Get-AntiPhishPolicy with RecommendedPolicyType = Standard
            {
                using EoRunspaceExecutor actions = GetRunspaceExecutor(credentials);
                // An explicit AntiPhishPolicyIdentity from the caller wins; the lookup below runs
                // only when it is null or empty.
                string? targetPolicyIdentity = policy.AntiPhishPolicyIdentity;

                if (string.IsNullOrEmpty(targetPolicyIdentity))
                {
                    var policyItem = actions.Execute(new EoRunspaceCommand("Get-AntiPhishPolicy"))?.FirstOrDefault(item =>
                        item.GetString("RecommendedPolicyType") == "Standard");
                    if (policyItem != null)
                    {
                        // The fallback reads the property named by IdentityParameter from the
                        // first anti-phish policy marked "Standard".
                        targetPolicyIdentity = policyItem.GetString(IdentityParameter);
                    }
                }

                // If neither the caller nor the lookup supplies an identity, the impersonation
                // update is skipped without any error or log entry.
                if (!string.IsNullOrEmpty(targetPolicyIdentity))
                {
                    UpdateStandardPresetAntiPhishImpersonation(
                        actions,
                        targetPolicyIdentity,
                        policy);
                }
            }
        }
        catch (Exception ex)
        {
            // A failure in any stage is logged and rethrown. Stages that already ran are not
            // rolled back, so a failure in the ATP stage leaves the EOP changes in place.
            ExchangeOnlineLog.LogError("Error on SetStandardProtectionPolicy.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of SetStandardProtectionPolicy.");
        }
    }

    /// <summary>
    /// Disables the Standard Preset Security Policies for Exchange Online.
    /// </summary>
    /// <param name="credentials">Exchange Online credentials.</param>
    public void DisableStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
    {
        // Logged before the try, so the finally block's end entry always has a matching start.
        ExchangeOnlineLog.LogStart("Start of DisableStandardProtectionPolicy.");

        try
        {
            using EoRunspaceExecutor actions = GetRunspaceExecutor(credentials);

            // AntiPhish — disable impersonation protections
            try
            {
                // Unlike SetStandardProtectionPolicy, this comparison ignores case, so "standard"
                // also matches.
                var antiPhish = actions.Execute(new EoRunspaceCommand("Get-AntiPhishPolicy"))?.FirstOrDefault(item =>
                    string.Equals(item.GetString("RecommendedPolicyType"), "Standard", StringComparison.OrdinalIgnoreCase));
                if (antiPhish != null)
                {
                    string? name = antiPhish.GetString(IdentityParameter);
                    // A matching policy with a null or empty identity is skipped rather than
                    // passed on.
                    if (!string.IsNullOrEmpty(name))
                    {
                        // A default-constructed policy is passed so that impersonation settings
                        // come from its default values rather than from any caller input.
                        ExchangeOnlineStandardProtectionPolicy cleanup = new();
                        this.UpdateStandardPresetAntiPhishImpersonation(actions, name, cleanup);
                    }
                }
            }
            catch (Exception ex)
            {
                // The not-found check uses the preset security policy identity, not the anti-phish
                // identity read above. Only a matching error is downgraded to a warning; any other
                // error ends the method through the outer catch.
                if (!this.IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                {
                    throw;
                }

                ExchangeOnlineLog.LogWarning("AntiPhish policy not found. skipping cleanup: {0}", ex.Message);
            }

            // EOP rule
            try
            {
                // The rule is only disabled, not removed, and the cmdlet runs without first
                // checking the rule's current state.
                EoRunspaceCommand cmd = new("Disable-EOPProtectionPolicyRule");
                cmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                cmd.AddParameter("Confirm", false);
                actions.Execute(cmd);
            }
            catch (Exception ex)
            {
                // A missing EOP rule is logged as a warning, and the ATP step below still runs.
                if (!this.IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                {
                    throw;
                }

                ExchangeOnlineLog.LogWarning("EOP rule not found. skipping disable: {0}", ex.Message);
            }

            // ATP rule
            try
            {
                // Runs even if the EOP step only logged a not-found warning, because each step has
                // its own try.
                EoRunspaceCommand cmd = new("Disable-ATPProtectionPolicyRule");
                cmd.AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                cmd.AddParameter("Confirm", false);
                actions.Execute(cmd);
            }
            catch (Exception ex)
            {
                // A missing ATP rule is likewise logged as a warning, so disabling succeeds when
                // neither rule was ever created.
                if (!this.IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                {
                    throw;
                }

                ExchangeOnlineLog.LogWarning("ATP rule not found. skipping disable: {0}", ex.Message);
            }
        }
        catch (Exception ex)
        {
            // Only errors that the inner catches rethrew, or that occur outside them, reach this
            // point; they are logged and rethrown.
            ExchangeOnlineLog.LogError("Error on DisableStandardProtectionPolicy.", ex);
            throw;
        }
        finally
        {
            // Runs on success and on failure, closing the log entry opened at the start.
            ExchangeOnlineLog.LogEnd("End of DisableStandardProtectionPolicy.");
        }
    }
}
