/*
 * Reads the Teams policies assigned to a user through a Teams PowerShell runspace into a
 * TeamsUserPlan, and applies a plan to a tenant user. FillTeamsUserPlan drives the read. For each
 * assigned policy it calls GetPolicies, which runs the matching Get-Cs cmdlet with the policy name
 * bound to the IdentityControlCategory parameter, then converts the first returned object to its
 * typed model and tags it with FillPolicyBaseProperties. Three policy kinds need a further script
 * call to load a nested collection. GeTeamsUserPlanWithGlobalSettings and SetTeamsUserPlan each
 * open a runspace helper per call and dispose it when they finish.
 */
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Shell;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices :
    ExchangeOnlineService,
    IMicrosoftOnlineServices,
    ISharePointOnlineService,
    IExchangeOnlineServer,
    ITeamsService
{
    
    /// <summary>
    /// A policy block runs only when the user's property is non-null; a null leaves the matching
    /// plan property untouched. An empty or whitespace name still queries, because GetPolicies
    /// resolves it to BackupBillingScope. The blocks run in sequence on one runspace, and nothing
    /// here catches exceptions from the runspace calls. A failure in one block therefore stops the
    /// fill and leaves the later plan properties as they were.
    /// </summary>
    private static void FillTeamsUserPlan(TeamsRunspaceHelper runspaceHelper, TeamsUser user,
        TeamsUserPlan userPlan)
    {
        ArgumentNullException.ThrowIfNull(runspaceHelper);
        ArgumentNullException.ThrowIfNull(user);
        ArgumentNullException.ThrowIfNull(userPlan);
        // Every block reuses both variables; each GetPolicies call reassigns originPolicyName
        // before it is read, so no value carries over from one block to the next.
        Collection<PSObject>? rsultCollection;
        string? originPolicyName;
        if (user.CallingLineIdentity != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsCallingLineIdentity",
                user.CallingLineIdentity, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                // Only the first converted object is kept, so any extra matches the cmdlet returns
                // are dropped; if the conversion yields no item, the plan property becomes null
                // and the base properties are skipped.
                userPlan.CallerIdPolicy = rsultCollection.ConvertToList<CallerIdPolicy>()
                    .FirstOrDefault();
                if (userPlan.CallerIdPolicy != null)
                {
                    // OriginName and UseDefault come from the resolved name, not from the user's
                    // property. For example, "Sales" gives OriginName "Sales" and UseDefault
                    // false, while an empty name resolves to BackupBillingScope and gives
                    // UseDefault true.
                    FillPolicyBaseProperties(originPolicyName!, userPlan.CallerIdPolicy);
                }
            }
        }

        if (user.TeamsCallingPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsCallingPolicy",
                user.TeamsCallingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.CallingPolicy = rsultCollection.ConvertToList<CallingPolicy>()
                    .FirstOrDefault();
                if (userPlan.CallingPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.CallingPolicy);
                }
            }
        }

        if (user.TeamsCallParkPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsCallParkPolicy",
                user.TeamsCallParkPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.CallParkPolicy = rsultCollection.ConvertToList<CallParkPolicy>()
                    .FirstOrDefault();
                if (userPlan.CallParkPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.CallParkPolicy);
                }
            }
        }

        if (user.TeamsChannelsPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsChannelsPolicy",
                user.TeamsChannelsPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.ChannelsPolicy = rsultCollection.ConvertToList<ChannelsPolicy>()
                    .FirstOrDefault();
                if (userPlan.ChannelsPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.ChannelsPolicy);
                }
            }
        }

        if (user.TeamsMeetingBroadcastPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsMeetingBroadcastPolicy",
                user.TeamsMeetingBroadcastPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.MeetingBroadcastPolicy = rsultCollection.ConvertToList<MeetingBroadcastPolicy>()
                    .FirstOrDefault();
                if (userPlan.MeetingBroadcastPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.MeetingBroadcastPolicy);
                }
            }
        }

        if (user.TeamsMeetingPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsMeetingPolicy",
                user.TeamsMeetingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.MeetingPolicy = rsultCollection.ConvertToList<MeetingPolicy>()
                    .FirstOrDefault();
                if (userPlan.MeetingPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.MeetingPolicy);
                }
            }
        }

        if (user.TeamsMessagingPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsMessagingPolicy",
                user.TeamsMessagingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.MessagingPolicy = rsultCollection.ConvertToList<MessagingPolicy>()
                    .FirstOrDefault();
                if (userPlan.MessagingPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.MessagingPolicy);
                }
            }
        }

        if (user.TeamsUpdateManagementPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsUpdateManagementPolicy",
                user.TeamsUpdateManagementPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.UpdateManagementPolicy = rsultCollection.ConvertToList<UpdateManagementPolicy>()
                    .FirstOrDefault();
                if (userPlan.UpdateManagementPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.UpdateManagementPolicy);
                }
            }
        }

        if (user.TeamsEmergencyCallingPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsEmergencyCallingPolicy",
                user.TeamsEmergencyCallingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.EmergencyCallingPolicy = rsultCollection.ConvertToList<EmergencyCallingPolicy>()
                    .FirstOrDefault();
                if (userPlan.EmergencyCallingPolicy != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.EmergencyCallingPolicy);
                }
            }
        }

        if (user.TenantDialPlan != null)
        {
            rsultCollection =
                GetPolicies(runspaceHelper, "Get-CsTenantDialPlan",
                    user.TenantDialPlan, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.DialPlan =
                    rsultCollection.ConvertToList<DialPlan>().FirstOrDefault();
                if (userPlan.DialPlan != null)
                {
                    FillPolicyBaseProperties(originPolicyName!, userPlan.DialPlan);
                    // The name goes through PowerShellQuote.Literal because here it is spliced
                    // into script text rather than bound as a Command parameter as in GetPolicies.
                    var normRulQuotedName = PowerShellQuote.Literal(originPolicyName!);
                    // This uses the resolved origin name, not the user's own property.
                    string commandEmergencyNumbers = $"(Get-CsTenantDialPlan {normRulQuotedName}).NormalizationRules";
                    // Wrapping the property access in parentheses makes PowerShell enumerate the
                    // collection, so each rule arrives as its own PSObject and is converted one by
                    // one into a NormalizationRule.
                    userPlan.DialPlan.NormalizationRules =
                        runspaceHelper.ExecuteScriptWithException(commandEmergencyNumbers).Select(o =>
                            o.ConvertTo<NormalizationRule>()).ToList();
                    FillPolicyBaseProperties(originPolicyName!, userPlan.DialPlan);
                }
            }
        }

        if (user.OnlineVoiceRoutingPolicy != null)
        {
            rsultCollection =
                GetPolicies(runspaceHelper, "Get-CsOnlineVoiceRoutingPolicy",
                    user.OnlineVoiceRoutingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.OnlineVoiceRoutingPolicy =
                    rsultCollection.ConvertToList<OnlineVoiceRoutingPolicy>().FirstOrDefault();
                if (userPlan.OnlineVoiceRoutingPolicy != null)
                {
                    // This uses the same quoting as the dial plan block, but the base properties
                    // are filled only after the usages load. A failing usages call therefore
                    // leaves OnlineVoiceRoutingPolicy assigned without OriginName or UseDefault.
                    var normRulQuotedName = PowerShellQuote.Literal(originPolicyName!);
                    string commandPstnUsages =
                        $"(Get-CsOnlineVoiceRoutingPolicy {normRulQuotedName}).OnlinePstnUsages";
                    // Each PSTN usage is wrapped in an OnlinePstnUsage whose only value is the
                    // ToString() text of the returned object, stored as Name.
                    userPlan.OnlineVoiceRoutingPolicy.OnlinePstnUsages =
                        runspaceHelper.ExecuteScriptWithException(commandPstnUsages)
                            .Select(o => new OnlinePstnUsage(){Name = o.ToString()}).ToList();
                    FillPolicyBaseProperties(originPolicyName!, userPlan.OnlineVoiceRoutingPolicy);
                }
            }
        }
        
        if (user.TeamsEmergencyCallRoutingPolicy != null)
        {
            rsultCollection = GetPolicies(runspaceHelper, "Get-CsTeamsEmergencyCallRoutingPolicy",
                user.TeamsEmergencyCallRoutingPolicy, out originPolicyName);
            if (rsultCollection != null && rsultCollection.Any())
            {
                userPlan.EmergencyCallRoutingPolicy = rsultCollection.ConvertToList<EmergencyCallRoutingPolicy>()
                    .FirstOrDefault();
                if (userPlan.EmergencyCallRoutingPolicy != null)
                {
                    var normRulQuotedName = PowerShellQuote.Literal(originPolicyName!);
                    string commandEmergencyNumbers =
                        $"(Get-CsTeamsEmergencyCallRoutingPolicy {normRulQuotedName}).EmergencyNumbers";
                    // Each item of the policy's EmergencyNumbers collection is converted to an
                    // EmergencyNumber; as with voice routing, OriginName and UseDefault are set
                    // only after this call succeeds.
                    userPlan.EmergencyCallRoutingPolicy.EmergencyNumbers =
                        runspaceHelper.ExecuteScriptWithException(commandEmergencyNumbers).Select(o =>
                            o.ConvertTo<EmergencyNumber>()).ToList();
                    FillPolicyBaseProperties(originPolicyName!, userPlan.EmergencyCallRoutingPolicy);
                }
            }
        }
    }

    /// <summary>
    /// Runs the given cmdlet for one policy identity and returns its raw output. outPolicyName
    /// reports the identity actually queried, so the caller can tag the converted policy with it.
    /// </summary>
    private static Collection<PSObject>? GetPolicies(TeamsRunspaceHelper runspaceHelper,
        string commandName, string policyName, out string outPolicyName)
    {
        // Null, empty or whitespace names fall back to BackupBillingScope; for example, "  "
        // becomes BackupBillingScope, while "Sales" passes through unchanged.
        outPolicyName = policyName;
        if (string.IsNullOrWhiteSpace(outPolicyName))
        {
            outPolicyName = BackupBillingScope;
        }

        // The identity is bound as a parameter value under IdentityControlCategory, so it is never
        // parsed as script, unlike the script calls in FillTeamsUserPlan.
        Command cmd = new Command(commandName);
        cmd.Parameters.Add(IdentityControlCategory, outPolicyName);
        var collection = runspaceHelper.ExecuteShellCommandWithException(cmd);
        return collection;
    }

    private static void FillPolicyBaseProperties(string originPolicyName, TeamsPolicyBase policy)
    {
        // UseDefault is true exactly when the resolved name equals BackupBillingScope, including
        // when the user's property was empty and GetPolicies substituted it; the string comparison
        // is ordinal and case-sensitive.
        policy.UseDefault = (originPolicyName == BackupBillingScope);
        policy.OriginName = originPolicyName;
    }

    /// <summary>
    /// Fills a plan for a freshly constructed TeamsUser, so that object's initial property values
    /// decide which policies are queried: null ones are skipped and empty ones resolve to
    /// BackupBillingScope. No exception is caught here; the runspace helper is disposed when the
    /// method returns or throws.
    /// </summary>
    public TeamsUserPlan GeTeamsUserPlanWithGlobalSettings(string tenantId)
    {
        using var runspaceHelper = GetTeamsRunspaceHelper(tenantId);
        TeamsUser user = new TeamsUser();
        TeamsUserPlan result = new TeamsUserPlan();
        FillTeamsUserPlan(runspaceHelper, user, result);
        return result;
    }

    public BoolResult SetTeamsUserPlan(string tenantId, string userPrincipalName,
        string azureObjectId, TeamsUserPlan plan)
    {
        // The result starts as success and is replaced by whatever SetTeamsUserPlanInternal
        // returns; the catch below adds errors to whichever object result holds when the exception
        // occurs.
        BoolResult result = new BoolResult(){IsSuccess = true};
        Log.WriteStart("SetTeamsUserPlan");
        try
        {
            using var runspaceHelper = GetTeamsRunspaceHelper(tenantId);
            var user = GetTeamsUserGeneralSettingsInternal(userPrincipalName, azureObjectId,
                runspaceHelper);
            // A missing user is raised as BasePanelException so it goes through the same catch as
            // runspace failures and ends up as an error on the result instead of leaving the
            // method.
            if (user == null)
            {
                throw new BasePanelException($"User not exists '{userPrincipalName}'");
            }
            // The current result is passed in, and the returned object replaces it.
            result = SetTeamsUserPlanInternal(runspaceHelper, plan, user, result, "");
        }
        catch (Exception ex)
        {
            // Every exception from opening the runspace, loading the user or applying the plan is
            // recorded on the result and logged, so callers must inspect the result rather than
            // expect a throw.
            result.AddError(ex.Message, ex);
            Log.WriteError("SetTeamsUserPlan", ex);
        }
        // WriteEnd runs on both the success and the failure path, because the catch does not
        // rethrow.
        Log.WriteEnd("SetTeamsUserPlan");
        return result;
    }
}
