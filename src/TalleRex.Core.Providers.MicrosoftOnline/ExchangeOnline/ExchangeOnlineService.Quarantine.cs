/*
 * Wraps Exchange Online quarantine and tenant allow/block list cmdlets. Each public method gets a
 * runspace executor for the given credentials, builds one or two commands, runs them and either
 * maps the PowerShell output into result objects or ignores it. Every method logs its start and
 * end. Any exception is logged and rethrown, including the argument checks, because they sit
 * inside the try block. The runspace is declared with using, so it is disposed when the try block
 * exits, whether it returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService
    {
        /// <summary>
        /// Runs Get-QuarantineMessageHeader for one identity, narrowed to a recipient only when one
        /// is given. Only the first output object is read. It returns null when the cmdlet produces
        /// no output.
        /// </summary>
        public string GetQuarantineMessageHeader(ExchangeOnlineCredentials credentials, string identity, string recipientAddress)
        {
            ExchangeOnlineLog.LogStart("Start of GetQuarantineMessageHeader.");

            try
            {
                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials );
                EoRunspaceCommand cmd = new EoRunspaceCommand("Get-QuarantineMessageHeader");
                cmd.AddParameter(IdentityParameter, identity);
                AddValue(cmd, "RecipientAddress", recipientAddress);

                PSObject result = runspace.Execute(cmd).FirstOrDefault();
                if (result == null)
                    return null;

                // The Properties indexer gives null when there is no Header property. A Header
                // whose value is null also falls back to the base object. So output without a
                // Header member still yields a string, taken from the wrapped object.
                object headerValue = result.Properties["Header"]?.Value ?? result.BaseObject;
                return headerValue?.ToString();
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetQuarantineMessageHeader.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetQuarantineMessageHeader.");
            }
        }

        /// <summary>
        /// Runs Preview-QuarantineMessage and flattens every property of the first output object
        /// into a name-to-text dictionary. It returns null when there is no output.
        /// </summary>
        public ExchangeOnlineQuarantineMessagePreview PreviewQuarantineMessage(ExchangeOnlineCredentials credentials, string identity, string recipientAddress)
        {
            ExchangeOnlineLog.LogStart("Start of PreviewQuarantineMessage.");

            try
            {
                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials );
                EoRunspaceCommand cmd = new EoRunspaceCommand("Preview-QuarantineMessage");
                cmd.AddParameter(IdentityParameter, identity);
                AddValue(cmd, "RecipientAddress", recipientAddress);

                PSObject result = runspace.Execute(cmd).FirstOrDefault();
                if (result == null)
                    return null;

                // Identity comes from the argument, not from the cmdlet output, so it is set even
                // when the output carries no such property.
                ExchangeOnlineQuarantineMessagePreview preview = new ExchangeOnlineQuarantineMessagePreview { Identity = identity };

                foreach (PSPropertyInfo property in result.Properties)
                {
                    object raw;
                    // Reading a PowerShell property can throw, for example from a script or code
                    // property getter. Such properties are skipped so that one bad property does
                    // not fail the whole preview.
                    try { raw = property.Value; } catch { continue; }
                    // Byte arrays are dropped here. They are IEnumerable, so without this check
                    // the join below would render them as a long list of numbers.
                    if (raw == null || raw is byte[])
                        continue;

                    string text;
                    if (raw is System.Collections.IEnumerable enumerable && !(raw is string))
                        text = string.Join(", ", enumerable.Cast<object>().Select(x => x?.ToString()));
                    else
                        text = raw.ToString();

                    // Each value is cut to PreviewMaxPropertyChars characters. For example, with a
                    // limit of 10, a 25-character value keeps its first 10.
                    preview.Properties[property.Name] = text != null && text.Length > PreviewMaxPropertyChars ? text.Substring(0, PreviewMaxPropertyChars) : text;
                }

                return preview;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on PreviewQuarantineMessage.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of PreviewQuarantineMessage.");
            }
        }

        /// <summary>
        /// Adds the parameter only when the value has visible text. Null, "" and "   " all leave it
        /// off, so the cmdlet never gets an empty value.
        /// </summary>
        private static void AddValue(EoRunspaceCommand cmd, string name, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                cmd.AddParameter(name, value);
        }

        /// <summary>
        /// Removes blank items first. A null array, or one with only blank items such as {" ", ""},
        /// adds nothing. {" ", "a"} is sent as {"a"}.
        /// </summary>
        private static void AddValues(EoRunspaceCommand cmd, string name, string[] values)
        {
            string[] filtered = values?.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            if (filtered != null && filtered.Length > 0)
                cmd.AddParameter(name, filtered);
        }

        /// <summary>
        /// Looks up one quarantined message by identity. It returns the first converted item, or
        /// null when nothing matches.
        /// </summary>
        public ExchangeOnlineQuarantineMessage GetQuarantineMessageByIdentity(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Start of GetQuarantineMessageByIdentity.");

            try
            {
                // A blank identity is rejected before any runspace is created. The resulting
                // ArgumentException still passes through the error log.
                if (string.IsNullOrWhiteSpace(identity))
                    throw new ArgumentException("The quarantine identity is required.", nameof(identity));

                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("Get-QuarantineMessage");
                cmd.AddParameter(IdentityParameter, identity);

                return runspace.Execute(cmd).ConvertToList<ExchangeOnlineQuarantineMessage>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetQuarantineMessageByIdentity.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetQuarantineMessageByIdentity.");
            }
        }
        /// <summary>
        /// Collects quarantine policies from two queries on the same runspace. The default query's
        /// items are mapped with the "PolicyQuarantineTag" tag. The global policy query's items are
        /// mapped with "GlobalQuarantineTag" and appended after them.
        /// </summary>
        public List<ExchangeOnlineQuarantinePolicy> GetQuarantinePolicies(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("Start of GetQuarantinePolicies.");

            try
            {
                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("Get-QuarantinePolicy");

                List<ExchangeOnlineQuarantinePolicy> results = runspace
                    .Execute(cmd)
                    .Select(item => EmailTriageCmdletMapping.ToQuarantinePolicy(item, "PolicyQuarantineTag"))
                    .ToList();

                // A failure in the global query is logged and swallowed, so callers still get the
                // policies from the first query. A failure in the first query propagates as usual.
                try
                {
                    EoRunspaceCommand global = new EoRunspaceCommand("Get-QuarantinePolicy");
                    global.AddParameter("QuarantinePolicyType", "GlobalQuarantinePolicy");
                    results.AddRange(runspace
                        .Execute(global)
                        .Select(item => EmailTriageCmdletMapping.ToQuarantinePolicy(item, "GlobalQuarantineTag")));
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError("Error on GetQuarantinePolicies (global quarantine policy).", ex);
                }

                return results;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetQuarantinePolicies.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetQuarantinePolicies.");
            }
        }

        /// <summary>
        /// Releases a quarantined message either to all original recipients or to named users, with
        /// optional false-positive reporting, sender allowing and forcing.
        /// </summary>
        public void ReleaseQuarantineMessage(ExchangeOnlineCredentials credentials, ReleaseQuarantineMessageRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of ReleaseQuarantineMessage.");

            try
            {
                if (request == null)
                    throw new ArgumentNullException(nameof(request));
                if (string.IsNullOrWhiteSpace(request.Identity))
                    throw new ArgumentException("The quarantine identity is required.", nameof(request));

                // Blank user names are removed before the checks. A list holding only blanks
                // therefore counts as no users.
                string[] users = request.Users?.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                bool hasUsers = users != null && users.Length > 0;
                if (hasUsers == request.ReleaseToAll)
                    throw new ArgumentException("Release either to all original recipients or to named users, not both and not neither.", nameof(request));

                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("Release-QuarantineMessage");
                cmd.AddParameter(IdentityParameter, request.Identity);

                // Because of the check above, exactly one of User or ReleaseToAll is sent.
                if (hasUsers)
                    cmd.AddParameter("User", users);
                else
                    cmd.AddParameter("ReleaseToAll", new SwitchParameter(true));

                // Optional switches are added only when true. A false flag leaves the switch
                // absent rather than passing it as false.
                if (request.ReportFalsePositive)
                    cmd.AddParameter("ReportFalsePositive", new SwitchParameter(true));

                if (request.AllowSender)
                    cmd.AddParameter("AllowSender", new SwitchParameter(true));

                if (request.Force)
                    cmd.AddParameter("Force", new SwitchParameter(true));

                // The cmdlet output is not read.
                runspace.Execute(cmd);
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on ReleaseQuarantineMessage.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of ReleaseQuarantineMessage.");
            }
        }

        /// <summary>
        /// Deletes a quarantined message by identity, optionally limited to specific recipients.
        /// </summary>
        public void DeleteQuarantineMessage(ExchangeOnlineCredentials credentials, DeleteQuarantineMessageRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of DeleteQuarantineMessage.");

            try
            {
                if (request == null)
                    throw new ArgumentNullException(nameof(request));
                if (string.IsNullOrWhiteSpace(request.Identity))
                    throw new ArgumentException("The quarantine identity is required.", nameof(request));

                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("Delete-QuarantineMessage");
                cmd.AddParameter(IdentityParameter, request.Identity);

                // Blank addresses are dropped. If none remain, RecipientAddress is omitted and the
                // cmdlet runs on the identity alone.
                string[] recipients = request.RecipientAddresses?.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                if (recipients != null && recipients.Length > 0)
                    cmd.AddParameter("RecipientAddress", recipients);

                // Passing Confirm as false turns off the cmdlet's confirmation prompt, which a
                // non-interactive runspace could not answer.
                cmd.AddParameter("Confirm", new SwitchParameter(false));

                runspace.Execute(cmd);
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on DeleteQuarantineMessage.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of DeleteQuarantineMessage.");
            }
        }

        /// <summary>
        /// Lists tenant allow/block entries of one list type, optionally filtered by a single
        /// entry. The requested listType is passed to the mapper for every item.
        /// </summary>
        public List<ExchangeOnlineTenantAllowBlockListItem> GetTenantAllowBlockListItems(ExchangeOnlineCredentials credentials, string listType, string entry)
        {
            ExchangeOnlineLog.LogStart("Start of GetTenantAllowBlockListItems.");

            try
            {
                if (string.IsNullOrWhiteSpace(listType))
                    throw new ArgumentException("The list type is required.", nameof(listType));

                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("Get-TenantAllowBlockListItems");
                cmd.AddParameter("ListType", listType);
                // A blank entry means no filter, so all items of the list type are returned.
                if (!string.IsNullOrWhiteSpace(entry))
                    cmd.AddParameter("Entry", entry);

                return runspace
                    .Execute(cmd)
                    .Select(item => EmailTriageCmdletMapping.ToTenantAllowBlockListItem(item, listType))
                    .ToList();
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetTenantAllowBlockListItems.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetTenantAllowBlockListItems.");
            }
        }

        /// <summary>
        /// Creates allow or block entries and returns the items the cmdlet reports back, mapped
        /// with the request's list type.
        /// </summary>
        public List<ExchangeOnlineTenantAllowBlockListItem> NewTenantAllowBlockListItems(ExchangeOnlineCredentials credentials, NewTenantAllowBlockListItemRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of NewTenantAllowBlockListItems.");

            try
            {
                if (request == null)
                    throw new ArgumentNullException(nameof(request));
                // Blank entries are removed before the emptiness check. Entries {" "} counts as no
                // entries and is rejected.
                string[] entries = request.Entries?.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                if (string.IsNullOrWhiteSpace(request.ListType) || entries == null || entries.Length == 0)
                    throw new ArgumentException("A list type and at least one entry are required.", nameof(request));
                // This check and the next one require exactly one expiry mode: an explicit
                // ExpirationDate or RemoveAfterDays, never both and never neither.
                if (!request.ExpirationDate.HasValue && !request.RemoveAfterDays.HasValue)
                    throw new ArgumentException("An expiration date or RemoveAfter is required.", nameof(request));
                if (request.ExpirationDate.HasValue && request.RemoveAfterDays.HasValue)
                    throw new ArgumentException("ExpirationDate and RemoveAfter can not be used together.", nameof(request));
                // RemoveAfterDays is accepted only as 45 and only with Allow true. For example,
                // Allow false with 45 throws, and Allow true with 30 throws.
                if (request.RemoveAfterDays.HasValue && (!request.Allow || request.RemoveAfterDays.Value != 45))
                    throw new ArgumentException("RemoveAfter accepts only 45, and only on an allow entry.", nameof(request));

                using EoRunspaceExecutor runspace = GetRunspaceExecutor(credentials);
                EoRunspaceCommand cmd = new EoRunspaceCommand("New-TenantAllowBlockListItems");
                cmd.AddParameter("ListType", request.ListType);
                cmd.AddParameter("Entries", entries);
                // The Allow flag picks which switch is sent. The Allow and Block switches are
                // never sent together.
                cmd.AddParameter(request.Allow ? "Allow" : "Block", new SwitchParameter(true));

                // The expiration date is converted to universal time before it is passed to the
                // cmdlet.
                if (request.ExpirationDate.HasValue)
                    cmd.AddParameter("ExpirationDate", request.ExpirationDate.Value.ToUniversalTime());
                if (request.RemoveAfterDays.HasValue)
                    cmd.AddParameter("RemoveAfter", request.RemoveAfterDays.Value);
                // Notes are sent only when they contain visible text.
                if (!string.IsNullOrWhiteSpace(request.Notes))
                    cmd.AddParameter("Notes", request.Notes);

                return runspace
                    .Execute(cmd)
                    .Select(item => EmailTriageCmdletMapping.ToTenantAllowBlockListItem(item, request.ListType))
                    .ToList();
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on NewTenantAllowBlockListItems.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of NewTenantAllowBlockListItems.");
            }
        }
    }
}
