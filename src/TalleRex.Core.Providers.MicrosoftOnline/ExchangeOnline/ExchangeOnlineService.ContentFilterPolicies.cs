/*
 * Reads, creates, updates and removes hosted content filter policies by running Exchange Online
 * PowerShell cmdlets through a runspace executor obtained from the caller's credentials. Each
 * method logs a start entry, runs one command on an executor held by a using declaration so it is
 * disposed when the method exits, and logs an end entry in a finally block. The read path turns
 * each returned PSObject into a policy model property by property. Create and update share one
 * command builder, told apart by a boolean flag. Errors are logged and rethrown, except a
 * not-found error while reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService
    {
        /// <summary>
        /// Gets hosted content filter policies.
        /// </summary>
        /// <param name="credentials">The credentials to access.</param>
        /// <param name="identity">An optional specific policy identity.</param>
        /// <returns>An array of content filter policies.</returns>
        public ExchangeOnlineHostedContentFilterPolicy[] GetHostedContentFilterPolicies(ExchangeOnlineCredentials credentials, string? identity)
        {
            ExchangeOnlineLog.LogStart("Start of GetHostedContentFilterPolicies.");
            // The list is created before the try so that the early return, the not-found branch in
            // the catch and the final return can all hand back its contents; every path returns an
            // array, empty when nothing was read, never null.
            List<ExchangeOnlineHostedContentFilterPolicy> policies = new List<ExchangeOnlineHostedContentFilterPolicy>();

            try {
                using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
                // Without an Identity parameter the cmdlet is sent with no arguments, so the call
                // is not narrowed to a single policy.
                EoRunspaceCommand command = new EoRunspaceCommand("Get-HostedContentFilterPolicy");

                // Null and empty both mean no filter; a whitespace-only identity is not caught
                // here and is passed on as it stands.
                if (!string.IsNullOrEmpty(identity)) {
                    command.AddParameter(IdentityParameter, identity);
                }

                // The result is declared nullable, so both a null result and an empty sequence are
                // handled below.
                IEnumerable<PSObject>? result = executor.Execute(command);

                // An empty result gives an empty array rather than an error, and the finally block
                // still writes the end log.
                if (result == null || !result.Any()) {
                    return policies.ToArray();
                }

                // One policy is built per returned object, in the order the cmdlet produced them.
                // Property names are the cmdlet's output names, and the helpers convert each
                // value. Id is read from "Guid" and Description from "AdminDisplayName", and
                // IdentityParameter serves both as the parameter name above and as the property
                // name read here.
                foreach (PSObject item in result) {
                    ExchangeOnlineHostedContentFilterPolicy policy = new ExchangeOnlineHostedContentFilterPolicy
                    {
                        Id = item.GetString("Guid"),
                        Identity = item.GetString(IdentityParameter),
                        Name = item.GetString("Name"),
                        Description = item.GetString("AdminDisplayName"),
                        AddXHeaderValue = item.GetString("AddXHeaderValue"),
                        AllowedSenderDomains = GetMultiValuedPropertyAsArray(item, "AllowedSenderDomains", true),
                        AllowedSenders = GetMultiValuedPropertyAsArray(item, "AllowedSenders", true),
                        BlockedSenderDomains = GetMultiValuedPropertyAsArray(item, "BlockedSenderDomains", true),
                        BlockedSenders = GetMultiValuedPropertyAsArray(item, "BlockedSenders", true),
                        BulkQuarantineTag = item.GetString("BulkQuarantineTag"),
                        BulkSpamAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicyBulkSpamActionEnum>("BulkSpamAction"),
                        BulkThreshold = item.GetInt("BulkThreshold"),
                        DownloadLink = item.GetBool("DownloadLink"),
                        EnableLanguageBlockList = item.GetBool("EnableLanguageBlockList"),
                        EnableRegionBlockList = item.GetBool("EnableRegionBlockList"),
                        HighConfidencePhishAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicyHighConfidencePhishActionEnum>("HighConfidencePhishAction"),
                        HighConfidencePhishQuarantineTag = item.GetString("HighConfidencePhishQuarantineTag"),
                        HighConfidenceSpamAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicyHighConfidenceSpamActionEnum>("HighConfidenceSpamAction"),
                        HighConfidenceSpamQuarantineTag = item.GetString("HighConfidenceSpamQuarantineTag"),
                        IncreaseScoreWithBizOrInfoUrls = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("IncreaseScoreWithBizOrInfoUrls"),
                        IncreaseScoreWithImageLinks = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("IncreaseScoreWithImageLinks"),
                        IncreaseScoreWithNumericIps = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("IncreaseScoreWithNumericIps"),
                        IncreaseScoreWithRedirectToOtherPort = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("IncreaseScoreWithRedirectToOtherPort"),
                        InlineSafetyTipsEnabled = item.GetBool("InlineSafetyTipsEnabled"),
                        LanguageBlockList = GetMultiValuedPropertyAsArray(item, "LanguageBlockList", true),
                        MarkAsSpamBulkMail = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamBulkMail"),
                        MarkAsSpamEmbedTagsInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamEmbedTagsInHtml"),
                        MarkAsSpamEmptyMessages = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamEmptyMessages"),
                        MarkAsSpamFormTagsInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamFormTagsInHtml"),
                        MarkAsSpamFramesInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamFramesInHtml"),
                        MarkAsSpamFromAddressAuthFail = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamFromAddressAuthFail"),
                        MarkAsSpamJavaScriptInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamJavaScriptInHtml"),
                        MarkAsSpamNdrBackscatter = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamNdrBackscatter"),
                        MarkAsSpamObjectTagsInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamObjectTagsInHtml"),
                        MarkAsSpamSensitiveWordList = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamSensitiveWordList"),
                        MarkAsSpamSpfRecordHardFail = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamSpfRecordHardFail"),
                        MarkAsSpamWebBugsInHtml = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum>("MarkAsSpamWebBugsInHtml"),
                        ModifySubjectValue = item.GetString("ModifySubjectValue"),
                        PhishQuarantineTag = item.GetString("PhishQuarantineTag"),
                        PhishSpamAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicyPhishSpamActionEnum>("PhishSpamAction"),
                        PhishZapEnabled = item.GetBool("PhishZapEnabled"),
                        QuarantineRetentionPeriod = item.GetInt("QuarantineRetentionPeriod"),
                        RedirectToRecipients = GetMultiValuedPropertyAsArray(item, "RedirectToRecipients", true),
                        RegionBlockList = GetMultiValuedPropertyAsArray(item, "RegionBlockList", true),
                        SpamAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterPolicySpamActionEnum>("SpamAction"),
                        SpamQuarantineTag = item.GetString("SpamQuarantineTag"),
                        SpamZapEnabled = item.GetBool("SpamZapEnabled"),
                        TestModeAction = item.GetNullableEnum<ExchangeOnlineHostedContentFilterTestModeActionEnum>("TestModeAction"),
                        TestModeBccToRecipients = GetMultiValuedPropertyAsArray(item, "TestModeBccToRecipients", true),
                        IsDefault = item.GetBool("IsDefault")
                    };

                    // A policy is added only after the whole initializer succeeds, so an object
                    // that fails conversion is never partly added.
                    policies.Add(policy);
                }
            } catch (Exception ex) {
                // A not-found error, judged against the requested identity, is reported as an
                // empty result instead of a failure. A caller therefore gets an empty array both
                // for an unknown identity and when no policies exist.
                if (IsManagementObjectNotFoundException(ex, identity)) {
                    // The identity may be null here when no filter was given.
                    ExchangeOnlineLog.LogInfo($"The object '{identity}' doesn't exist.");
                    return policies.ToArray();
                }

                ExchangeOnlineLog.LogError("Error on GetHostedContentFilterPolicies.", ex);
                // A bare throw rethrows the original exception with its stack trace, after it has
                // been logged once.
                throw;
            } finally {
                // The finally runs after every return in the try and the catch and after the
                // rethrow, so each call that gets this far logs its end exactly once.
                ExchangeOnlineLog.LogEnd("End of GetHostedContentFilterPolicies.");
            }

            // Reached only when the loop finishes without an exception.
            return policies.ToArray();
        }

        /// <summary>
        /// Creates a hosted content filter policy.
        /// </summary>
        /// <param name="credentials">The credentials to access.</param>
        /// <param name="policy">The content filter policy to create.</param>
        /// <returns>The identity of the created policy.</returns>
        public string CreateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy)
        {
            ExchangeOnlineLog.LogStart("Start of CreateHostedContentFilterPolicy.");

            try {
                using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
                // False selects the create form of the shared builder, and the update method
                // passes true, so any change to how policy fields become parameters affects both
                // operations.
                EoRunspaceCommand command = BuildHostedContentFilterPolicyCreateUpdateCommand(policy, false);

                // Only the first object the cmdlet emits is read, and any further output is
                // ignored.
                PSObject? result = executor.Execute(command).FirstOrDefault();

                // No output is reported as an empty string, not null, so callers must test for an
                // empty value rather than rely on an exception.
                if (result == null) {
                    return string.Empty;
                }

                // The value returned is the "Guid" property, the same property the read method
                // maps to Id, not the Identity property.
                return result.GetString("Guid");
            } catch (Exception ex) {
                ExchangeOnlineLog.LogError("Error on CreateHostedContentFilterPolicy.", ex);
                // Creation failures are logged and rethrown, and no partial identifier is
                // returned.
                throw;
            } finally {
                ExchangeOnlineLog.LogEnd("End of CreateHostedContentFilterPolicy.");
            }
        }

        /// <summary>
        /// Updates a hosted content filter policy.
        /// </summary>
        /// <param name="credentials">The credentials to access.</param>
        /// <param name="policy">The content filter policy to update.</param>
        public void UpdateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy)
        {
            ExchangeOnlineLog.LogStart("Start of UpdateHostedContentFilterPolicy.");

            try {
                using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
                // True selects the update form of the shared builder; the policy passed in must
                // carry whatever the builder uses to locate the existing policy.
                EoRunspaceCommand command = BuildHostedContentFilterPolicyCreateUpdateCommand(policy, true);
                // Any output is discarded, so success means only that Execute did not throw.
                executor.Execute(command);
            } catch (Exception ex) {
                ExchangeOnlineLog.LogError("Error on UpdateHostedContentFilterPolicy.", ex);
                throw;
            } finally {
                ExchangeOnlineLog.LogEnd("End of UpdateHostedContentFilterPolicy.");
            }
        }

        /// <summary>
        /// Removes a hosted content filter policy.
        /// </summary>
        /// <param name="credentials">The credentials to access.</param>
        /// <param name="identity">The policy identity to remove.</param>
        public void RemoveHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of RemoveHostedContentFilterPolicy.");

            using EoRunspaceExecutor executor = GetRunspaceExecutor(credentials);
            
            // Unlike the other methods, the executor is obtained before this try, so an exception
            // from GetRunspaceExecutor skips both the error log and the end log.
            try {
                EoRunspaceCommand command = new EoRunspaceCommand("Remove-HostedContentFilterPolicy");
                // The identity is passed without the null or empty check that the read method
                // applies.
                command.AddParameter(IdentityParameter, identity);
                // Confirm set to false turns off PowerShell's confirmation prompt, which this
                // non-interactive call could not answer.
                command.AddParameter("Confirm", false);

                // Output is ignored; a missing policy surfaces as an exception from Execute, which
                // is not given the not-found handling used when reading.
                executor.Execute(command);
            } catch (Exception ex) {
                ExchangeOnlineLog.LogError("Error on RemoveHostedContentFilterPolicy.", ex);
                throw;
            } finally {
                // The end entry is written after a successful removal and after a logged failure
                // alike.
                ExchangeOnlineLog.LogEnd("End of RemoveHostedContentFilterPolicy.");
            }
        }
    }
}
