/*
 * Reads, creates, updates and removes Exchange Online anti-phishing policies by running PowerShell
 * cmdlets through a runspace executor built from the caller's credentials on every call. Each
 * method opens its own executor with a using declaration, so the session ends when the method's
 * scope exits, and wraps its work in start and end log entries. Reading maps each returned object
 * onto ExchangeOnlineAntiPhishPolicy, while create and update share one command builder chosen by
 * a boolean flag. Errors are logged and rethrown, except an error on a read that
 * IsManagementObjectNotFoundException accepts for the requested identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService
{
    /// <summary>
    /// Returns every policy when identity is null or empty, otherwise only what the cmdlet matches
    /// for that identity; the result is never null, so callers can test its length instead.
    /// </summary>
    public ExchangeOnlineAntiPhishPolicy[] GetAntiPhishPolicies(ExchangeOnlineCredentials credentials, string? identity)
    {
        ExchangeOnlineLog.LogStart("Start of GetAntiPhishPolicies.");
        var result = new List<ExchangeOnlineAntiPhishPolicy>();

        try
        {
            // Declared inside the try, so the executor is disposed when the try block exits,
            // before the catch or finally blocks run.
            using var runspaceExecutor = GetRunspaceExecutor(credentials);

            EoRunspaceCommand command = new EoRunspaceCommand("Get-AntiPhishPolicy");
            // Without an Identity parameter, Get-AntiPhishPolicy lists all policies, which is why
            // an empty identity means "all".
            if (!string.IsNullOrEmpty(identity))
            {
                command.AddParameter(IdentityParameter, identity);
            }

            var powerShellResults = runspaceExecutor.Execute(command);
            // An empty or null result ends early with an empty array; the finally block still
            // writes the end log entry.
            if (powerShellResults == null || !powerShellResults.Any())
            {
                return result.ToArray();
            }

            foreach (var powerShellResult in powerShellResults)
            {
                // Id comes from the Guid property and Description from AdminDisplayName. Enum
                // settings are read as nullable enums, flags through GetBool, the threshold
                // through GetInt, and list settings through GetMultiValuedPropertyAsArray, always
                // with its third argument false.
                var antiPhishPolicy = new ExchangeOnlineAntiPhishPolicy
                {
                    Id = powerShellResult.GetString("Guid"),
                    Identity = powerShellResult.GetString(IdentityParameter),
                    Name = powerShellResult.GetString("Name"),
                    Description = powerShellResult.GetString("AdminDisplayName"),

                    AuthenticationFailAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyAuthenticationFailActionEnum>("AuthenticationFailAction"),
                    DmarcQuarantineAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyDmarcQuarantineActionEnum>("DmarcQuarantineAction"),
                    DmarcRejectAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyDmarcRejectActionEnum>("DmarcRejectAction"),
                    EnableFirstContactSafetyTips = powerShellResult.GetBool("EnableFirstContactSafetyTips"),
                    EnableMailboxIntelligence = powerShellResult.GetBool("EnableMailboxIntelligence"),
                    EnableMailboxIntelligenceProtection = powerShellResult.GetBool("EnableMailboxIntelligenceProtection"),
                    EnableOrganizationDomainsProtection = powerShellResult.GetBool("EnableOrganizationDomainsProtection"),
                    EnableSimilarDomainsSafetyTips = powerShellResult.GetBool("EnableSimilarDomainsSafetyTips"),
                    EnableSimilarUsersSafetyTips = powerShellResult.GetBool("EnableSimilarUsersSafetyTips"),
                    EnableSpoofIntelligence = powerShellResult.GetBool("EnableSpoofIntelligence"),
                    EnableTargetedDomainsProtection = powerShellResult.GetBool("EnableTargetedDomainsProtection"),
                    EnableTargetedUserProtection = powerShellResult.GetBool("EnableTargetedUserProtection"),
                    EnableUnauthenticatedSender = powerShellResult.GetBool("EnableUnauthenticatedSender"),
                    EnableUnusualCharactersSafetyTips = powerShellResult.GetBool("EnableUnusualCharactersSafetyTips"),
                    EnableViaTag = powerShellResult.GetBool("EnableViaTag"),
                    ExcludedDomains = GetMultiValuedPropertyAsArray(powerShellResult, "ExcludedDomains", false),
                    ExcludedSenders = GetMultiValuedPropertyAsArray(powerShellResult, "ExcludedSenders", false),
                    HonorDmarcPolicy = powerShellResult.GetBool("HonorDmarcPolicy"),
                    ImpersonationProtectionState = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyImpersonationProtectionStateEnum>("ImpersonationProtectionState"),
                    MailboxIntelligenceProtectionAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyMailboxIntelligenceProtectionActionEnum>("MailboxIntelligenceProtectionAction"),
                    MailboxIntelligenceProtectionActionRecipients = GetMultiValuedPropertyAsArray(powerShellResult, "MailboxIntelligenceProtectionActionRecipients", false),
                    MailboxIntelligenceQuarantineTag = powerShellResult.GetString("MailboxIntelligenceQuarantineTag"),
                    PhishThresholdLevel = powerShellResult.GetInt("PhishThresholdLevel"),
                    SpoofQuarantineTag = powerShellResult.GetString("SpoofQuarantineTag"),
                    TargetedDomainActionRecipients = GetMultiValuedPropertyAsArray(powerShellResult, "TargetedDomainActionRecipients", false),
                    TargetedDomainProtectionAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyTargetedDomainProtectionActionEnum>("TargetedDomainProtectionAction"),
                    TargetedDomainQuarantineTag = powerShellResult.GetString("TargetedDomainQuarantineTag"),
                    TargetedDomainsToProtect = GetMultiValuedPropertyAsArray(powerShellResult, "TargetedDomainsToProtect", false),
                    TargetedUserActionRecipients = GetMultiValuedPropertyAsArray(powerShellResult, "TargetedUserActionRecipients", false),
                    TargetedUserProtectionAction = powerShellResult.GetNullableEnum<ExchangeOnlineAntiPhishPolicyTargetedUserProtectionActionEnum>("TargetedUserProtectionAction"),
                    TargetedUserQuarantineTag = powerShellResult.GetString("TargetedUserQuarantineTag"),
                    TargetedUsersToProtect = GetMultiValuedPropertyAsArray(powerShellResult, "TargetedUsersToProtect", false),

                    IsDefault = powerShellResult.GetBool("IsDefault"),
                };

                result.Add(antiPhishPolicy);
            }
        }
        catch (Exception ex)
        {
            // A read for an identity that IsManagementObjectNotFoundException recognises as absent
            // counts as no match: it is logged at info level and returned instead of rethrown.
            if (IsManagementObjectNotFoundException(ex, identity))
            {
                ExchangeOnlineLog.LogInfo($"The object '{identity}' doesn't exist.");
                return result.ToArray();
            }

            ExchangeOnlineLog.LogError("Error on GetAntiPhishPolicies.", ex);
            // A bare throw keeps the original stack trace for the caller after the error has been
            // logged.
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of GetAntiPhishPolicies.");
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns the Guid of the first object the create command outputs, or an empty string when it
    /// outputs nothing, so callers must check for empty before using the value as an id.
    /// </summary>
    public string CreateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
    {
        ExchangeOnlineLog.LogStart("Start of CreateAntiPhishPolicy.");

        try
        {
            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            // Passing false makes the shared builder produce the create form of the command;
            // UpdateAntiPhishPolicy passes true for the update form.
            var command = BuildAntiPhishPolicyCreateUpdateCommand(policy, false);
            // Only the first output object is read; any further objects are ignored.
            var result = runspaceExecutor.Execute(command).FirstOrDefault();
            if (result == null)
            {
                return string.Empty;
            }

            return result.GetString("Guid");
        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError("Error on CreateAntiPhishPolicy.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of CreateAntiPhishPolicy.");
        }
    }

    /// <summary>
    /// Nothing the cmdlet outputs is returned or inspected, so failure shows up only as a rethrown
    /// exception.
    /// </summary>
    public void UpdateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
    {
        ExchangeOnlineLog.LogStart("Start of UpdateAntiPhishPolicy.");

        try
        {
            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            var command = BuildAntiPhishPolicyCreateUpdateCommand(policy, true);
            // The result of Execute is discarded on purpose; the call is made only for its effect
            // on the policy.
            runspaceExecutor.Execute(command);
        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError("Error on UpdateAntiPhishPolicy.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of UpdateAntiPhishPolicy.");
        }
    }

    public void RemoveAntiPhishPolicy(ExchangeOnlineCredentials credentials, string identity)
    {
        ExchangeOnlineLog.LogStart("Start of RemoveAntiPhishPolicy.");

        // Unlike the other methods, the executor is created before the try, so an exception from
        // GetRunspaceExecutor escapes without the error log entry and without the end log entry.
        using var runspaceExecutor = GetRunspaceExecutor(credentials);

        try
        {
            EoRunspaceCommand command = new EoRunspaceCommand("Remove-AntiPhishPolicy");
            // Identity is always sent, so the cmdlet targets exactly one policy chosen by the
            // caller.
            command.AddParameter(IdentityParameter, identity);
            // Confirm set to false suppresses the cmdlet's confirmation prompt, which a
            // non-interactive runspace could not answer.
            command.AddParameter("Confirm", false);
            runspaceExecutor.Execute(command);
        }
        catch (Exception ex)
        {
            // The error is logged before the rethrow, so a failed removal appears in the log even
            // if the caller handles the exception.
            ExchangeOnlineLog.LogError("Error on RemoveAntiPhishPolicy.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of RemoveAntiPhishPolicy.");
        }
    }
}
