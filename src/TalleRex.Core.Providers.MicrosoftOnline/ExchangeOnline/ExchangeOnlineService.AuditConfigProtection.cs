/*
 * Reads and updates Exchange Online settings by running cmdlets in a remote PowerShell session and
 * mapping the returned PSObjects into result objects. The settings covered are quarantine
 * messages, DKIM state, the admin audit log config, direct send and the Standard preset protection
 * rules. Two execution paths are used. Some methods open a credential scope with
 * GetExchangeOnlineCredentials and hand command strings to the shared _eoRunspaceCache. Others
 * take a disposable runspace executor and build EoRunspaceCommand objects with typed parameters.
 * Most methods bracket their work with LogStart and LogEnd, and every catch here logs; all of them
 * rethrow except the anti-phish lookup, which only warns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ResultObjects;
using ResultObject = TalleRex.Providers.Base.ResultObjects.ResultObject;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        /// <summary>
        /// Recognises a not-found failure by message text alone, comparing case-insensitively under
        /// the current culture. Because the identity is embedded in quotes, a not-found message
        /// about a different object does not match. A message worded any other way returns false,
        /// and callers then rethrow it.
        /// </summary>
        private bool IsManagementObjectNotFoundException(Exception ex, string identity)
        {
            return ex.Message.Contains($"The operation couldn't be performed because object '{identity}' couldn't be found on", StringComparison.CurrentCultureIgnoreCase);
        }

        public List<ExchangeOnlineQuarantineMessage> GetQuarantineMessages(ExchangeOnlineCredentials credentials, GetQuarantineMessagesRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of GetQuarantineMessages.");
            var results = new List<ExchangeOnlineQuarantineMessage>();
            try
            {
                using (var crds = GetExchangeOnlineCredentials(credentials))
                {
                    // Clamps the requested page size. Zero or negative uses
                    // QuarantineDefaultPageSize, anything above 1000 becomes 1000, and other
                    // values pass through: 0 gives the default, 5000 gives 1000, 250 stays 250.
                    var pageSize = request.PageSize <= 0 ? QuarantineDefaultPageSize : request.PageSize > 1000 ? 1000 : request.PageSize;
                    // Only the clamped integer is interpolated into the command text; no other
                    // request field reaches the cmdlet.
                    var command = $"Get-QuarantineMessage -PageSize {pageSize}";
                    // Each returned object is converted to ExchangeOnlineQuarantineMessage. If
                    // execution or conversion throws, the exception is rethrown, so the initial
                    // empty list is returned only after a successful call that yields nothing.
                    results = _eoRunspaceCache.ExecuteShellCommandsWithException(crds, command).ConvertToList<ExchangeOnlineQuarantineMessage>();
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetQuarantineMessages.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetQuarantineMessages.");
            }

            return results;
        }

        /// <summary>
        /// Unlike its neighbours, this method writes no start or end log entries and logs only on
        /// failure.
        /// </summary>
        public bool GetDkimSigningConfigEnabled(ExchangeOnlineCredentials credentials, string identity)
        {
            try
            {
                using (var runspaceExecutor = GetRunspaceExecutor(credentials))
                {
                    var cmd = new EoRunspaceCommand("Get-DkimSigningConfig").AddParameter(IdentityParameter, identity);
                    // Only the first returned object is read; an empty result is reported as not
                    // enabled rather than as an error.
                    var pso = runspaceExecutor.Execute(cmd).FirstOrDefault();

                    if (pso == null)
                    {
                        return false;
                    }

                    // Checking the member first means a missing Enabled property and a null value
                    // both fall through to false instead of reaching GetBool.
                    var enabledProp = pso.Members.FirstOrDefault(x => x.Name == "Enabled");

                    if (enabledProp?.Value != null)
                    {
                        return pso.GetBool("Enabled");
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"GetDkimSigningConfig. Error:'{ex}'", ex);
                throw;
            }
        }

        public ExchangeOnlineAdminAuditLogConfig GetAdminAuditLogConfig(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("Start of GetAdminAuditLogConfig.");
            ExchangeOnlineAdminAuditLogConfig result = null;

            try
            {
                using (var crds = GetExchangeOnlineCredentials(credentials))
                {
                    // The Select narrows output to the two properties read below, so the names
                    // here must stay in step with the GetBool and GetEnhancedTimeSpanProperty
                    // calls.
                    string command = "Get-AdminAuditLogConfig | SELECT UnifiedAuditLogIngestionEnabled, AdminAuditLogAgeLimit";
                    PSObject psoResult = _eoRunspaceCache.ExecuteShellCommandsWithException(crds, new List<string> { command }).FirstOrDefault();

                    if (psoResult != null)
                    {
                        // The config is built only when an object came back; otherwise the method
                        // returns null and callers must handle that.
                        result = new ExchangeOnlineAdminAuditLogConfig
                        {
                            UnifiedAuditLogIngestionEnabled = psoResult.GetBool("UnifiedAuditLogIngestionEnabled"),
                            AdminAuditLogAgeLimit = GetEnhancedTimeSpanProperty(psoResult, "AdminAuditLogAgeLimit")
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"Error on GetAdminAuditLogConfig. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetAdminAuditLogConfig.");
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null item, a missing property or a null value, and returns the value
        /// directly when it is already a TimeSpan. Any other value is parsed from its string form,
        /// so "90.00:00:00" becomes 90 days. A string TimeSpan.Parse rejects throws, and that
        /// exception is logged with the property name and rethrown.
        /// </summary>
        static private TimeSpan? GetEnhancedTimeSpanProperty(PSObject item, string propName)
        {
            try
            {
                if (item == null)
                    return null;

                var value = item.Properties[propName]?.Value;

                if (value == null)
                    return null;

                if (value is TimeSpan ts)
                    return ts;

                return TimeSpan.Parse(value.ToString());
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"Error in GetEnhancedTimeSpanProperty. PropertyName: '{propName}'.", ex);
                throw;
            }
        }

        public void UpdateAdminAuditLogConfig(ExchangeOnlineCredentials credentials, ExchangeOnlineAdminAuditLogConfig config)
        {
            ExchangeOnlineLog.LogStart("Start of UpdateAdminAuditLogConfig.");

            // GetRunspaceExecutor runs outside the try, so a failure to obtain the executor skips
            // both the error log and LogEnd. The finally runs before the executor is disposed.
            using (var runspaceExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // UnifiedAuditLogIngestionEnabled is always sent, while a null
                    // AdminAuditLogAgeLimit leaves that parameter out of the call entirely.
                    var cmd = new EoRunspaceCommand("Set-AdminAuditLogConfig")
                        .AddParameter("UnifiedAuditLogIngestionEnabled", config.UnifiedAuditLogIngestionEnabled);

                    if (config.AdminAuditLogAgeLimit != null)
                    {
                        cmd.AddParameter("AdminAuditLogAgeLimit", config.AdminAuditLogAgeLimit.Value);
                    }

                    // Confirm false and Force true suppress the confirmation prompts that a
                    // non-interactive remote session has no way to answer.
                    cmd.AddParameter("Confirm", false);
                    cmd.AddParameter("Force", true);

                    runspaceExecutor.Execute(cmd);
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError("Error on UpdateAdminAuditLogConfig.", ex);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("End of UpdateAdminAuditLogConfig.");
                }
            }
        }

        public bool IsOrganizationDirectSendEnabled(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("Start of IsOrganizationDirectSendEnabled.");
            // Starts as false, so a query that returns no object reports direct send as disabled.
            bool result = false;

            try
            {
                using (var crds = GetExchangeOnlineCredentials(credentials))
                {
                    // RejectDirectSend, when TRUE, means that we do NOT allow anonymous relay.
                    // So, if RejectDirectSend is FALSE, Direct Send is enabled.
                    // If RejectDirectSend is TRUE, Direct Send is disabled.
                    string command = "Get-OrganizationConfig | Select RejectDirectSend";
                    PSObject psoResult = _eoRunspaceCache.ExecuteShellCommandsWithException(crds, new List<string> { command }).FirstOrDefault();

                    if (psoResult != null)
                    {
                        // Invert the boolean: If RejectDirectSend is true (reject), then result should be false (not enabled).
                        result = !psoResult.GetBool("RejectDirectSend");
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"Error on IsOrganizationDirectSendEnabled. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of IsOrganizationDirectSendEnabled.");
            }

            return result;
        }

        public bool StandardProtectionPolicyInitialized(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("Start of StandardProtectionPolicyInitialized.");

            try
            {
                using (var runspaceExecutor = GetRunspaceExecutor(credentials))
                {
                    var pso = runspaceExecutor.Execute(new EoRunspaceCommand("Get-AntiPhishPolicy"));
                    // True when any anti-phish policy has RecommendedPolicyType exactly equal to
                    // "Standard" under case-sensitive comparison. A null result or no matching
                    // policy gives false.
                    return pso != null && pso.Any(item => item.GetString("RecommendedPolicyType") == "Standard");
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on StandardProtectionPolicyInitialized.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of StandardProtectionPolicyInitialized.");
            }
        }

        public ExchangeOnlineStandardProtectionPolicy GetStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("Start of GetStandardProtectionPolicy.");
            // The result is created up front so each of the three lookups below fills only its own
            // fields. Any lookup that finds nothing leaves its Exists flag false and its other
            // fields at their defaults.
            var result = new ExchangeOnlineStandardProtectionPolicy();

            try
            {
                using (var runspaceExecutor = GetRunspaceExecutor(credentials))
                {
                    // Each lookup has its own try, so a missing EOP rule does not stop the ATP
                    // rule and anti-phish lookups from running on the same executor.
                    try
                    {
                        var eopCmd = new EoRunspaceCommand("Get-EOPProtectionPolicyRule").AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                        // The null-conditional guards against Execute returning null. Only the
                        // first object is used, since the lookup is by a single identity.
                        var eopRule = runspaceExecutor.Execute(eopCmd)?.FirstOrDefault();
                        if (eopRule != null)
                        {
                            result.EOPRuleExists = true;
                            result.EOPRuleIdentity = eopRule.GetString(IdentityParameter);
                            // The rule counts as enabled only when State is exactly "Enabled"; any
                            // other value, or a missing State, gives false.
                            result.EOPRuleEnabled = eopRule.GetString("State") == "Enabled";
                            result.EOPSentTo = GetMultiValuedPropertyAsArray(eopRule, "SentTo", returnNull: false);
                            result.EOPSentToMemberOf = GetMultiValuedPropertyAsArray(eopRule, "SentToMemberOf", returnNull: false);
                            result.EOPRecipientDomainIs = GetMultiValuedPropertyAsArray(eopRule, "RecipientDomainIs", returnNull: false);
                            result.EOPExceptIfSentTo = GetMultiValuedPropertyAsArray(eopRule, "ExceptIfSentTo", returnNull: false);
                            result.EOPExceptIfSentToMemberOf = GetMultiValuedPropertyAsArray(eopRule, "ExceptIfSentToMemberOf", returnNull: false);
                            result.EOPExceptIfRecipientDomainIs = GetMultiValuedPropertyAsArray(eopRule, "ExceptIfRecipientDomainIs", returnNull: false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the not-found case is tolerated and logged as info. Any other error
                        // reaches the outer catch, where it is logged as an error and rethrown.
                        if (IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                        {
                            ExchangeOnlineLog.LogInfo("EOP Protection Policy Rule for Standard Preset not found.");
                        }
                        else
                        {
                            throw;
                        }
                    }

                    try
                    {
                        var atpCmd = new EoRunspaceCommand("Get-ATPProtectionPolicyRule").AddParameter(IdentityParameter, StandardPresetSecurityPolicyIdentity);
                        var atpRule = runspaceExecutor.Execute(atpCmd)?.FirstOrDefault();
                        if (atpRule != null)
                        {
                            result.ATPRuleExists = true;
                            result.ATPRuleIdentity = atpRule.GetString(IdentityParameter);
                            result.ATPRuleEnabled = atpRule.GetString("State") == "Enabled";
                            result.ATPSentTo = GetMultiValuedPropertyAsArray(atpRule, "SentTo", returnNull: false);
                            result.ATPSentToMemberOf = GetMultiValuedPropertyAsArray(atpRule, "SentToMemberOf", returnNull: false);
                            result.ATPRecipientDomainIs = GetMultiValuedPropertyAsArray(atpRule, "RecipientDomainIs", returnNull: false);
                            result.ATPExceptIfSentTo = GetMultiValuedPropertyAsArray(atpRule, "ExceptIfSentTo", returnNull: false);
                            result.ATPExceptIfSentToMemberOf = GetMultiValuedPropertyAsArray(atpRule, "ExceptIfSentToMemberOf", returnNull: false);
                            result.ATPExceptIfRecipientDomainIs = GetMultiValuedPropertyAsArray(atpRule, "ExceptIfRecipientDomainIs", returnNull: false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Same tolerance as the EOP lookup, so a tenant with only one of the two
                        // rules still gets a populated result.
                        if (IsManagementObjectNotFoundException(ex, StandardPresetSecurityPolicyIdentity))
                        {
                            ExchangeOnlineLog.LogInfo("ATP Protection Policy Rule for Standard Preset not found.");
                        }
                        else
                        {
                            throw;
                        }
                    }

                    try
                    {
                        var apCmd = new EoRunspaceCommand("Get-AntiPhishPolicy");
                        // Uses the same "Standard" filter as StandardProtectionPolicyInitialized,
                        // so the two methods agree on whether a Standard anti-phish policy exists.
                        var apPolicy = runspaceExecutor.Execute(apCmd)?.FirstOrDefault(item => item.GetString("RecommendedPolicyType") == "Standard");
                        if (apPolicy != null)
                        {
                            result.AntiPhishPolicyExists = true;
                            result.AntiPhishPolicyIdentity = apPolicy.GetString(IdentityParameter);
                            result.TargetedUsersToProtect = GetMultiValuedPropertyAsArray(apPolicy, "TargetedUsersToProtect", returnNull: false);
                            result.TargetedDomainsToProtect = GetMultiValuedPropertyAsArray(apPolicy, "TargetedDomainsToProtect", returnNull: false);
                            result.ExcludedSenders = GetMultiValuedPropertyAsArray(apPolicy, "ExcludedSenders", returnNull: false);
                            result.ExcludedDomains = GetMultiValuedPropertyAsArray(apPolicy, "ExcludedDomains", returnNull: false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the two rule lookups, any failure here is downgraded to a
                        // warning. The method still returns the rule data it gathered, with
                        // AntiPhishPolicyExists left false.
                        ExchangeOnlineLog.LogWarning("Could not retrieve Standard Preset AntiPhish policy for impersonation protection: {0}", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetStandardProtectionPolicy.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetStandardProtectionPolicy.");
            }

            // The result is returned even when all three lookups found nothing, so callers must
            // check the Exists flags rather than test for null.
            return result;
        }
    }
}
