using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{

    #region Private Methods
    /// <summary>
    /// Builds the New-SafeLinksRule or Set-SafeLinksRule command from the rule. On update, each
    /// empty condition list is sent as null so that the stored list is cleared. On create, empty
    /// lists are left out.
    /// </summary>
    private EoRunspaceCommand BuildSafeLinksRuleCreateUpdateCommand(ExchangeOnlineSafeLinksRule rule, bool isUpdate)
    {
        EoRunspaceCommand cmd = new(isUpdate ? "Set-SafeLinksRule" : "New-SafeLinksRule");
        if (isUpdate)
        {
            cmd.AddParameter(IdentityParameter, rule.Id.ToString());
        }
        else
        {
            // Enabled is sent only on create, so an update never changes whether the rule is on.
            cmd.AddParameter("Enabled", rule.Enabled);
        }
        cmd.AddParameter("Name", rule.Name);
        cmd.AddParameter("Comments", rule.Comments);
        cmd.AddParameter("Priority", rule.Priority);

        // A blank policy name is never sent, on create or on update, so an update keeps the stored
        // policy.
        if (!string.IsNullOrWhiteSpace(rule.SafeLinksPolicy))
        {
            cmd.AddParameter("SafeLinksPolicy", rule.SafeLinksPolicy);
        }

        if (rule.RecipientDomainIs is { Length: > 0 })
        {
            cmd.AddParameter("RecipientDomainIs", rule.RecipientDomainIs.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            // Null is sent here rather than left out so that the update clears recipient domains
            // no longer listed. The same pattern follows for each condition below.
            cmd.AddParameter("RecipientDomainIs", null!);
        }

        if (rule.SentTo is { Length: > 0 })
        {
            cmd.AddParameter("SentTo", rule.SentTo.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("SentTo", null!);
        }

        if (rule.SentToMemberOf is { Length: > 0 })
        {
            cmd.AddParameter("SentToMemberOf", rule.SentToMemberOf.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("SentToMemberOf", null!);
        }

        if (rule.ExceptIfRecipientDomainIs is { Length: > 0 })
        {
            cmd.AddParameter("ExceptIfRecipientDomainIs", rule.ExceptIfRecipientDomainIs.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ExceptIfRecipientDomainIs", null!);
        }

        if (rule.ExceptIfSentTo is { Length: > 0 })
        {
            cmd.AddParameter("ExceptIfSentTo", rule.ExceptIfSentTo.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ExceptIfSentTo", null!);
        }

        if (rule.ExceptIfSentToMemberOf is { Length: > 0 })
        {
            cmd.AddParameter("ExceptIfSentToMemberOf", rule.ExceptIfSentToMemberOf.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            cmd.AddParameter("ExceptIfSentToMemberOf", null!);
        }

        // Stops the cmdlet from asking for confirmation in the non-interactive runspace.
        cmd.AddParameter("Confirm", false);

        return cmd;
    }

    /// <summary>
    /// Returns null, not an empty array, when the property is missing or null. Callers get null for
    /// "not set".
    /// </summary>
    private string[] GetMultiValuedPropertyAsArray(PSObject item, string propName, bool splitBySpace = false, bool returnNull = true)
    {
        try
        {
            // Check if the property exist.
            if (!item.Properties.Any(o => o.Name == propName) || item.GetProperty(propName) == null)
            {
                return returnNull ? null : [];
            }

            if (!splitBySpace)
            {
                // Expects the base object to be an ArrayList of strings. Any other type makes Cast
                // throw, and the catch below logs and rethrows.
                return ((item.GetProperty<PSObject>(propName)).BaseObject as System.Collections.ArrayList).Cast<string>().ToArray();
            }

            // Splits a space-separated value and drops empty pieces, so "a  b " gives ["a", "b"].
            return item.GetProperty(propName).ToString().Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x).ToArray();

        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError($"Error on GetMultiValuedPropertyAsArray. PropertyName: '{propName}'.", ex);
            throw;
        }
    }
    #endregion

    #region Malware Filter Policies
    /// <summary>
    /// Returns every policy when identity is null or empty. Returns an empty array, never null,
    /// when nothing matches.
    /// </summary>
    public ExchangeOnlineMalwareFilterPolicy[] GetMalwareFilterPolicies(ExchangeOnlineCredentials credentials, string identity)
    {
        ExchangeOnlineLog.LogStart($"Start of {nameof(GetMalwareFilterPolicies)}.");


        List<ExchangeOnlineMalwareFilterPolicy> serverResult = [];
        try
        {
            using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = new("Get-MalwareFilterPolicy");
            if (!string.IsNullOrEmpty(identity))
            {
                cmd.AddParameter(IdentityParameter, identity);
            }

            IEnumerable<PSObject> psObjects = runspaceExecutor.Execute(cmd);

            if (psObjects == null || !psObjects.Any())
            {
                return serverResult.ToArray();
            }

            foreach (PSObject psObject in psObjects)
            {
                ExchangeOnlineMalwareFilterPolicy policy = new()
                {
                    Id = psObject.GetString("Guid"),
                    Identity = psObject.GetString(IdentityParameter),
                    Name = psObject.GetString("Name"),
                    Description = psObject.GetString("AdminDisplayName"),
                    CustomExternalBody = psObject.GetString("CustomExternalBody"),
                    CustomExternalSubject = psObject.GetString("CustomExternalSubject"),
                    CustomFromAddress = psObject.GetString("CustomFromAddress"),
                    CustomFromName = psObject.GetString("CustomFromName"),
                    CustomInternalBody = psObject.GetString("CustomInternalBody"),
                    CustomInternalSubject = psObject.GetString("CustomInternalSubject"),
                    CustomNotifications = psObject.GetBool("CustomNotifications"),
                    EnableExternalSenderAdminNotifications = psObject.GetBool("EnableExternalSenderAdminNotifications"),
                    EnableFileFilter = psObject.GetBool("EnableFileFilter"),
                    EnableInternalSenderAdminNotifications = psObject.GetBool("EnableInternalSenderAdminNotifications"),
                    ExternalSenderAdminAddress = psObject.GetString("ExternalSenderAdminAddress"),
                    FileTypeAction = psObject.GetNullableEnum<ExchangeOnlineMalwareFilterPolicyFileTypeActionEnum>("FileTypeAction"),
                    FileTypes = GetMultiValuedPropertyAsArray(psObject, "FileTypes"),
                    InternalSenderAdminAddress = psObject.GetString("InternalSenderAdminAddress"),
                    QuarantineTag = psObject.GetString("QuarantineTag"),
                    ZapEnabled = psObject.GetBool("ZapEnabled"),
                    IsDefault = psObject.GetBool("IsDefault"),
                };

                serverResult.Add(policy);
            }
        }
        catch (Exception ex)
        {
            // A not-found lookup for the given identity counts as "no policies" rather than an
            // error.
            if (IsManagementObjectNotFoundException(ex, identity))
            {
                ExchangeOnlineLog.LogInfo($"The object '{identity}' doesn't exist.");
                return serverResult.ToArray();
            }

            ExchangeOnlineLog.LogError($"Error on {nameof(GetMalwareFilterPolicies)}.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd($"End of {nameof(GetMalwareFilterPolicies)}.");
        }

        return serverResult.ToArray();
    }

    /// <summary>
    /// Returns the Guid of the first object the cmdlet outputs, or an empty string if it outputs
    /// nothing.
    /// </summary>
    public string CreateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
    {
        ExchangeOnlineLog.LogStart($"Start of {nameof(CreateMalwareFilterPolicy)}.");
        try
        {
            using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = BuildMalwareFilterPolicyCreateUpdateCommand(policy, false);

            PSObject psObject = runspaceExecutor.Execute(cmd).FirstOrDefault();
            return psObject == null ? string.Empty : psObject.GetString("Guid");
        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError($"Error on {nameof(CreateMalwareFilterPolicy)}.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd($"End of {nameof(CreateMalwareFilterPolicy)}.");
        }
    }

    public void UpdateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
    {
        ExchangeOnlineLog.LogStart($"Start of {nameof(UpdateMalwareFilterPolicy)}.");
        try
        {
            using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = BuildMalwareFilterPolicyCreateUpdateCommand(policy, true);
            runspaceExecutor.Execute(cmd);
        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError($"Error on {nameof(UpdateMalwareFilterPolicy)}.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd($"End of {nameof(UpdateMalwareFilterPolicy)}.");
        }
    }

    public void RemoveMalwareFilterPolicy(ExchangeOnlineCredentials credentials, string identity)
    {
        ExchangeOnlineLog.LogStart($"Start of {nameof(RemoveMalwareFilterPolicy)}.");

        using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);
        try
        {
            EoRunspaceCommand cmd = new("Remove-MalwareFilterPolicy");
            cmd.AddParameter(IdentityParameter, identity);
            cmd.AddParameter("Confirm", false);
            runspaceExecutor.Execute(cmd);
        }
        catch (Exception ex)
        {
            ExchangeOnlineLog.LogError($"Error on {nameof(RemoveMalwareFilterPolicy)}.", ex);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd($"End of {nameof(RemoveMalwareFilterPolicy)}.");
        }
    }

    /// <summary>
    /// Builds the New-MalwareFilterPolicy or Set-MalwareFilterPolicy command. An update targets the
    /// policy by Id and never renames it. Name is sent only on create.
    /// </summary>
    private EoRunspaceCommand BuildMalwareFilterPolicyCreateUpdateCommand(ExchangeOnlineMalwareFilterPolicy policy, bool isUpdate)
    {
        EoRunspaceCommand cmd = new(isUpdate ? "Set-MalwareFilterPolicy" : "New-MalwareFilterPolicy");
        if (isUpdate)
        {
            cmd.AddParameter(IdentityParameter, policy.Id.ToString());
        }
        else
        {
            cmd.AddParameter("Name", policy.Name);
        }
        cmd.AddParameter("AdminDisplayName", policy.Description);
        cmd.AddParameter("CustomExternalBody", policy.CustomExternalBody);
        cmd.AddParameter("CustomExternalSubject", policy.CustomExternalSubject);
        cmd.AddParameter("CustomFromName", policy.CustomFromName);
        cmd.AddParameter("CustomInternalBody", policy.CustomInternalBody);
        cmd.AddParameter("CustomInternalSubject", policy.CustomInternalSubject);
        cmd.AddParameter("CustomNotifications", policy.CustomNotifications);
        cmd.AddParameter("EnableExternalSenderAdminNotifications", policy.EnableExternalSenderAdminNotifications);
        cmd.AddParameter("EnableFileFilter", policy.EnableFileFilter);
        cmd.AddParameter("EnableInternalSenderAdminNotifications", policy.EnableInternalSenderAdminNotifications);
        // Blank addresses are left out rather than sent, so an update with a blank address keeps
        // the stored one.
        if (!string.IsNullOrWhiteSpace(policy.CustomFromAddress))
        {
            cmd.AddParameter("CustomFromAddress", policy.CustomFromAddress);
        }
        if (!string.IsNullOrWhiteSpace(policy.ExternalSenderAdminAddress))
        {
            cmd.AddParameter("ExternalSenderAdminAddress", policy.ExternalSenderAdminAddress);
        }
        if (!string.IsNullOrWhiteSpace(policy.InternalSenderAdminAddress))
        {
            cmd.AddParameter("InternalSenderAdminAddress", policy.InternalSenderAdminAddress);
        }
        if (policy.FileTypeAction.HasValue)
        {
            // The enum member name is sent as text. Renaming an enum member changes the value sent
            // to the cmdlet.
            cmd.AddParameter("FileTypeAction", policy.FileTypeAction.Value.ToString());
        }
        else if (isUpdate)
        {
            // On update, a missing action is sent as null to clear it. On create it is left out.
            cmd.AddParameter("FileTypeAction", null);
        }
        if (policy.FileTypes != null && policy.FileTypes.Length > 0)
        {
            cmd.AddParameter("FileTypes", policy.FileTypes.Select(x => x).ToArray());
        }
        else if (isUpdate)
        {
            // On update, an empty or null list is sent as an empty array so that the stored file
            // types are cleared.
            cmd.AddParameter("FileTypes", Array.Empty<string>());
        }
        cmd.AddParameter("QuarantineTag", policy.QuarantineTag);
        cmd.AddParameter("ZapEnabled", policy.ZapEnabled);
        // Making a policy the default happens only on update. A new policy is never made default
        // here, and IsDefault false never unsets an existing default.
        if (isUpdate && policy.IsDefault)
        {
            cmd.AddMakeDefault();
        }
        cmd.AddParameter("Confirm", false);

        return cmd;
    }
    #endregion
}
