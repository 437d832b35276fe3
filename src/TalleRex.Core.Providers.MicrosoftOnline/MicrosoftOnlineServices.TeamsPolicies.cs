/*
 * Applies a Teams user plan to one user through a Teams PowerShell runspace.
 * SetTeamsUserPlanInternal first has CreateOrUpdateTeamsPolicies bring each plan-prefixed tenant
 * policy in line with the plan. It then goes slot by slot and runs a Grant cmdlet only where the
 * user's current value differs from the wanted name. Each CreateOrUpdate method reads the policy
 * by name, compares it with the plan's copy, and sends a New or Set command only when the policy
 * is absent or different. One error list is threaded through the policy writes and the grants, and
 * AddErrors finally copies its entries into the caller's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Aspose.Email.Mime;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Graph.Models;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Core.Providers.MicrosoftOnline.SharePointOnline;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices :
    ExchangeOnlineService,
    IMicrosoftOnlineServices,
    ISharePointOnlineService,
    IExchangeOnlineServer,
    ITeamsService
{
    /// <summary>
    /// The -PolicyName argument of a grant: $null as is for a UseDefault slot, which resets the user to
    /// the global policy, and otherwise the policy name in double quotes, escaped for them.
    /// </summary>
    private static string PolicyNameArgument(bool useDefault, string policyName) =>
        useDefault ? policyName : $"\"{PowerShellQuote.InDoubleQuotes(policyName)}\"";

    /// <summary>
    /// Returns the same result object it receives, with the collected errors added; nothing else is
    /// set on it here. Each of the twelve slots is handled the same way. A null slot is skipped, a
    /// UseDefault slot targets $null, and any other slot targets PlanName followed by the slot's
    /// Name, so plan "Sales" with a meeting policy named "Std" gives "SalesStd". The grant runs
    /// only when the user's matching property, read as empty when null, differs from that target,
    /// ignoring case.
    /// </summary>
    private BoolResult SetTeamsUserPlanInternal(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan, TeamsUser user, BoolResult result, string whatIf, bool notChangeOrgWidePolicies = false)
    {
        // Policies are created or updated before any grant runs, because a grant names a policy by
        // its plan-prefixed name, and that policy must already exist on the service. Reordering
        // these steps would make first-time grants refer to policies that are not there yet.
        // With notChangeOrgWidePolicies the tenant's policies are left as they are and only the
        // grants run.
        var errorsList = notChangeOrgWidePolicies ? new List<object>() : CreateOrUpdateTeamsPolicies(runspaceHelper, plan);

        if (plan.CallerIdPolicy is not null)
        {
            // The plan-prefixed name built here must match the one CreateOrUpdateCallerIdPolicy
            // writes, or the grant would name a policy that was never created; the same pairing
            // holds for every slot below.
            string policyName = plan.CallerIdPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.CallerIdPolicy.Name}";
            // For this slot the user's CallingLineIdentity is the compared value; a match skips
            // the grant, so running the same plan again on a user who already matches issues no
            // Grant for this slot.
            if (!(user.CallingLineIdentity ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                // The user principal name sits in single quotes and is passed through the escaper
                // for them; PolicyNameArgument gives the policy name. whatIf is appended unescaped
                // as raw script text.
                var grantScript = $"Grant-CsCallingLineIdentity -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.CallerIdPolicy.UseDefault, policyName)} {whatIf}";
                // Grant errors go into the same list that already holds the policy-write errors,
                // so the caller sees both together.
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.CallingPolicy is not null)
        {
            string policyName = plan.CallingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.CallingPolicy.Name}";
            // The calling slot compares the user's TeamsCallingPolicy; the name, compare, grant
            // shape repeats in every block below, so a change to the naming rule has to be made in
            // each block and in the matching CreateOrUpdate method alike.
            if (!(user.TeamsCallingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsCallingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.CallingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.CallParkPolicy is not null)
        {
            string policyName = plan.CallParkPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.CallParkPolicy.Name}";
            // The user's TeamsCallParkPolicy is the compared value for the call park slot.
            if (!(user.TeamsCallParkPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsCallParkPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.CallParkPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.ChannelsPolicy is not null)
        {
            string policyName = plan.ChannelsPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.ChannelsPolicy.Name}";
            // The user's TeamsChannelsPolicy is the compared value for the channels slot.
            if (!(user.TeamsChannelsPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsChannelsPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.ChannelsPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.MeetingBroadcastPolicy is not null)
        {
            string policyName = plan.MeetingBroadcastPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.MeetingBroadcastPolicy.Name}";
            // The user's TeamsMeetingBroadcastPolicy is compared; the broadcast policy's settings
            // are written earlier by CreateOrUpdateMeetingBroadcastPolicy.
            if (!(user.TeamsMeetingBroadcastPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsMeetingBroadcastPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.MeetingBroadcastPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.MeetingPolicy is not null)
        {
            string policyName = plan.MeetingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.MeetingPolicy.Name}";
            // The user's TeamsMeetingPolicy is compared; with the "SalesStd" example, a user
            // already on "salesstd" needs no grant because case is ignored.
            if (!(user.TeamsMeetingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsMeetingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.MeetingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.MessagingPolicy is not null)
        {
            string policyName = plan.MessagingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.MessagingPolicy.Name}";
            // The messaging slot compares the user's TeamsMessagingPolicy, and its policy is
            // written by CreateOrUpdateMessagingPolicy before this grant.
            if (!(user.TeamsMessagingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsMessagingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.MessagingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.UpdateManagementPolicy is not null)
        {
            string policyName = plan.UpdateManagementPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.UpdateManagementPolicy.Name}";
            // The update management slot compares the user's TeamsUpdateManagementPolicy under the
            // same rule.
            if (!(user.TeamsUpdateManagementPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsUpdateManagementPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.UpdateManagementPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.EmergencyCallingPolicy is not null)
        {
            string policyName = plan.EmergencyCallingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.EmergencyCallingPolicy.Name}";
            // The emergency calling slot compares the user's TeamsEmergencyCallingPolicy under the
            // same rule.
            if (!(user.TeamsEmergencyCallingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsEmergencyCallingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.EmergencyCallingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.DialPlan is not null)
        {
            string policyName = plan.DialPlan.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.DialPlan.Name}";
            // Dial plans follow the same naming and comparison, using the user's TenantDialPlan
            // and Grant-CsTenantDialPlan, which is also given -PolicyName.
            if (!(user.TenantDialPlan ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTenantDialPlan -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.DialPlan.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.OnlineVoiceRoutingPolicy is not null)
        {
            string policyName = plan.OnlineVoiceRoutingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.OnlineVoiceRoutingPolicy.Name}";
            // The voice routing slot compares the user's OnlineVoiceRoutingPolicy; its policy is
            // written by CreateOrUpdateVoiceRoutingPolicy.
            if (!(user.OnlineVoiceRoutingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsOnlineVoiceRoutingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.OnlineVoiceRoutingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        if (plan.EmergencyCallRoutingPolicy is not null)
        {
            string policyName = plan.EmergencyCallRoutingPolicy.UseDefault
                ? "$null"
                : $"{plan.PlanName}{plan.EmergencyCallRoutingPolicy.Name}";
            // The last slot compares the user's TeamsEmergencyCallRoutingPolicy before granting.
            if (!(user.TeamsEmergencyCallRoutingPolicy ?? "").Equals(policyName, StringComparison.InvariantCultureIgnoreCase))
            {
                var grantScript = $"Grant-CsTeamsEmergencyCallRoutingPolicy -Identity '{PowerShellQuote.InSingleQuotes(user.UserPrincipalName)}' " +
                                  $"-PolicyName {PolicyNameArgument(plan.EmergencyCallRoutingPolicy.UseDefault, policyName)} {whatIf}";
                runspaceHelper.ExecuteScript(grantScript, errorsList);
            }
        }

        // Runs once, after every grant, so errors from all slots and from the policy writes reach
        // the result in the order they were added to the list.
        AddErrors(errorsList, result);

        return result;
    }

    /// <summary>
    /// Copies each collected entry into the result as an error message through its ToString, with
    /// null as the second argument. An empty list leaves the result unchanged. Any ResultObject is
    /// accepted, not only a BoolResult.
    /// </summary>
    private static void AddErrors(
        IEnumerable<object> errorsList,
        ResultObject boolResult)
    {
        foreach (var record in errorsList)
        {
            boolResult.AddError(record.ToString(), null);
        }
    }

    /// <summary>
    /// Builds a fresh error list and calls the matching CreateOrUpdate method for every slot that
    /// is present and not UseDefault, in the same slot order as the grants. UseDefault slots are
    /// skipped because their grant passes $null and names no plan-prefixed policy. The returned
    /// list becomes the list the grants add to.
    /// </summary>
    private static List<object> CreateOrUpdateTeamsPolicies(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan)
    {
        var errorsList = new List<object>();

        if (plan.CallerIdPolicy is not null && !plan.CallerIdPolicy.UseDefault)
        {
            CreateOrUpdateCallerIdPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.CallingPolicy is not null && !plan.CallingPolicy.UseDefault)
        {
            CreateOrUpdateCallingPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.CallParkPolicy is not null && !plan.CallParkPolicy.UseDefault)
        {
            CreateOrUpdateCallParkPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.ChannelsPolicy is not null && !plan.ChannelsPolicy.UseDefault)
        {
            CreateOrUpdateChannelsPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.MeetingBroadcastPolicy is not null && !plan.MeetingBroadcastPolicy.UseDefault)
        {
            CreateOrUpdateMeetingBroadcastPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.MeetingPolicy is not null && !plan.MeetingPolicy.UseDefault)
        {
            CreateOrUpdateMeetingPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.MessagingPolicy is not null && !plan.MessagingPolicy.UseDefault)
        {
            CreateOrUpdateMessagingPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.UpdateManagementPolicy is not null && !plan.UpdateManagementPolicy.UseDefault)
        {
            CreateOrUpdateUpdateManagementPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.EmergencyCallingPolicy is not null && !plan.EmergencyCallingPolicy.UseDefault)
        {
            CreateOrUpdateEmergencyCallingPolicy(runspaceHelper, plan, errorsList);
        }

        // Dial plans go through CreateOrUpdateDialPlan under the same present-and-not-default rule
        // as the policies.
        if (plan.DialPlan is not null && !plan.DialPlan.UseDefault)
        {
            CreateOrUpdateDialPlan(runspaceHelper, plan, errorsList);
        }

        if (plan.OnlineVoiceRoutingPolicy is not null && !plan.OnlineVoiceRoutingPolicy.UseDefault)
        {
            CreateOrUpdateVoiceRoutingPolicy(runspaceHelper, plan, errorsList);
        }

        if (plan.EmergencyCallRoutingPolicy is not null && !plan.EmergencyCallRoutingPolicy.UseDefault)
        {
            CreateOrUpdateEmergencyCallRoutingPolicy(runspaceHelper, plan, errorsList);
        }

        return errorsList;
    }

    /// <summary>
    /// Creates or updates the plan's caller ID policy under the name PlanName plus the slot's Name.
    /// GetPolicy reads it with Get-CsCallingLineIdentity. A null result is treated as absent and
    /// leads to New-CsCallingLineIdentity. A result that the policy type's Equals finds different
    /// leads to Set-CsCallingLineIdentity, and an equal one sends no command.
    /// </summary>
    private static void CreateOrUpdateCallerIdPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.CallerIdPolicy.Name}";

        var existsPolicy = GetPolicy<CallerIdPolicy>(runspaceHelper, "Get-CsCallingLineIdentity", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.CallerIdPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsCallingLineIdentity")
                : new Command("Set-CsCallingLineIdentity");

            // The identity is passed under the parameter name held in IdentityControlCategory,
            // which every writer here uses; it is added to both the New and the Set command, so
            // one command shape serves both cases.
            command.Parameters.Add(IdentityControlCategory, name);

            command.Parameters.Add("EnableUserOverride", plan.CallerIdPolicy.EnableUserOverride);
            command.Parameters.Add("BlockIncomingPstnCallerID", plan.CallerIdPolicy.BlockIncomingPstnCallerID);
            // A null or empty service number skips the lookup and writes Anonymous as the
            // substitute.
            if (string.IsNullOrEmpty(plan.CallerIdPolicy.ServiceNumber))
            {
                command.Parameters.Add("CallingIDSubstitute", "Anonymous");
            }
            else
            {
                // The lookup lists application instances and filters them by PhoneNumber inside
                // the script; the number sits in single quotes and goes through the escaper for
                // them.
                var serviceNumberCommand = "Get-CsOnlineApplicationInstance | Where-Object {$_.PhoneNumber -eq '" +
                                           PowerShellQuote.InSingleQuotes(plan.CallerIdPolicy.ServiceNumber) + "'}";
                // The lookup gets its own new list, so any error it reports is dropped and never
                // reaches errorsList or the caller's result.
                var serviceNumberResult = runspaceHelper.ExecuteScript(serviceNumberCommand, new List<object>());
                // Any matching application instance counts as proof that the number belongs to a
                // resource account, and that account's object id is the one the policy names. If
                // none match, the policy is written as Anonymous rather than failing.
                if (serviceNumberResult.Any())
                {
                    command.Parameters.Add("CallingIDSubstitute", "Resource");
                    // Only the first match is used when several instances share the number. If
                    // that instance has no ObjectId property, the indexer yields null and the
                    // parameter is given null.
                    command.Parameters.Add("ResourceAccount", serviceNumberResult.First().Properties["ObjectId"]?.Value);
                }
                else
                {
                    command.Parameters.Add("CallingIDSubstitute", "Anonymous");
                }
            }

            // Errors from the write join the shared list; whether a New or a Set ran, the later
            // grant names the same policy.
            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }

    /// <summary>
    /// Uses the same read, compare and New-or-Set pattern for the Teams calling policy. All nine
    /// settings are sent on every write, so a Set rewrites each of them, not only the ones that
    /// differ.
    /// </summary>
    private static void CreateOrUpdateCallingPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.CallingPolicy.Name}";

        var existsPolicy = GetPolicy<CallingPolicy>(runspaceHelper, "Get-CsTeamsCallingPolicy", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.CallingPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsTeamsCallingPolicy")
                : new Command("Set-CsTeamsCallingPolicy");

            command.Parameters.Add(IdentityControlCategory, name);

            // BusyOnBusyEnabledType is passed as the plan holds it, with no conversion here; the
            // switches after it are passed the same way.
            command.Parameters.Add("BusyOnBusyEnabledType", plan.CallingPolicy.BusyOnBusyEnabledType);
            command.Parameters.Add("AllowDelegation", plan.CallingPolicy.AllowDelegation);
            command.Parameters.Add("AllowVoicemail", plan.CallingPolicy.AllowVoicemail);
            command.Parameters.Add("AllowCallGroups", plan.CallingPolicy.AllowCallGroups);
            command.Parameters.Add("AllowPrivateCalling", plan.CallingPolicy.AllowPrivateCalling);
            command.Parameters.Add("PreventTollBypass", plan.CallingPolicy.PreventTollBypass);
            command.Parameters.Add("AllowCallForwardingToPhone", plan.CallingPolicy.AllowCallForwardingToPhone);
            command.Parameters.Add("AllowCallForwardingToUser", plan.CallingPolicy.AllowCallForwardingToUser);
            command.Parameters.Add("AllowWebPSTNCalling", plan.CallingPolicy.AllowWebPSTNCalling);

            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }

    /// <summary>
    /// Uses the same pattern for the call park policy, whose only setting written is AllowCallPark.
    /// </summary>
    private static void CreateOrUpdateCallParkPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.CallParkPolicy.Name}";

        var existsPolicy = GetPolicy<CallParkPolicy>(runspaceHelper, "Get-CsTeamsCallParkPolicy", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.CallParkPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsTeamsCallParkPolicy")
                : new Command("Set-CsTeamsCallParkPolicy");

            command.Parameters.Add(IdentityControlCategory, name);

            command.Parameters.Add("AllowCallPark", plan.CallParkPolicy.AllowCallPark);

            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }

    /// <summary>
    /// Uses the same pattern for the channels policy, whose only setting written is
    /// AllowPrivateChannelCreation.
    /// </summary>
    private static void CreateOrUpdateChannelsPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.ChannelsPolicy.Name}";

        var existsPolicy = GetPolicy<ChannelsPolicy>(runspaceHelper, "Get-CsTeamsChannelsPolicy", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.ChannelsPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsTeamsChannelsPolicy")
                : new Command("Set-CsTeamsChannelsPolicy");

            command.Parameters.Add(IdentityControlCategory, name);

            command.Parameters.Add("AllowPrivateChannelCreation", plan.ChannelsPolicy.AllowPrivateChannelCreation);

            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }

    /// <summary>
    /// Uses the same pattern for the meeting broadcast policy and writes four settings on each New
    /// or Set.
    /// </summary>
    private static void CreateOrUpdateMeetingBroadcastPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.MeetingBroadcastPolicy.Name}";

        var existsPolicy = GetPolicy<MeetingBroadcastPolicy>(runspaceHelper, "Get-CsTeamsMeetingBroadcastPolicy", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.MeetingBroadcastPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsTeamsMeetingBroadcastPolicy")
                : new Command("Set-CsTeamsMeetingBroadcastPolicy");

            command.Parameters.Add(IdentityControlCategory, name);

            command.Parameters.Add("AllowBroadcastScheduling", plan.MeetingBroadcastPolicy.AllowBroadcastScheduling);
            command.Parameters.Add("AllowBroadcastTranscription", plan.MeetingBroadcastPolicy.AllowBroadcastTranscription);
            // BroadcastRecordingMode and BroadcastAttendeeVisibilityMode are passed as stored in
            // the plan; no check of their values is made here before the command runs.
            command.Parameters.Add("BroadcastRecordingMode", plan.MeetingBroadcastPolicy.BroadcastRecordingMode);

            command.Parameters.Add("BroadcastAttendeeVisibilityMode", plan.MeetingBroadcastPolicy.BroadcastAttendeeVisibilityMode);

            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }

    /// <summary>
    /// This is the largest writer. It sends 24 settings, all taken from plan.MeetingPolicy, on
    /// every New or Set, so a Set replaces each of those fields with the plan's values.
    /// </summary>
    private static void CreateOrUpdateMeetingPolicy(
        TeamsRunspaceHelper runspaceHelper,
        TeamsUserPlan plan,
        List<object> errorsList)
    {
        var name = $"{plan.PlanName}{plan.MeetingPolicy.Name}";

        var existsPolicy = GetPolicy<MeetingPolicy>(runspaceHelper, "Get-CsTeamsMeetingPolicy", name);

        if (existsPolicy is null || !existsPolicy.Equals(plan.MeetingPolicy))
        {
            var command = existsPolicy is null
                ? new Command("New-CsTeamsMeetingPolicy")
                : new Command("Set-CsTeamsMeetingPolicy");

            command.Parameters.Add(IdentityControlCategory, name);

            command.Parameters.Add("AllowTranscription", plan.MeetingPolicy.AllowTranscription);
            command.Parameters.Add("AllowWhiteboard", plan.MeetingPolicy.AllowWhiteboard);
            command.Parameters.Add("AllowMeetNow", plan.MeetingPolicy.AllowMeetNow);
            command.Parameters.Add("AllowCloudRecording", plan.MeetingPolicy.AllowCloudRecording);
            command.Parameters.Add("AllowSharedNotes", plan.MeetingPolicy.AllowSharedNotes);
            command.Parameters.Add("AllowChannelMeetingScheduling", plan.MeetingPolicy.AllowChannelMeetingScheduling);
            command.Parameters.Add("AllowIPVideo", plan.MeetingPolicy.AllowIPVideo);
            command.Parameters.Add("AllowOutlookAddIn", plan.MeetingPolicy.AllowOutlookAddIn);
            command.Parameters.Add("AllowPowerPointSharing", plan.MeetingPolicy.AllowPowerPointSharing);
            command.Parameters.Add("AllowPrivateMeetingScheduling", plan.MeetingPolicy.AllowPrivateMeetingScheduling);
            command.Parameters.Add("AllowPrivateMeetNow", plan.MeetingPolicy.AllowPrivateMeetNow);
            command.Parameters.Add("AllowNDIStreaming", plan.MeetingPolicy.AllowNDIStreaming);
            command.Parameters.Add("AllowParticipantGiveRequestControl", plan.MeetingPolicy.AllowParticipantGiveRequestControl);
            command.Parameters.Add("AllowAnonymousUsersToStartMeeting", plan.MeetingPolicy.AllowAnonymousUsersToStartMeeting);
            command.Parameters.Add("AllowExternalParticipantGiveRequestControl", plan.MeetingPolicy.AllowExternalParticipantGiveRequestControl);
            command.Parameters.Add("AllowPSTNUsersToBypassLobby", plan.MeetingPolicy.AllowPSTNUsersToBypassLobby);
            // AutoAdmittedUsers and the mode settings after it are passed unchanged, like the
            // switches above.
            command.Parameters.Add("AutoAdmittedUsers", plan.MeetingPolicy.AutoAdmittedUsers);
            command.Parameters.Add("ScreenSharingMode", plan.MeetingPolicy.ScreenSharingMode);
            command.Parameters.Add("DesignatedPresenterRoleMode", plan.MeetingPolicy.DesignatedPresenterRoleMode);
            command.Parameters.Add("IPAudioMode", plan.MeetingPolicy.IPAudioMode);
            command.Parameters.Add("IPVideoMode", plan.MeetingPolicy.IPVideoMode);
            // MediaBitRateKb is passed without a range check here.
            command.Parameters.Add("MediaBitRateKb", plan.MeetingPolicy.MediaBitRateKb);
            command.Parameters.Add("MeetingChatEnabledType", plan.MeetingPolicy.MeetingChatEnabledType);
            command.Parameters.Add("LiveCaptionsEnabledType", plan.MeetingPolicy.LiveCaptionsEnabledType);

            // Errors from this write join the shared list; this is the meeting slot's last step
            // before the grants in SetTeamsUserPlanInternal.
            runspaceHelper.ExecuteShellCommand(command, errorsList);
        }
    }
}
