/*
 * Reconciles per-plan Microsoft Teams policies in a tenant and reads tenant voice settings, mostly
 * by running Teams PowerShell cmdlets through a TeamsRunspaceHelper, with a few Teams app calls
 * made through Graph clients. Each CreateOrUpdate helper follows the same path: it builds the
 * policy identity from the plan name, reads the current policy with GetPolicy, and issues a New-
 * or Set- cmdlet only when the policy is missing or differs from the plan. Policies with child
 * collections (dial plan rules, PSTN usages, emergency numbers) are read through separate scripts,
 * cleared one by one and then rebuilt from the plan. Errors from the cmdlets are collected in a
 * shared errors list rather than thrown. SetTeamsUserPlanForUsers applies a plan to each user in
 * two passes, a dry run first and then the real change.
 */
using Microsoft.Extensions.Http;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {

        private static void CreateOrUpdateMessagingPolicy(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            // The identity is the plan name with the policy's own name appended, so plan "Sales"
            // with policy name "Msg" gives "SalesMsg". The sibling helpers build their identities
            // the same way, which keeps each plan's policies apart.
            var inputPolicyName = plan.PlanName + plan.MessagingPolicy.Name;
            // A null result means no policy with this identity exists yet. That decides between
            // New- and Set- below.
            var policy = GetPolicy<MessagingPolicy>(runspaceHelper, "Get-CsTeamsMessagingPolicy", inputPolicyName);
            // The equality check between the fetched policy and the plan's policy lets repeated
            // runs skip the cmdlet when nothing changed. Every flag is then sent, not only the
            // ones that differ.
            if (policy == null || !policy.Equals(plan.MessagingPolicy))
            {
                var command = policy == null ? new Command("New-CsTeamsMessagingPolicy") : new Command("Set-CsTeamsMessagingPolicy");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                command.Parameters.Add("AllowGiphy", plan.MessagingPolicy.AllowGiphy);
                command.Parameters.Add("AllowMemes", plan.MessagingPolicy.AllowMemes);
                command.Parameters.Add("AllowStickers", plan.MessagingPolicy.AllowStickers);
                command.Parameters.Add("AllowImmersiveReader", plan.MessagingPolicy.AllowImmersiveReader);
                command.Parameters.Add("AllowPriorityMessages", plan.MessagingPolicy.AllowPriorityMessages);
                command.Parameters.Add("AllowRemoveUser", plan.MessagingPolicy.AllowRemoveUser);
                command.Parameters.Add("AllowSmartReply", plan.MessagingPolicy.AllowSmartReply);
                command.Parameters.Add("AllowUrlPreviews", plan.MessagingPolicy.AllowUrlPreviews);
                command.Parameters.Add("AllowUserChat", plan.MessagingPolicy.AllowUserChat);
                command.Parameters.Add("AllowUserTranslation", plan.MessagingPolicy.AllowUserTranslation);
                command.Parameters.Add("AllowOwnerDeleteMessage", plan.MessagingPolicy.AllowOwnerDeleteMessage);
                command.Parameters.Add("AllowUserDeleteMessage", plan.MessagingPolicy.AllowUserDeleteMessage);
                command.Parameters.Add("AllowUserEditMessage", plan.MessagingPolicy.AllowUserEditMessage);
                command.Parameters.Add("GiphyRatingType", plan.MessagingPolicy.GiphyRatingType);
                command.Parameters.Add("ReadReceiptsEnabledType", plan.MessagingPolicy.ReadReceiptsEnabledType);
                command.Parameters.Add("AudioMessageEnabledType", plan.MessagingPolicy.AudioMessageEnabledType);
                command.Parameters.Add("ChannelsInChatListEnabledType", plan.MessagingPolicy.ChannelsInChatListEnabledType);
                runspaceHelper.ExecuteShellCommand(command, errorsList);
            }
        }

        private static void CreateOrUpdateUpdateManagementPolicy(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            // The identity is built the same way as for the messaging policy. Only AllowPreview is
            // compared and sent.
            var inputPolicyName = plan.PlanName + plan.UpdateManagementPolicy.Name;
            var policy = GetPolicy<UpdateManagementPolicy>(runspaceHelper, "Get-CsTeamsUpdateManagementPolicy", inputPolicyName);
            if (policy == null || !policy.Equals(plan.UpdateManagementPolicy))
            {
                var command = policy == null ? new Command("New-CsTeamsUpdateManagementPolicy") : new Command("Set-CsTeamsUpdateManagementPolicy");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                command.Parameters.Add("AllowPreview", plan.UpdateManagementPolicy.AllowPreview);
                runspaceHelper.ExecuteShellCommand(command, errorsList);
            }
        }

        private static void CreateOrUpdateEmergencyCallingPolicy(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            var inputPolicyName = plan.PlanName + plan.EmergencyCallingPolicy.Name;
            var policy = GetPolicy<EmergencyCallingPolicy>(runspaceHelper, "Get-CsTeamsEmergencyCallingPolicy", inputPolicyName);
            // The plan is validated after the lookup, so an invalid plan still costs one Get-
            // call. Its only effect is a text error in the list; no cmdlet runs and the existing
            // policy is left unchanged.
            if (!plan.EmergencyCallingPolicy.IsValid())
            {
                errorsList.Add("Notification group or dial-out number are required.");
                return;
            }
            // This step is reached only for a valid plan. It then creates or overwrites the
            // notification group, the dial-out number and the mode together.
            if (policy == null || !policy.Equals(plan.EmergencyCallingPolicy))
            {
                var command = policy == null ? new Command("New-CsTeamsEmergencyCallingPolicy") : new Command("Set-CsTeamsEmergencyCallingPolicy");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                command.Parameters.Add("NotificationGroup", plan.EmergencyCallingPolicy.NotificationGroup);
                command.Parameters.Add("NotificationDialOutNumber", plan.EmergencyCallingPolicy.NotificationDialOutNumber);
                command.Parameters.Add("NotificationMode", plan.EmergencyCallingPolicy.NotificationMode);
                runspaceHelper.ExecuteShellCommand(command, errorsList);
            }
        }

        private static void CreateOrUpdateDialPlan(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            // The dial plan identity follows the same rule: the plan name followed by the dial
            // plan's name.
            var inputPolicyName = plan.PlanName + plan.DialPlan.Name;
            var policy = GetPolicy<DialPlan>(runspaceHelper, "Get-CsTenantDialPlan", inputPolicyName);
            // The rules are read in a separate script that selects the NormalizationRules property
            // of the Get- result. This runs before the equality check, so the comparison sees the
            // tenant's current rules. The identity is escaped for use inside the double-quoted
            // literal.
            var policyRulesHack = @"(Get-CsTenantDialPlan """ + PowerShellQuote.InDoubleQuotes(inputPolicyName) + @""").NormalizationRules";
            if (policy != null)
            {
                // Each returned rule object is converted to a NormalizationRule and replaces
                // whatever GetPolicy filled in for that property.
                policy.NormalizationRules = runspaceHelper.ExecuteScript(policyRulesHack, errorsList).Select(o => o.ConvertTo<NormalizationRule>()).ToList();
            }

            if (policy == null || !policy.Equals(plan.DialPlan))
            {
                // Only the identity is passed, so for an existing plan this Set- call changes
                // nothing by itself. The rules are replaced in the steps that follow.
                var command = policy == null ? new Command("New-CsTenantDialPlan") : new Command("Set-CsTenantDialPlan");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                runspaceHelper.ExecuteShellCommand(command, errorsList);

                if (policy != null)
                {
                    // The loop removes index [0] once for each rule read earlier, instead of index
                    // i. Each removal shifts the remaining rules down, so indexing by i would skip
                    // rules. With three rules, three removals of [0] empty the list.
                    for (var i = 0; i < policy.NormalizationRules.Count; i++)
                    {
                        // The Get- and the Set- run in one script so that $nr still holds the rule
                        // object when the remove hashtable refers to it.
                        policyRulesHack = $@"$nr=(Get-CsTenantDialPlan ""{PowerShellQuote.InDoubleQuotes(inputPolicyName)}"").NormalizationRules[0]";
                        policyRulesHack +=
                            "\nSet-CsTenantDialPlan -Identity \"" + PowerShellQuote.InDoubleQuotes(inputPolicyName) + "\" -NormalizationRules @{remove=$nr}";
                        runspaceHelper.ExecuteScript(policyRulesHack, errorsList);
                    }
                }

                // The counter gives the new rules the names nr1, nr2, and so on, in plan order.
                // The prefix increment means the first rule is nr1, not nr0.
                var num = 0;
                foreach (var rule in plan.DialPlan.NormalizationRules)
                {
                    // The rule is built with -InMemory, so it exists only as an object in the
                    // session. It is then attached to the dial plan by the add hashtable on the
                    // next script line. Description, pattern and translation are escaped for the
                    // single-quoted literals.
                    policyRulesHack = "$nr=New-CsVoiceNormalizationRule -Parent Global -Description '" +
                                      PowerShellQuote.InSingleQuotes(rule.Description) +
                                      "' -Pattern '" + PowerShellQuote.InSingleQuotes(rule.Pattern) + "' -Translation '" +
                                      PowerShellQuote.InSingleQuotes(rule.Translation) +
                                      "' " + $"-Name nr{++num} -IsInternalExtension $false -InMemory";
                    policyRulesHack +="\nSet-CsTenantDialPlan -Identity \"" + PowerShellQuote.InDoubleQuotes(inputPolicyName) + "\" -NormalizationRules @{add=$nr}";
                    runspaceHelper.ExecuteScript(policyRulesHack, errorsList);
                }
            }
        }
        
        private static void CreateOrUpdateVoiceRoutingPolicy(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            // The identity is built from the plan name and the routing policy's name.
            var inputPolicyName = plan.PlanName + plan.OnlineVoiceRoutingPolicy.Name;
            var policy = GetPolicy<OnlineVoiceRoutingPolicy>(runspaceHelper, "Get-CsOnlineVoiceRoutingPolicy", inputPolicyName);
            // The PSTN usages are read separately as plain values, and each is wrapped by name
            // into an OnlinePstnUsage before the comparison.
            var policyUsagesHack = @"(Get-CsOnlineVoiceRoutingPolicy """ + PowerShellQuote.InDoubleQuotes(inputPolicyName) + @""").OnlinePstnUsages";
            if (policy != null)
            {
                policy.OnlinePstnUsages = runspaceHelper.ExecuteScript(policyUsagesHack, errorsList).Select(o => new OnlinePstnUsage() { Name = o.ToString() }).ToList();
            }

            if (policy == null || !policy.Equals(plan.OnlineVoiceRoutingPolicy))
            {
                // Only the identity and the description are passed. The usage list is reconciled
                // afterwards through the add and remove hashtables.
                var command = policy == null ? new Command("New-CsOnlineVoiceRoutingPolicy") : new Command("Set-CsOnlineVoiceRoutingPolicy");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                command.Parameters.Add("Description", plan.OnlineVoiceRoutingPolicy.Description);
                runspaceHelper.ExecuteShellCommand(command, errorsList);

                if (policy != null)
                {
                    // localUsages holds the usages the policy has now that appear nowhere in the
                    // plan, matched by name. For example, with current usages A, B and plan usages
                    // B, C, the result is just A. They are collected before the policy is changed.
                    var localUsages = policy.OnlinePstnUsages
                        .Where(
                            localUsage =>
                                plan.OnlineVoiceRoutingPolicy.OnlinePstnUsages.All(
                                                                                   remoteUsage => remoteUsage.Name != localUsage.Name)).ToList();
                    // Every current usage is removed from the policy, including ones the plan also
                    // lists. The plan's usages are all added back in the loop below.
                    foreach (var localUsage in policy.OnlinePstnUsages)
                    {
                        policyUsagesHack = $@"Set-CsOnlineVoiceRoutingPolicy -Identity ""{PowerShellQuote.InDoubleQuotes(inputPolicyName)}"" -OnlinePstnUsages @{{remove='{PowerShellQuote.InSingleQuotes(localUsage.Name)}'}}";
                        runspaceHelper.ExecuteScript(policyUsagesHack, errorsList);
                    }

                    // Only the stale usages from localUsages are removed from the tenant-wide PSTN
                    // usage list. The errors go to a throwaway list, so a failed removal never
                    // reaches the caller.
                    foreach (var localUsage in localUsages)
                    {
                        policyUsagesHack = "Set-CsOnlinePstnUsage -Usage @{remove='" +
                                           PowerShellQuote.InSingleQuotes(localUsage.Name) + "'}";
                        runspaceHelper.ExecuteScript(policyUsagesHack, new List<object>());
                    }
                }

                // For each plan usage, the name is first added to the tenant-wide usage list, with
                // errors discarded, and then added to the policy, with errors reported. The global
                // add always comes before the policy refers to the name.
                foreach (var remoteUsage in plan.OnlineVoiceRoutingPolicy.OnlinePstnUsages)
                {
                    policyUsagesHack = "Set-CsOnlinePstnUsage -Usage @{add='" + PowerShellQuote.InSingleQuotes(remoteUsage.Name) + "'}";
                    runspaceHelper.ExecuteScript(policyUsagesHack, new List<object>());

                    policyUsagesHack = $@"Set-CsOnlineVoiceRoutingPolicy -Identity ""{PowerShellQuote.InDoubleQuotes(inputPolicyName)}"" -OnlinePstnUsages @{{add='{PowerShellQuote.InSingleQuotes(remoteUsage.Name)}'}}";
                    runspaceHelper.ExecuteScript(policyUsagesHack, errorsList);
                }
            }
        }
        
        private static void CreateOrUpdateEmergencyCallRoutingPolicy(TeamsRunspaceHelper runspaceHelper, TeamsUserPlan plan, List<object> errorsList)
        {
            // The identity is the plan name plus the emergency call routing policy's name.
            var inputPolicyName = plan.PlanName + plan.EmergencyCallRoutingPolicy.Name;
            var policy = GetPolicy<EmergencyCallRoutingPolicy>(runspaceHelper, "Get-CsTeamsEmergencyCallRoutingPolicy", inputPolicyName);
            // The emergency numbers are read with a separate script and converted to
            // EmergencyNumber objects before the comparison. This way the equality check covers
            // the tenant's current numbers.
            var emergencyNumbersHack = @"(Get-CsTeamsEmergencyCallRoutingPolicy """ + PowerShellQuote.InDoubleQuotes(inputPolicyName) + @""").EmergencyNumbers";
            if (policy != null)
            {
                policy.EmergencyNumbers = runspaceHelper.ExecuteScript(emergencyNumbersHack, errorsList).Select(o => o.ConvertTo<EmergencyNumber>()).ToList();
            }

            if (policy == null || !policy.Equals(plan.EmergencyCallRoutingPolicy))
            {
                // Only the description and the enhanced-services flag are passed here. The
                // emergency numbers are rebuilt afterwards.
                var command = policy == null ? new Command("New-CsTeamsEmergencyCallRoutingPolicy") : new Command("Set-CsTeamsEmergencyCallRoutingPolicy");
                command.Parameters.Add(IdentityControlCategory, inputPolicyName);
                command.Parameters.Add("Description", plan.EmergencyCallRoutingPolicy.Description);
                command.Parameters.Add("AllowEnhancedEmergencyServices", plan.EmergencyCallRoutingPolicy.AllowEnhancedEmergencyServices);
                runspaceHelper.ExecuteShellCommand(command, errorsList);

                if (policy != null)
                {
                    // The variable holds current numbers whose EmergencyDialString is not in the
                    // plan, compared only by dial string. It is computed before anything is
                    // removed and later supplies the PSTN usages to delete globally.
                    var localOnlinePstnUsages = policy.EmergencyNumbers.Where(
                                                                              localNumber =>
                                                                                  plan.EmergencyCallRoutingPolicy.EmergencyNumbers
                                                                                      .All(
                                                                                           remoteNumber =>
                                                                                               remoteNumber.EmergencyDialString !=
                                                                                               localNumber.EmergencyDialString))
                        .ToList();

                    // As with the dial plan rules, index [0] is removed once for each current
                    // number, because every removal shifts the rest down.
                    for (var i=0; i< policy.EmergencyNumbers.Count; i++)
                    {
                        emergencyNumbersHack = $@"$en=(Get-CsTeamsEmergencyCallRoutingPolicy ""{PowerShellQuote.InDoubleQuotes(inputPolicyName)}"").EmergencyNumbers[0]";
                        emergencyNumbersHack +=
                            "\nSet-CsTeamsEmergencyCallRoutingPolicy -Identity \"" + PowerShellQuote.InDoubleQuotes(inputPolicyName) + "\" -EmergencyNumbers @{remove=$en}";
                        runspaceHelper.ExecuteScript(emergencyNumbersHack, errorsList);
                    }

                    // The emergency call routing rules are deleted earlier. The simple rules are deleted here
                    foreach (var localOnlinePstnUsage in localOnlinePstnUsages)
                    {
                        // The removal uses each stale number's OnlinePstnUsage, not its dial
                        // string. Errors go to a discarded list.
                        emergencyNumbersHack =
                            "Set-CsOnlinePstnUsage -Usage @{remove='" +
                            PowerShellQuote.InSingleQuotes(localOnlinePstnUsage.OnlinePstnUsage) + "'}";
                        runspaceHelper.ExecuteScript(emergencyNumbersHack, new List<object>());
                    }
                }

                // For each plan number, its PSTN usage is added tenant-wide first, with errors
                // discarded. Then a number object is created with its dial string, mask and usage,
                // and added to the policy in the same script so $en is still in scope.
                foreach (var remoteNumber in plan.EmergencyCallRoutingPolicy.EmergencyNumbers)
                {
                    emergencyNumbersHack =
                        "Set-CsOnlinePstnUsage -Usage @{add='" +
                        PowerShellQuote.InSingleQuotes(remoteNumber.OnlinePstnUsage) + "'}";
                    runspaceHelper.ExecuteScript(emergencyNumbersHack, new List<object>());

                    emergencyNumbersHack =
                        "$en=New-CsTeamsEmergencyNumber -EmergencyDialString '" +
                        PowerShellQuote.InSingleQuotes(remoteNumber.EmergencyDialString) +
                        "' -EmergencyDialMask '" +
                        PowerShellQuote.InSingleQuotes(remoteNumber.EmergencyDialMask) +
                        "' -OnlinePSTNUsage '" +
                        PowerShellQuote.InSingleQuotes(remoteNumber.OnlinePstnUsage) +
                        "' ";
                    emergencyNumbersHack +=
                        "\nSet-CsTeamsEmergencyCallRoutingPolicy -Identity \"" + PowerShellQuote.InDoubleQuotes(inputPolicyName) + "\" -EmergencyNumbers @{add=$en}";
                    runspaceHelper.ExecuteScript(emergencyNumbersHack, errorsList);
                }
            }
        }


        /// <summary>
        /// The named Get- cmdlet runs with the given identity, and only the first returned object
        /// is converted to TPolicy. When nothing is returned, FirstOrDefault yields
        /// default(TPolicy), which is null for reference types; callers read null as "the policy
        /// doesn't exist". No errors list is passed here, unlike the other cmdlet calls in this
        /// file.
        /// </summary>
        private static TPolicy GetPolicy<TPolicy>(TeamsRunspaceHelper runspaceHelper, string commandName, string policyName) where TPolicy : new()
        {
            var command = new Command(commandName);
            command.Parameters.Add(IdentityControlCategory, policyName);

            return runspaceHelper.ExecuteShellCommand(command).Select(p => p.ConvertTo<TPolicy>()).FirstOrDefault();
        }

        /// <summary>
        /// Sets the teams user plan for users.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="userPrincipalNames">The user principal names.</param>
        /// <param name="plan">The plan.</param>
        /// <param name="notChangeOrgWidePolicies">if set to <c>true</c> [not change organization wide policies].</param>
        /// <returns></returns>
        public BoolResult SetTeamsUserPlanForUsers(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan, bool notChangeOrgWidePolicies)
        {
            // The result starts as a success, and errors are added to it as they occur. The same
            // object is carried across all users.
            var toReturn = new BoolResult { IsSuccess = true };
            Log.WriteStart("SetTeamsUserPlanForUsers");
            try
            {
                // One runspace is opened for the tenant and shared by every user. The using block
                // disposes it even when an exception is thrown.
                using (var teamsRunspaceHelper = GetTeamsRunspaceHelper(tenantId))
                {
                    foreach (var userPrincipalName in userPrincipalNames)
                    {
                        // A null user means the principal name wasn't found. That user gets an
                        // error and is skipped, and the loop goes on.
                        var user = GetTeamsUserGeneralSettingsInternal(userPrincipalName, null, teamsRunspaceHelper);
                        if (user == null)
                        {
                            toReturn.AddError($"User not exists '{userPrincipalName}'", null);
                            continue;
                        }
                        // The first pass runs with "-WhatIf" as a dry run. Its result replaces
                        // toReturn, and the real pass with an empty switch runs only if the
                        // accumulated result still reports success. Because the result carries
                        // over between users, a failure recorded earlier in the batch also stops
                        // the real pass for later users.
                        toReturn = SetTeamsUserPlanInternal(teamsRunspaceHelper, plan, user, toReturn, "-WhatIf", notChangeOrgWidePolicies);
                        if (toReturn.IsSuccess)
                        {
                            toReturn = SetTeamsUserPlanInternal(teamsRunspaceHelper, plan, user, toReturn, "", notChangeOrgWidePolicies);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole batch. Users not reached yet are not processed, and
                // the message is added to the result instead of being rethrown, so the logging
                // below still runs.
                toReturn.AddError(ex.Message, ex);
                Log.WriteInfo("SetTeamsUserPlanForUsers", ex);
            }
            Log.WriteEnd("SetTeamsUserPlanForUsers");
            return toReturn;
        }

        /// <summary>
        /// Gets the teams application installation status.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="teamsAppManifestExternalId">The teams application manifest external identifier.</param>
        /// <returns></returns>
        public TeamsAppInstallationStatus GetTeamsAppInstallationStatus(string tenantId,
            string teamsAppManifestExternalId)
        {
            // A Teams Graph client is created for the tenant, and its version check result is
            // returned directly.
            var teamsClient = GetGraphClientTeams(tenantId);
            return teamsClient.CheckTeamsAppVersionAsync(teamsAppManifestExternalId);
        }

        /// <summary>
        /// Adds the teams application for user.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="azureObjectId">The azure object identifier.</param>
        /// <param name="teamsAppManifestId">The teams application manifest identifier.</param>
        /// <returns></returns>
        public BoolResult AddTeamsAppForUser(string tenantId, string azureObjectId, string teamsAppManifestId)
        {
            // A Teams Graph client is created for the tenant, and the install call is passed the
            // user's object id and the manifest id.
            var teamsClient = GetGraphClientTeams(tenantId);
            return teamsClient.AddTeamsAppForOrganizationUser(azureObjectId, teamsAppManifestId);
        }

        /// <summary>
        /// Adds the or update teams application consent for user.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="azureObjectId">The azure object identifier.</param>
        /// <param name="teamsAppManifestExternalId">The teams application manifest external identifier.</param>
        /// <returns></returns>
        public BoolResult AddOrUpdateTeamsAppConsentForUser(string tenantId, string azureObjectId, string teamsAppManifestExternalId)
        {
            var teamsClient = GetGraphClientTeams(tenantId);
            // The applications client is created with the tenant-application client id, the secret
            // and the shared HTTP client factory. It is used only to look up the two service
            // principals below.
            var graphApplicationApiService = new GraphRestApiClientApplications(tenantId,
                TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
            var teamsAppServicePrincipal = graphApplicationApiService
                .GetServicePrincipal(teamsAppManifestExternalId);
            // The Microsoft Graph service principal is found by its display name. Its id and the
            // Teams app's service principal id are both needed to grant consent for the user.
            var microsoftGraphApiServicePrincipal = graphApplicationApiService.GetServicePrincipalByDisplayName("Microsoft Graph");
            return teamsClient.AddOrUpdateConsentTeamsAppForOrganizationUser(azureObjectId, teamsAppServicePrincipal.Id, microsoftGraphApiServicePrincipal.Id);
        }

        /// <summary>
        /// Adds the or update teams application application permision for organization.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="teamsAppManifestExternalId">The teams application manifest external identifier.</param>
        /// <returns></returns>
        public BoolResult AddOrUpdateTeamsAppApplicationPermisionForOrganization(string tenantId, string teamsAppManifestExternalId)
        {
            var teamsClient = GetGraphClientTeams(tenantId);
            // The lookup is the same as for the user consent above. Here the two service principal
            // ids are used for an organization-wide permission grant instead of a per-user one.
            var graphApplicationApiService = new GraphRestApiClientApplications(tenantId,
                TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
            var teamsAppServicePrincipal = graphApplicationApiService
                .GetServicePrincipal(teamsAppManifestExternalId);
            var microsoftGraphApiServicePrincipal = graphApplicationApiService.GetServicePrincipalByDisplayName("Microsoft Graph");
            return teamsClient.AddOrUpdateTeamsAppApplicationPermisionForOrganization(teamsAppServicePrincipal.Id, microsoftGraphApiServicePrincipal.Id);
        }

        /// <summary>
        /// Sets teams plan for users.
        /// </summary>
        /// <param name="tenantId">The tenant id.</param>
        /// <param name="userPrincipalNames">The users principal names.</param>
        /// <param name="plan">Plan for set.</param>
        /// <returns></returns>
        public BoolResult SetTeamsUserPlanMultiply(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan)
        {
            // The call always passes false for notChangeOrgWidePolicies and otherwise behaves
            // exactly like SetTeamsUserPlanForUsers.
            return SetTeamsUserPlanForUsers(tenantId, userPrincipalNames, plan, false);
        }

        /// <summary>
        /// Gets org-wide PSTN / voice routing policies snapshot.
        /// </summary>
        /// <param name="tenantId">The tenant id.</param>
        /// <returns></returns>
        public TeamsTenantVoicePolicySnapshot GetTeamsTenantVoicePolicySnapshot(string tenantId)
        {
            var snapshot = new TeamsTenantVoicePolicySnapshot();
            try
            {
                // All four reads share one runspace, which is disposed when the block ends.
                using (var teamsRunspaceHelper = GetTeamsRunspaceHelper(tenantId))
                {
                    snapshot.Gateways = GetPstnGateways(teamsRunspaceHelper);
                    snapshot.GlobalPstnUsages = GetGlobalPstnUsages(teamsRunspaceHelper);
                    snapshot.VoiceRoutes = GetVoiceRoutes(teamsRunspaceHelper);
                    snapshot.VoiceRoutingPolicies = GetVoiceRoutingPolicies(teamsRunspaceHelper);
                    // Reachable is set to true only after all four reads have finished without
                    // throwing.
                    snapshot.Reachable = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and recorded in the snapshot instead of being thrown.
                // Collections that were read before the failure stay filled in.
                Log.WriteInfo("GetTeamsTenantVoicePolicySnapshot failed", ex);
                snapshot.Reachable = false;
                snapshot.ErrorMessage = ex.Message;
            }
            return snapshot;
        }
    }
}
