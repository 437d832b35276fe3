/*
 * Manages Exchange Online Safe Links policies and rules by building named commands with parameters
 * and running them through a runspace executor made from the caller's credentials. Every public
 * method opens and disposes its own executor, and writes a start log and an end log. On failure it
 * logs the error and rethrows it; GetSafeLinksRules is the one exception, since it turns a
 * not-found error into an empty result. Policy updates go through
 * BuildSafeLinksPolicyCreateUpdateCommand, and rule creates and updates go through
 * BuildSafeLinksRuleCreateUpdateCommand. UpdateSafeLinksRule follows its set command with a
 * separate enable or disable call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Safe Links Policies

        /// <summary>
        /// Sends one Set-SafeLinksPolicy command that carries every policy setting, so fields left
        /// at their defaults on the model are sent as well.
        /// </summary>
        public void UpdateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
        {
            ExchangeOnlineLog.LogStart("Start of UpdateSafeLinksPolicy.");

            try
            {
                // The executor is created inside the try, so a failure while connecting is logged
                // by the catch below, and the executor is disposed when the try block ends.
                using var runspaceExecutor = GetRunspaceExecutor(credentials);

                // Passing true selects Set-SafeLinksPolicy keyed by the policy's Id, instead of
                // New-SafeLinksPolicy keyed by Name.
                var runspaceCommand = BuildSafeLinksPolicyCreateUpdateCommand(policy, true);
                runspaceExecutor.Execute(runspaceCommand);
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on UpdateSafeLinksPolicy.", exc);
                // A bare throw keeps the original stack trace for the caller after the error has
                // been logged.
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of UpdateSafeLinksPolicy.");
            }
        }
        
        public void RemoveSafeLinksPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of RemoveSafeLinksPolicy.");

            // Here the executor is created before the try, so an exception from
            // GetRunspaceExecutor bypasses this catch and finally, and neither the error log nor
            // the end log is written.
            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            try
            {
                var runspaceCommand = new EoRunspaceCommand("Remove-SafeLinksPolicy");

                runspaceCommand.AddParameter(IdentityParameter, identity);
                // Confirm false and Force true let the removal run without waiting for an
                // interactive prompt.
                runspaceCommand.AddParameter("Confirm", false);
                runspaceCommand.AddParameter("Force", true);

                runspaceExecutor.Execute(runspaceCommand);
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on RemoveSafeLinksPolicy.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of RemoveSafeLinksPolicy.");
            }
        }

        /// <summary>
        /// With isUpdate false the command is New-SafeLinksPolicy with Name; with true it is
        /// Set-SafeLinksPolicy with Identity. Both forms share the same optional parameters, which
        /// are added whatever their values.
        /// </summary>
        private EoRunspaceCommand BuildSafeLinksPolicyCreateUpdateCommand(ExchangeOnlineSafeLinksPolicy policy, bool isUpdate)
        {
            var runspaceCommand = new EoRunspaceCommand(isUpdate ? "Set-SafeLinksPolicy" : "New-SafeLinksPolicy");

            // Required parameters
            if (isUpdate)
            {
                // An update finds the policy by the string form of its Id and does not send Name.
                runspaceCommand.AddParameter(IdentityParameter, policy.Id.ToString());
            }
            else
            {
                runspaceCommand.AddParameter("Name", policy.Name);
            }

            // Optional parameters
            runspaceCommand.AddParameter("AdminDisplayName", policy.Description);
            runspaceCommand.AddParameter("CustomNotificationText", policy.CustomNotificationText);
            runspaceCommand.AddParameter("DeliverMessageAfterScan", policy.DeliverMessageAfterScan);
            runspaceCommand.AddParameter("DisableUrlRewrite", policy.DisableUrlRewrite);
            runspaceCommand.AddParameter("EnableForInternalSenders", policy.EnableForInternalSenders);
            runspaceCommand.AddParameter("EnableOrganizationBranding", policy.EnableOrganizationBranding);
            runspaceCommand.AddParameter("EnableSafeLinksForEmail", policy.EnableSafeLinksForEmail);
            runspaceCommand.AddParameter("EnableSafeLinksForOffice", policy.EnableSafeLinksForOffice);
            runspaceCommand.AddParameter("EnableSafeLinksForTeams", policy.EnableSafeLinksForTeams);
            runspaceCommand.AddParameter("ScanUrls", policy.ScanUrls);
            runspaceCommand.AddParameter("TrackClicks", policy.TrackClicks);
            runspaceCommand.AddParameter("AllowClickThrough", policy.AllowClickThrough);
            runspaceCommand.AddParameter("UseTranslatedNotificationText", policy.UseTranslatedNotificationText);
            // A non-empty list is always sent. An empty or null list is sent as an empty array
            // only on update, so an update replaces the stored list rather than keeping it, while
            // a create leaves the parameter out.
            if (policy.DoNotRewriteUrls != null && policy.DoNotRewriteUrls.Length > 0)
            {
                // Select(x => x).ToArray() passes a new array with the same URLs, not the model's
                // own array.
                runspaceCommand.AddParameter("DoNotRewriteUrls", policy.DoNotRewriteUrls.Select(x => x).ToArray());
            }
            else if (isUpdate)
            {
                runspaceCommand.AddParameter("DoNotRewriteUrls", Array.Empty<string>());
            }

            // Confirm false keeps both New and Set from prompting in the runspace.
            runspaceCommand.AddParameter("Confirm", false);

            return runspaceCommand;
        }
        
        #endregion

        #region Safe Links Rules
        
        /// <summary>
        /// A null or empty identity sends no Identity parameter and returns every rule; otherwise
        /// only the matching rule is returned.
        /// </summary>
        public ExchangeOnlineSafeLinksRule[] GetSafeLinksRules(ExchangeOnlineCredentials credentials,
            string identity)
        {
            ExchangeOnlineLog.LogStart("Start of GetSafeLinksRules.");

            var safeLinksRules = new List<ExchangeOnlineSafeLinksRule>();
            try
            {
                // Execute the command
                using var runspaceExecutor = GetRunspaceExecutor(credentials);

                var runspaceCommand = new EoRunspaceCommand("Get-SafeLinksRule");

                if (!string.IsNullOrEmpty(identity))
                {
                    runspaceCommand.AddParameter(IdentityParameter, identity);
                }

                var psObjects = runspaceExecutor.Execute(runspaceCommand);

                // Check if we got results
                if (psObjects is null || !psObjects.Any())
                {
                    // A null result and an empty result both give an empty array, not null.
                    return safeLinksRules.ToArray();
                }

                // Process each safe links rule
                foreach (var psObject in psObjects)
                {
                    // Enabled is true only when State is exactly the string "Enabled", so any
                    // other state, or a missing one, maps to false. Each condition and exception
                    // list is read as an array through GetMultiValuedPropertyAsArray.
                    var safeLinksRule = new ExchangeOnlineSafeLinksRule
                    {
                        Id = psObject.GetGuid("Guid"),
                        Identity = psObject.GetString(IdentityParameter),
                        Name = psObject.GetString("Name"),
                        Description = psObject.GetString("Description"),
                        SafeLinksPolicy = psObject.GetString("SafeLinksPolicy"),
                        Comments = psObject.GetString("Comments"),
                        Enabled = psObject.GetString("State") == "Enabled",
                        Priority = psObject.GetInt("Priority"),
                        RecipientDomainIs = GetMultiValuedPropertyAsArray(psObject, "RecipientDomainIs", false),
                        SentTo = GetMultiValuedPropertyAsArray(psObject, "SentTo", false),
                        SentToMemberOf = GetMultiValuedPropertyAsArray(psObject, "SentToMemberOf", false),
                        ExceptIfRecipientDomainIs =
                            GetMultiValuedPropertyAsArray(psObject, "ExceptIfRecipientDomainIs", false),
                        ExceptIfSentTo = GetMultiValuedPropertyAsArray(psObject, "ExceptIfSentTo", false),
                        ExceptIfSentToMemberOf = GetMultiValuedPropertyAsArray(psObject, "ExceptIfSentToMemberOf", false)
                    };

                    safeLinksRules.Add(safeLinksRule);
                }
            }
            catch (Exception exc)
            {
                // A rule not found by its identity is none, as the other policy reads take it (it failed the managed Safe Links set-up).
                if (IsManagementObjectNotFoundException(exc, identity))
                    return safeLinksRules.ToArray();
                // Errors other than the not-found case are logged and rethrown. The early return
                // above skips LogError, but the finally block still writes the end log.
                ExchangeOnlineLog.LogError("Error on GetSafeLinksRules.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetSafeLinksRules.");
            }

            // Reached only after every returned object has been mapped without error.
            return safeLinksRules.ToArray();
        }

        /// <summary>
        /// Builds a New-SafeLinksPolicy-style create through BuildSafeLinksRuleCreateUpdateCommand
        /// with isUpdate false, and returns the Guid of the created rule as text.
        /// </summary>
        public string CreateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            ExchangeOnlineLog.LogStart("Start of CreateSafeLinksRule.");

            try
            {
                using var runspaceExecutor = GetRunspaceExecutor(credentials);
                
                var runspaceCommand = BuildSafeLinksRuleCreateUpdateCommand(rule, false);

                var resultObject = runspaceExecutor.Execute(runspaceCommand).FirstOrDefault();
                if (resultObject is null)
                {
                    // An empty string, not null, tells the caller that the command returned no
                    // object to read a Guid from.
                    return string.Empty;
                }

                // Only the first returned object is read; its Guid property is returned in string
                // form.
                return resultObject.GetString("Guid");
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on CreateSafeLinksRule.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of CreateSafeLinksRule.");
            }
        }

        public void UpdateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            ExchangeOnlineLog.LogStart("Start of UpdateSafeLinksRule.");

            try
            {
                using var runspaceExecutor = GetRunspaceExecutor(credentials);

                // Passing true selects the update form of the rule command.
                var runspaceCommand = BuildSafeLinksRuleCreateUpdateCommand(rule, true);

                runspaceExecutor.Execute(runspaceCommand);

                // The rule's state is applied by a separate call after the set command, chosen by
                // rule.Enabled. Enable and Disable each open their own executor while this one is
                // still in scope, and an error there is logged once by that method and again by
                // the catch below.
                if (rule.Enabled)
                {
                    EnableSafeLinksRule(credentials, rule.Id.ToString());
                }
                else
                {
                    DisableSafeLinksRule(credentials, rule.Id.ToString());
                }
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on UpdateSafeLinksRule.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of UpdateSafeLinksRule.");
            }
        }

        public void RemoveSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of RemoveSafeLinksRule.");

            // As in RemoveSafeLinksPolicy, the executor is made outside the try, so a connection
            // failure is neither logged as an error here nor followed by the end log.
            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            try
            {
                var runspaceCommand = new EoRunspaceCommand("Remove-SafeLinksRule");

                runspaceCommand.AddParameter(IdentityParameter, identity);
                // Unlike policy removal, no Force parameter is sent; Confirm false alone keeps the
                // command from prompting.
                runspaceCommand.AddParameter("Confirm", false);

                runspaceExecutor.Execute(runspaceCommand);
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on RemoveSafeLinksRule.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of RemoveSafeLinksRule.");
            }
        }

        /// <summary>
        /// UpdateSafeLinksRule calls this with the string form of rule.Id when the rule is marked
        /// enabled. It can also be called on its own with any identity.
        /// </summary>
        public void EnableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of EnableSafeLinksRule.");

            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            try
            {
                var runspaceCommand = new EoRunspaceCommand("Enable-SafeLinksRule");

                runspaceCommand.AddParameter(IdentityParameter, identity);
                runspaceCommand.AddParameter("Confirm", false);

                // The result of Enable-SafeLinksRule is discarded; only an exception tells the
                // caller that the call failed.
                runspaceExecutor.Execute(runspaceCommand);
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on EnableSafeLinksRule.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of EnableSafeLinksRule.");
            }
        }

        /// <summary>
        /// Mirror of EnableSafeLinksRule. UpdateSafeLinksRule calls it when rule.Enabled is false,
        /// so a rule saved as disabled is switched off after its settings are written.
        /// </summary>
        public void DisableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of DisableSafeLinksRule.");

            using var runspaceExecutor = GetRunspaceExecutor(credentials);
            try
            {
                var runspaceCommand = new EoRunspaceCommand("Disable-SafeLinksRule");

                runspaceCommand.AddParameter(IdentityParameter, identity);
                runspaceCommand.AddParameter("Confirm", false);

                // As with enabling, the returned objects are ignored, and a failure surfaces only
                // as the rethrown exception.
                runspaceExecutor.Execute(runspaceCommand);
            }
            catch (Exception exc)
            {
                ExchangeOnlineLog.LogError("Error on DisableSafeLinksRule.", exc);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of DisableSafeLinksRule.");
            }
        }
        
        #endregion
    }
}
