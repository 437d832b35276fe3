using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Runs after a dynamic distribution group is created, to set the fields that the New command
    /// is not given. Failures are logged and not rethrown, so the caller gets no sign that these
    /// fields were not applied.
    /// </summary>
    private void AddAdditionalParametersOnCreationOfDynamicDistributionGroup(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDynamicDistributionGroup group)
    {
        try
        {
            using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = new EoRunspaceCommand("Set-DynamicDistributionGroup");
            cmd.AddParameter(IdentityParameter, identity);
            cmd.AddParameter("Notes", group.Notes);
            cmd.AddParameter("ManagedBy", group.ManagedBy);
            cmd.AddParameter("HiddenFromAddressListsEnabled", group.HiddenFromAddressListsEnabled);
            cmd.AddParameter("Confirm", false);
            executor.Execute(cmd);
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"UpdateAdditionalParametersOnCreationOfDynamicDistributionGroup. Error on updating dynamic distibution group. Message:'{e}'", e);
        }
    }

    /// <summary>
    /// Gets a list of the permissions that have been delegated (which users have permission) and which accounts have permissions on the group (identity).
    /// </summary>
    /// <param name="executor">Executor to use.</param>
    /// <param name="identity">Identity of the dynamic distribution group.</param>
    /// <returns>The users with permissions on the group identity.</returns>
    private List<ExchangeOnlineAccount> GetDynamicDistributionGroupDelegationSendAs(IRunspaceExecutor executor, string identity)
    {
        // Reads the Send As permission entries on the group, keeps only each Trustee, and resolves
        // each trustee with Get-Recipient. The resulting recipients are mapped to accounts.
        IRunspaceScriptBuilder<object> cmd = new EoRunspaceScript("Get-RecipientPermission")
            .AddIdentity(identity)
            .Select("Trustee")
            .AddOnResultCommand("Get-Recipient");

        return executor.Execute<ExchangeOnlineAccount>(cmd).ToList();
    }

    /// <summary>
    /// Enables the customization for the current tenant. Unbundled Organizations are required to run this command once before running any other customization commands. By default, this is done when the first command is ran, however it is recommended to run it before executing many other business logic commands.
    /// Use the Get-OrganizationConfig command to verify that the IsDehydrated property value is False. This indicates that the organization is enabled for customization.
    /// It should be noted that it is irreversible to re-lock/dehydrate a domain after it has been enabled.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    private void EnableOrganizationCustomization(ExchangeOnlineCredentialsCore credentials)
    {
        ExchangeOnlineLog.LogStart($"Start of EnableOrganizationCustomization.");
        try
        {
            string script = $@"Enable-OrganizationCustomization -Confirm:$false";

            // ToList drains the result, so the command runs and any error surfaces inside this
            // try. Per the summary, enabling cannot be undone.
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, new List<string>() { script }).ToList();
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on EnableOrganizationCustomization. Message:'{e}'.", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of EnableOrganizationCustomization.");
        }
    }
    /// <summary>
    /// Gets if customization has been enabled.
    /// Use this command to specifically check if a multi-tenant organization has enabled tenant customization. For more information, see Enable-OrganizationCustomization.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <returns>Whether the organization customization has been enabled.</returns>
    private bool IsOrganizationCustomizationEnabled(ExchangeOnlineCredentialsCore credentials)
    {
        ExchangeOnlineLog.LogStart($"Start of IsOrganizationCustomizationEnabled.");
        bool isCustomizationEnabled = false;
        try
        {
            // Customization counts as enabled when IsDehydrated is false. If the command returns
            // no object, the method falls through and reports false.
            const string script = "Get-OrganizationConfig | Select isDehydrated";
            PSObject res = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, new List<string> { script }).FirstOrDefault();
            if (res != null)
            {
                isCustomizationEnabled = !res.GetBool("IsDehydrated");
                // The finally block still writes the end log when returning from inside the try.
                return isCustomizationEnabled;
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on IsOrganizationCustomizationEnabled. Message:'{e}'", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of IsOrganizationCustomizationEnabled.");
        }

        return isCustomizationEnabled;
    }

    /// <summary>
    /// Returns a boolean that indicates whether modern authentication is enabled or disabled in the Exchange Online organization.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <returns>Whether the organization has modern authentication enabled.</returns>
    public bool IsOrganizationModernAuthenticationEnabled(ExchangeOnlineCredentials credentials)
    {
        ExchangeOnlineLog.LogStart($"Start of IsOrganizationModernAuthenticationEnabled.");
        bool modernAuthenticationEnabled = false;
        try
        {
            using ExchangeOnlineCredentialsCore exchangeOnlineCredentials = GetExchangeOnlineCredentials(credentials);

            const string script = "Get-OrganizationConfig | Select OAuth2ClientProfileEnabled";
            // Only the first returned object is read. No object leaves the result false.
            PSObject res = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentials, new List<string> { script }).FirstOrDefault();
            if (res != null)
            {
                modernAuthenticationEnabled = res.GetBool("OAuth2ClientProfileEnabled");
                return modernAuthenticationEnabled;
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on IsOrganizationModernAuthenticationEnabled. Message:'{e}'", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of IsOrganizationModernAuthenticationEnabled.");
        }
        return modernAuthenticationEnabled;
    }

    /// <summary>
    /// Sets the organization's modern authentication style.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <param name="modernAuthenticationEnabled">Whether pass true in order to enable it or false in order to disable it in the organization.</param>
    public void SetOrganizationModernAuthentication(ExchangeOnlineCredentials credentials, bool modernAuthenticationEnabled)
    {
        ExchangeOnlineLog.LogStart($"Start of SetOrganizationModernAuthentication.");
        try
        {
            using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
            // Wrapping the bool in a SwitchParameter sends an explicit value, so false disables
            // the setting instead of leaving the switch unset.
            IRunspaceCommandBuilder<object> cmd = new EoRunspaceCommand("Set-OrganizationConfig")
                .AddParameter("OAuth2ClientProfileEnabled", new SwitchParameter(modernAuthenticationEnabled));
            executor.Execute(cmd);
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on SetOrganizationModernAuthentication. Message:'{e}'", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of SetOrganizationModernAuthentication.");
        }
    }

    /// <summary>
    /// Returns that indicates whether unified audit log ingestion is enabled or disabled in the Exchange Online organization.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <returns>Whether the organization has unified audit log ingestion enabled.</returns>
    public bool IsUnifiedAuditLogEnabled(ExchangeOnlineCredentials credentials)
    {
        ExchangeOnlineLog.LogStart($"Start of IsUnifiedAuditLogEnabled.");
        bool unifiedAuditLogEnabled = false;
        try
        {
            using ExchangeOnlineCredentialsCore exchangeOnlineCredentials = GetExchangeOnlineCredentials(credentials);

            const string script = "Get-AdminAuditLogConfig | SELECT UnifiedAuditLogIngestionEnabled";
            // Only the first returned object is read. If the command returns nothing, the method
            // reports false.
            PSObject res = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentials, new List<string> { script }).FirstOrDefault();
            if (res != null)
            {
                unifiedAuditLogEnabled = res.GetBool("UnifiedAuditLogIngestionEnabled");
                return unifiedAuditLogEnabled;
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on IsUnifiedAuditLogEnabled. Message:'{e}'", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of IsUnifiedAuditLogEnabled.");
        }
        return unifiedAuditLogEnabled;
    }

    /// <summary>
    /// Uses a 12-hour clock with AM/PM and drops seconds, so 14:05:59 renders as "02:05 PM". The
    /// invariant culture keeps month-first order and AM/PM text whatever the server culture is. The
    /// DateTime Kind is not converted.
    /// </summary>
    public static string FormatUnifiedAuditDate(DateTime value) => value.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture);

    /// <summary>
    /// Returns a list of ExchangeOnlineUnifiedAuditLog.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <param name="request">The request containing filters such as operations and user ids.</param>
    /// <returns>The list of audit logs.</returns>
    public List<ExchangeOnlineUnifiedAuditLog> GetUnifiedAuditLogs(ExchangeOnlineCredentials credentials, GetUnifiedAuditLogsRequest request)
    {
        ExchangeOnlineLog.LogStart("Get Unified Audit Logs Start.");
        List<ExchangeOnlineUnifiedAuditLog> logs = new List<ExchangeOnlineUnifiedAuditLog>();
        try
        {
            using ExchangeOnlineCredentialsCore exchangeOnlineCredentials = GetExchangeOnlineCredentials(credentials);
            var ops = request.Operations != null && request.Operations.Count > 0
                ? " -Operations " + TalleRex.Base.Shell.PowerShellQuote.List(request.Operations.Select(x => x.Trim()))
                : string.Empty;

            // Null and empty user ids are removed before trimming, so Trim never runs on null.
            // Operations are trimmed without that filter.
            var users = request.UserIds != null && request.UserIds.Count > 0
                ? " -UserIds " + TalleRex.Base.Shell.PowerShellQuote.List(request.UserIds.Where(s => !s.IsNullOrEmpty()).Select(x => x.Trim()))
                : string.Empty;

            // The text is escaped for a double-quoted string and then wrapped in quotes, so spaces
            // in it stay one argument.
            var freeText = !string.IsNullOrWhiteSpace(request.FreeText)
                    ? " -FreeText \"" + TalleRex.Base.Shell.PowerShellQuote.InDoubleQuotes(request.FreeText) + "\""
                    : string.Empty;

            // ResultSize is a hard limit per query (1–5000)
            string script =
                    $"Search-UnifiedAuditLog -ResultSize 5000 " +
                    $"-StartDate \"{FormatUnifiedAuditDate(request.StartDate)}\" " +
                    $"-EndDate \"{FormatUnifiedAuditDate(request.EndDate)}\" " +
                    ops + users + freeText;

            // The logged command includes the user ids and free text exactly as they are sent.
            ExchangeOnlineLog.LogInfo("Executing command: " + script);


            logs = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentials, script).ConvertToList<ExchangeOnlineUnifiedAuditLog>();
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on GetUnifiedAuditLogs. Message:'{e}'", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("Get Unified Audit Logs End.");
        }
        return logs;
    }

    /// <summary>
    /// Returns the Safe Links policies in the Exchange Online organization.
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <param name="identity">The identity of the Safe Links policy.</param>
    /// <returns>The list of Safe Links policies in the Exchange Online organization.</returns>
    public ExchangeOnlineSafeLinksPolicy[] GetSafeLinksPolicies(ExchangeOnlineCredentials credentials, string identity)
    {
        ExchangeOnlineLog.LogStart("Start of GetSafeLinksPolicies.");
        List<ExchangeOnlineSafeLinksPolicy> list = new List<ExchangeOnlineSafeLinksPolicy>();
        try
        {
            using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = new EoRunspaceCommand("Get-SafeLinksPolicy");

            // With no identity, every Safe Links policy in the tenant is returned.
            if (!string.IsNullOrEmpty(identity))
            {
                cmd.AddParameter(IdentityParameter, identity);
            }

            IEnumerable<PSObject> res = executor.Execute(cmd);
            // An empty result gives an empty array, never null.
            if (res == null || !res.Any())
            {
                return list.ToArray();
            }
            foreach (var obj in res)
            {
                var policy = new ExchangeOnlineSafeLinksPolicy()
                {
                    Id = obj.GetGuid("Guid"),
                    Identity = obj.GetString(IdentityParameter),
                    Name = obj.GetString("Name"),
                    Description = obj.GetString("AdminDisplayName"),
                    CustomNotificationText = obj.GetString("CustomNotificationText"),
                    DeliverMessageAfterScan = obj.GetBool("DeliverMessageAfterScan"),
                    DisableUrlRewrite = obj.GetBool("DisableUrlRewrite"),
                    EnableForInternalSenders = obj.GetBool("EnableForInternalSenders"),
                    EnableOrganizationBranding = obj.GetBool("EnableOrganizationBranding"),
                    EnableSafeLinksForEmail = obj.GetBool("EnableSafeLinksForEmail"),
                    EnableSafeLinksForOffice = obj.GetBool("EnableSafeLinksForOffice"),
                    EnableSafeLinksForTeams = obj.GetBool("EnableSafeLinksForTeams"),
                    ScanUrls = obj.GetBool("ScanUrls"),
                    TrackClicks = obj.GetBool("TrackClicks"),
                    AllowClickThrough = obj.GetBool("AllowClickThrough"),
                    DoNotRewriteUrls = GetMultiValuedPropertyAsArray(obj, "DoNotRewriteUrls"),
                };
                list.Add(policy);
            }
        }
        catch (Exception e)
        {
            // A policy not found by its identity is none, as the other policy reads take it (it failed the managed Safe Links set-up).
            if (IsManagementObjectNotFoundException(e, identity))
                return list.ToArray();
            ExchangeOnlineLog.LogError($"Error on GetSafeLinksPolicies.", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of GetSafeLinksPolicies.");
        }
        return list.ToArray();
    }

    /// <summary>
    /// Creates a safe links policy
    /// </summary>
    /// <param name="credentials">The credentials that access the environment.</param>
    /// <param name="policy">Safe links policy to create in Exchange.</param>
    /// <returns>The identity of the safe links policy.</returns>
    public string CreateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
    {
        ExchangeOnlineLog.LogStart("Start of CreateSafeLinksPolicy.");
        try
        {
            using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
            EoRunspaceCommand cmd = BuildSafeLinksPolicyCreateUpdateCommand(policy, false);

            // Returns the new policy's Guid as a string, or an empty string when the command
            // writes no object.
            PSObject res = executor.Execute(cmd).FirstOrDefault();
            if (res == null)
            {
                return string.Empty;
            }
            return res.GetString("Guid");
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on CreateSafeLinksPolicy.", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of CreateSafeLinksPolicy.");
        }
    }

    /// <summary>
    /// Produces one "Name:Value" string per item; for example, Name "A" and Value "1" give "A:1".
    /// Null or empty input gives an empty list. Any error is logged and a partial list is returned.
    /// </summary>
    private List<string> BuildTransportRulePropertiesListParameter(List<ExchangeOnlineTransportRulePropertyParameter> data)
    {
        List<string> result = new List<string>();
        try
        {
            if (data == null || data.Count == 0)
            {
                return result;
            }

            foreach (var dataItem in data)
            {
                result.Add($"{dataItem.Name}:{dataItem.Value}");
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError("Error on function 'BuildTransportRulePropertiesListParameter'.", e);
        }
        return result;
    }

    /// <summary>
    /// Builds the sensitive information parameter list for transport rules.
    /// Counts and confidences are only added when they are valid integers.
    /// </summary>
    /// <param name="data">The sensitive info parameter to build.</param>
    /// <returns>The list of hashtables, one for each sensitive information type.</returns>
    private List<Hashtable> BuildTransportRuleSensitiveInfoListParameter(List<ExchangeOnlineTransportSensitiveInfoParameter> data)
    {
        List<Hashtable> result = new List<Hashtable>();
        try
        {
            if (data == null || data.Count == 0)
            {
                // Null or empty input gives an empty list, never null.
                return new List<Hashtable>();
            }

            foreach (var dataItem in data)
            {
                Hashtable ht = new Hashtable();
                if (!string.IsNullOrWhiteSpace(dataItem.Name))
                {
                    ht.Add("Name", dataItem.Name);
                }
                if (!string.IsNullOrWhiteSpace(dataItem.MinCount) && int.TryParse(dataItem.MinCount, out int minCount))
                {
                    ht.Add("minCount", minCount);
                }
                if (!string.IsNullOrWhiteSpace(dataItem.MaxCount) && int.TryParse(dataItem.MaxCount, out int maxCount))
                {
                    ht.Add("maxCount", maxCount);
                }
                if (!string.IsNullOrWhiteSpace(dataItem.MinConfidence) && int.TryParse(dataItem.MinConfidence, out int minConfidence))
                {
                    ht.Add("minConfidence", minConfidence);
                }
                if (!string.IsNullOrWhiteSpace(dataItem.MaxConfidence) && int.TryParse(dataItem.MaxConfidence, out int maxConfidence))
                {
                    ht.Add("maxConfidence", maxConfidence);
                }

                result.Add(ht);
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError("Error on function 'BuildTransportRuleSensitiveInfoListParameter'", e);
        }
        return result;
    }

    /// <summary>
    /// Splits a free-text list on commas, semicolons and line breaks, trims each entry and drops
    /// exact duplicates. The duplicate check is case-sensitive. For example, "Sales; HR,Sales\r\n"
    /// gives ["Sales", "HR"]. Null or empty input gives an empty array, never null.
    /// </summary>
    private string[] BuildMultiValuedParameter(string inputString)
    {
        if (string.IsNullOrEmpty(inputString))
        {
            return new string[0];
        }

        return inputString
            .Split(new[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(d => d.Trim())
            .Distinct()
            .ToArray();
    }

    /// <summary>
    /// Creates or updates the <see cref="EoRunspaceCommand"/> command that is used for updating dynamic distibution groups.
    /// </summary>
    /// <param name="group">The dynamic distribution group to create or update.</param>
    /// <param name="isUpdate">Whether it is updating.</param>
    /// <returns>The command that is to create or update the dynamic distribution group.</returns>
    private EoRunspaceCommand BuildDynamicDistributionGroupCreateUpdateCommand(ExchangeOnlineDynamicDistributionGroup group, bool isUpdate)
    {
        EoRunspaceCommand cmd = new EoRunspaceCommand(isUpdate ? "Set-DynamicDistributionGroup" : "New-DynamicDistributionGroup");

        if (isUpdate)
        {
            // An update targets the group by its Id rather than by name, so Name, DisplayName and
            // Alias can change in the same call.
            cmd.AddParameter(IdentityParameter, group.Id.ToString());
        }
        cmd.AddParameter("Name", group.Name);
        cmd.AddParameter("DisplayName", group.DisplayName);
        cmd.AddParameter("Alias", group.Alias);
        cmd.AddParameter("IncludedRecipients", group.IncludedRecipients);
        cmd.AddParameter("Confirm", false);
        // Notes, ManagedBy and HiddenFromAddressListsEnabled are sent only on update. On create
        // they are applied afterwards by
        // AddAdditionalParametersOnCreationOfDynamicDistributionGroup through a separate Set
        // command.
        if (isUpdate)
        {
            cmd.AddParameter("Notes", group.Notes);
            cmd.AddParameter("ManagedBy", group.ManagedBy);
            cmd.AddParameter("HiddenFromAddressListsEnabled", group.HiddenFromAddressListsEnabled);
        }
        else
        {
            // The primary address is sent only on create; an update never changes it here.
            cmd.AddParameter("PrimarySmtpAddress", group.PrimaryEmailAddress);
        }

        // All fifteen custom attributes and the three named conditions are sent on both create and
        // update. An empty field therefore reaches the command as null rather than being omitted.
        AddMultiValuedParameter(cmd, "ConditionalStateOrProvince", group.ConditionalStateOrProvince, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCompany", group.ConditionalCompany, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalDepartment", group.ConditionalDepartment, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute1", group.ConditionalCustomAttribute1, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute2", group.ConditionalCustomAttribute2, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute3", group.ConditionalCustomAttribute3, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute4", group.ConditionalCustomAttribute4, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute5", group.ConditionalCustomAttribute5, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute6", group.ConditionalCustomAttribute6, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute7", group.ConditionalCustomAttribute7, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute8", group.ConditionalCustomAttribute8, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute9", group.ConditionalCustomAttribute9, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute10", group.ConditionalCustomAttribute10, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute11", group.ConditionalCustomAttribute11, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute12", group.ConditionalCustomAttribute12, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute13", group.ConditionalCustomAttribute13, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute14", group.ConditionalCustomAttribute14, isUpdate);
        AddMultiValuedParameter(cmd, "ConditionalCustomAttribute15", group.ConditionalCustomAttribute15, isUpdate);
        return cmd;
    }

    /// <summary>
    /// Every call adds the parameter, whether the input has values or not. When the input yields no
    /// entries, null is sent instead of the parameter being left off. The last argument does not
    /// change this.
    /// </summary>
    private void AddMultiValuedParameter(EoRunspaceCommand cmd, string parameterName, string multiValuedParameterValue, bool passNullInCaseValueNotExist = false)
    {
        string[] values = BuildMultiValuedParameter(multiValuedParameterValue);
        if (values.Length > 0)
        {
            cmd.AddParameter(parameterName, values);
        }
        else
        {
            cmd.AddParameter(parameterName, null);
        }
    }
}
