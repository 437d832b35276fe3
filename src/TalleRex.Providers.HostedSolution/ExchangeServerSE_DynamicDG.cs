/*
 * Reads, creates and edits Exchange dynamic distribution groups by building Get-, New- and
 * Set-DynamicDistributionGroup commands and running them through ExecuteShellCommand. Each public
 * method opens its own runspace and closes it in a finally block, so no PowerShell session state
 * is carried from one call to the next. Read methods map returned PSObjects onto plain group
 * objects, and write methods map those objects back onto cmdlet parameters. The settings pairs
 * (mail tip, delivery management, delegation, message approval) address the group by its Guid.
 * Their Get methods log any exception and return null, while three of their Update methods log and
 * rethrow; the mail-tip update rethrows only the length error.
 */
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE
    {

        /// <summary>
        /// Returns either the single group named by identity or every group the cmdlet finds under
        /// the organization's OU. The result holds one entry per returned object, in the cmdlet's
        /// order. Exceptions are not caught here, so they reach the caller once the runspace is
        /// closed.
        /// </summary>
        public ExchangeDynamicDistributionGroup[] GetDynamicDistributionGroups(string organizationId, string organizationDistinguishedName, string identity = null)
        {
            var result = new List<ExchangeDynamicDistributionGroup>();

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                // A non-empty identity takes priority over the OU. For example, with identity
                // "sales-ddg" only that group is requested and organizationDistinguishedName is
                // never read.
                if (!string.IsNullOrEmpty(identity))
                {
                    cmd.Parameters.Add("Identity", identity);
                }
                else
                {
                    // The OrganizationalUnit filter gets the canonical-name form of the
                    // distinguished name, as ConvertADPathToCanonicalName produces it, rather than
                    // the DN itself.
                    cmd.Parameters.Add("OrganizationalUnit", ConvertADPathToCanonicalName(organizationDistinguishedName));
                }

                // Each property is read through GetPSObjectPropertySafe and flattened to a string
                // with ObjToString, so the text stored on the group depends on how ObjToString
                // renders that value.
                foreach (var ddgResult in ExecuteShellCommand(runspace, cmd))
                {
                    var ddg = new ExchangeDynamicDistributionGroup();
                    // Identity comes from GetPSObjectIdentity rather than from a named property,
                    // and UpdateDynamicDistributionGroup later sends this value back as its
                    // Identity parameter.
                    ddg.Identity = GetPSObjectIdentity(ddgResult);
                    // A value that Guid.TryParse rejects leaves Id as Guid.Empty instead of
                    // throwing, so Guid.Empty here means the Guid could not be read.
                    ddg.Id = Guid.TryParse(ObjToString(GetPSObjectPropertySafe(ddgResult, "Guid")), out var guid) ? guid : Guid.Empty;
                    ddg.Name = ObjToString(GetPSObjectPropertySafe(ddgResult, "Name"));
                    ddg.DisplayName = ObjToString(GetPSObjectPropertySafe(ddgResult, "DisplayName"));
                    ddg.Alias = ObjToString(GetPSObjectPropertySafe(ddgResult, "Alias"));
                    ddg.PrimaryEmailAddress = ObjToString(GetPSObjectPropertySafe(ddgResult, "PrimarySmtpAddress"));
                    ddg.Notes = ObjToString(GetPSObjectPropertySafe(ddgResult, "Notes"));
                    // This is the only non-string field, and it is read with GetBoolProp instead
                    // of ObjToString.
                    ddg.HiddenFromAddressListsEnabled = GetBoolProp(ddgResult, "HiddenFromAddressListsEnabled");
                    ddg.ManagedBy = ObjToString(GetPSObjectPropertySafe(ddgResult, "ManagedBy"));
                    // IncludedRecipients and the Conditional* fields below make up the group's
                    // recipient filter, and UpdateDynamicDistributionGroup writes them back under
                    // the same names.
                    ddg.IncludedRecipients = ObjToString(GetPSObjectPropertySafe(ddgResult, "IncludedRecipients"));
                    ddg.ConditionalStateOrProvince = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalStateOrProvince"));
                    ddg.ConditionalCompany = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCompany"));
                    ddg.ConditionalDepartment = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalDepartment"));
                    ddg.ConditionalCustomAttribute1 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute1"));
                    ddg.ConditionalCustomAttribute2 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute2"));
                    ddg.ConditionalCustomAttribute3 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute3"));
                    ddg.ConditionalCustomAttribute4 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute4"));
                    ddg.ConditionalCustomAttribute5 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute5"));
                    ddg.ConditionalCustomAttribute6 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute6"));
                    ddg.ConditionalCustomAttribute7 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute7"));
                    ddg.ConditionalCustomAttribute8 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute8"));
                    ddg.ConditionalCustomAttribute9 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute9"));
                    ddg.ConditionalCustomAttribute10 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute10"));
                    ddg.ConditionalCustomAttribute11 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute11"));
                    ddg.ConditionalCustomAttribute12 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute12"));
                    ddg.ConditionalCustomAttribute13 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute13"));
                    ddg.ConditionalCustomAttribute14 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute14"));
                    ddg.ConditionalCustomAttribute15 = ObjToString(GetPSObjectPropertySafe(ddgResult, "ConditionalCustomAttribute15"));

                    result.Add(ddg);
                }

                // When the cmdlet returns nothing, the loop adds no entries and an empty array is
                // returned.
                return result.ToArray();
            }
            finally
            {
                // This runs even when OpenRunspace threw, in which case runspace is still null
                // when it is passed here.
                CloseRunspace(runspace);
            }
        }
        /// <summary>
        /// Creates the group in two commands and returns the distinguished name taken from the
        /// first one. IncludedRecipients "AllRecipients" combined with ConditionalCustomAttribute1
        /// = organizationId limits membership to recipients whose CustomAttribute1 holds that
        /// organization id. The second command needs the DN from the first, so the two calls must
        /// stay in this order.
        /// </summary>
        public string CreateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
        {
            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();
                string containerPath = ConvertADPathToCanonicalName(organizationDistinguishedName);
                var cmd = new Command("New-DynamicDistributionGroup");
                cmd.Parameters.Add("Name", group.Name);
                cmd.Parameters.Add("DisplayName", group.DisplayName);
                // An empty Alias falls back to Name. For example, Name "Sales" with Alias ""
                // creates the alias "Sales".
                cmd.Parameters.Add("Alias", !string.IsNullOrEmpty(group.Alias) ? group.Alias : group.Name);
                cmd.Parameters.Add("OrganizationalUnit", containerPath);
                cmd.Parameters.Add("IncludedRecipients", "AllRecipients");
                cmd.Parameters.Add("ConditionalCustomAttribute1", organizationId);

                var results = ExecuteShellCommand(runspace, cmd);
                // The new group's DN is extracted from the New- output, because the follow-up Set-
                // command uses it as the Identity.
                string ddgDistinguishedName = GetResultObjectDN(results, false);

                // The group's own CustomAttribute1 is stamped with the organization id, separately
                // from the conditional filter that applies to members. EmailAddressPolicyEnabled
                // is set to false so the primary address given below is not overridden by an
                // address policy.
                var cmd2 = new Command("Set-DynamicDistributionGroup");
                cmd2.Parameters.Add("Identity", ddgDistinguishedName);
                cmd2.Parameters.Add("CustomAttribute1", organizationId);
                cmd2.Parameters.Add("EmailAddressPolicyEnabled", false);
                // The same address is used for both PrimarySmtpAddress and WindowsEmailAddress.
                // When it is empty, neither parameter is sent and the address Exchange assigned on
                // creation stays in place.
                if (!string.IsNullOrEmpty(group.PrimaryEmailAddress))
                {
                    cmd2.Parameters.Add("PrimarySmtpAddress", group.PrimaryEmailAddress);
                    cmd2.Parameters.Add("WindowsEmailAddress", group.PrimaryEmailAddress);
                }

                if (!string.IsNullOrEmpty(group.ManagedBy))
                {
                    cmd2.Parameters.Add("ManagedBy", group.ManagedBy);
                }

                // If this call throws, the group from the first command already exists and the
                // exception reaches the caller. A successful run returns the DN from the first
                // step.
                ExecuteShellCommand(runspace, cmd2);

                return ddgDistinguishedName;
            }
            finally
            {
                CloseRunspace(runspace);
            }
        }
        /// <summary>
        /// Sends a single Set- command addressed by group.Identity, which is the value
        /// GetDynamicDistributionGroups filled in. Name, DisplayName, Notes,
        /// HiddenFromAddressListsEnabled and ManagedBy are always sent. Alias and the filter fields
        /// are sent only when non-empty, so blanking them on the object never clears them in
        /// Exchange.
        /// </summary>
        public bool UpdateDynamicDistributionGroup(string organizationId, string organizationDistinguishedName, ExchangeDynamicDistributionGroup group)
        {
            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();
                var cmd = new Command("Set-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Identity);
                cmd.Parameters.Add("Name", group.Name);
                cmd.Parameters.Add("DisplayName", group.DisplayName);
                // An empty Alias is left out entirely, which keeps the stored alias as it was.
                if (!string.IsNullOrEmpty(group.Alias))
                {
                    cmd.Parameters.Add("Alias", group.Alias);
                }

                // A null Notes is sent as an empty string, so null and "" both clear the stored
                // notes.
                cmd.Parameters.Add("Notes", group.Notes ?? string.Empty);
                cmd.Parameters.Add("HiddenFromAddressListsEnabled", group.HiddenFromAddressListsEnabled);

                // An empty manager is sent as null, so saving without a manager clears the stored one.
                cmd.Parameters.Add("ManagedBy", string.IsNullOrEmpty(group.ManagedBy) ? null : group.ManagedBy);
                // An empty value does not clear a condition. For example, ConditionalDepartment ""
                // leaves the stored department filter unchanged, because the parameter is never
                // added.
                if (!string.IsNullOrEmpty(group.IncludedRecipients)) cmd.Parameters.Add("IncludedRecipients", group.IncludedRecipients);
                if (!string.IsNullOrEmpty(group.ConditionalStateOrProvince)) cmd.Parameters.Add("ConditionalStateOrProvince", group.ConditionalStateOrProvince);
                if (!string.IsNullOrEmpty(group.ConditionalCompany)) cmd.Parameters.Add("ConditionalCompany", group.ConditionalCompany);
                if (!string.IsNullOrEmpty(group.ConditionalDepartment)) cmd.Parameters.Add("ConditionalDepartment", group.ConditionalDepartment);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute1)) cmd.Parameters.Add("ConditionalCustomAttribute1", group.ConditionalCustomAttribute1);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute2)) cmd.Parameters.Add("ConditionalCustomAttribute2", group.ConditionalCustomAttribute2);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute3)) cmd.Parameters.Add("ConditionalCustomAttribute3", group.ConditionalCustomAttribute3);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute4)) cmd.Parameters.Add("ConditionalCustomAttribute4", group.ConditionalCustomAttribute4);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute5)) cmd.Parameters.Add("ConditionalCustomAttribute5", group.ConditionalCustomAttribute5);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute6)) cmd.Parameters.Add("ConditionalCustomAttribute6", group.ConditionalCustomAttribute6);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute7)) cmd.Parameters.Add("ConditionalCustomAttribute7", group.ConditionalCustomAttribute7);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute8)) cmd.Parameters.Add("ConditionalCustomAttribute8", group.ConditionalCustomAttribute8);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute9)) cmd.Parameters.Add("ConditionalCustomAttribute9", group.ConditionalCustomAttribute9);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute10)) cmd.Parameters.Add("ConditionalCustomAttribute10", group.ConditionalCustomAttribute10);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute11)) cmd.Parameters.Add("ConditionalCustomAttribute11", group.ConditionalCustomAttribute11);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute12)) cmd.Parameters.Add("ConditionalCustomAttribute12", group.ConditionalCustomAttribute12);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute13)) cmd.Parameters.Add("ConditionalCustomAttribute13", group.ConditionalCustomAttribute13);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute14)) cmd.Parameters.Add("ConditionalCustomAttribute14", group.ConditionalCustomAttribute14);
                if (!string.IsNullOrEmpty(group.ConditionalCustomAttribute15)) cmd.Parameters.Add("ConditionalCustomAttribute15", group.ConditionalCustomAttribute15);

                var results = ExecuteShellCommand(runspace, cmd);

                // Returns true whenever ExecuteShellCommand returns, without looking at the cmdlet
                // output.
                return true;
            }
            finally
            {
                CloseRunspace(runspace);
            }
        }

        /// <summary>
        /// Reads the group's Guid, DisplayName and MailTip through the PSObject helpers GetGuid and
        /// GetString. Returns null both when no group matches and when any exception occurs.
        /// </summary>
        public ExchangeDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(string identity)
        {
            ExchangeLog.LogStart(nameof(GetDynamicDistributionGroupMailTip));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", identity);

                // Only the first returned object is used, and an empty result gives null.
                var ddgResult = ExecuteShellCommand(runspace, cmd).FirstOrDefault();
                if (ddgResult == null)
                {
                    return null;
                }

                var dg = new ExchangeDynamicDistributionGroupMailTip
                {
                    Id = ddgResult.GetGuid("Guid"),
                    DisplayName = ddgResult.GetString("DisplayName"),
                    MailTip = ddgResult.GetString("MailTip")
                };
                return dg;
            }
            catch (Exception ex)
            {
                // Every failure, including a failure to open the runspace, is logged and turned
                // into null, so a caller cannot tell an error from a missing group.
                ExchangeLog.LogError(nameof(GetDynamicDistributionGroupMailTip), ex);
                return null;
            }
            finally
            {
                CloseRunspace(runspace);

                // LogEnd sits in finally so that each LogStart is paired with it, including the
                // early return of null.
                ExchangeLog.LogEnd(nameof(GetDynamicDistributionGroupMailTip));
            }
        }

        /// <summary>
        /// Sets the MailTip on the group identified by its Guid string, with Confirm false so no
        /// confirmation is requested. Errors reported by the cmdlet are scanned for the message
        /// about 175 displayed characters. That error is thrown and then rethrown to the caller,
        /// while any other reported error is ignored and the method still returns true.
        /// </summary>
        public bool UpdateDynamicDistributionGroupMailTip(ExchangeDynamicDistributionGroupMailTip group)
        {
            ExchangeLog.LogStart(nameof(UpdateDynamicDistributionGroupMailTip));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Set-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Id.ToString());
                cmd.Parameters.Add("Confirm", false);
                cmd.Parameters.Add("MailTip", group.MailTip);

                // This overload hands back cmdlet errors through errors, which the code then
                // inspects itself.
                ExecuteShellCommand(runspace, cmd, out var errors);

                if (errors.Length > 0)
                {
                    foreach (var error in errors)
                    {
                        // The check is a case-insensitive substring match, so an error text
                        // containing "A MailTip can't exceed 175 displayed characters" in any
                        // casing is thrown.
                        if (error.ToString().Contains("a mailtip can't exceed 175 displayed characters", StringComparison.OrdinalIgnoreCase)) {
                            throw new Exception(error.ToString());
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(UpdateDynamicDistributionGroupMailTip), ex);
                // The same text check lets the length error escape whether it came from the loop
                // above or straight from the shell. Any other exception is logged and leads to the
                // return of false.
                if (ex.Message.Contains("a mailtip can't exceed 175 displayed characters", StringComparison.OrdinalIgnoreCase))
                {
                    throw;
                }
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(UpdateDynamicDistributionGroupMailTip));
            }

            // This line is reached only after an exception was swallowed by the catch block.
            return false;
        }

        /// <summary>
        /// Reads DisplayName, the accept and reject sender lists, and
        /// RequireSenderAuthenticationEnabled for one group. Returns null when no group matches or
        /// when any exception occurs.
        /// </summary>
        public ExchangeDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(string identity)
        {
            ExchangeLog.LogStart(nameof(GetDynamicDistributionGroupDeliveryManagement));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", identity);

                var ddgResult = ExecuteShellCommand(runspace, cmd).FirstOrDefault();
                if (ddgResult == null)
                {
                    return null;
                }

                // Both sender lists are resolved by GetDynamicDistributionGroupAccounts using the
                // runspace that is still open. The initializer therefore has to run inside the try
                // block, before finally closes that runspace.
                var dg = new ExchangeDynamicDistributionGroupDeliveryManagement
                {
                    Id = ddgResult.GetGuid("Guid"),
                    DisplayName = ddgResult.GetString("DisplayName"),
                    AcceptAccounts = GetDynamicDistributionGroupAccounts(runspace, ddgResult, "AcceptMessagesOnlyFromSendersOrMembers").ToList(),
                    RejectAccounts = GetDynamicDistributionGroupAccounts(runspace, ddgResult, "RejectMessagesFromSendersOrMembers").ToList(),
                    RequireSenderAuthenticationEnabled = ddgResult.GetBool("RequireSenderAuthenticationEnabled")
                };
                return dg;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(GetDynamicDistributionGroupDeliveryManagement), ex);
                return null;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(GetDynamicDistributionGroupDeliveryManagement));
            }
        }

        /// <summary>
        /// Writes RequireSenderAuthenticationEnabled together with the full accept and reject lists
        /// as arrays of AccountName. The lists sent replace the stored ones rather than being
        /// merged with them. Any error is logged and rethrown.
        /// </summary>
        public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeDynamicDistributionGroupDeliveryManagement group)
        {
            ExchangeLog.LogStart(nameof(UpdateDynamicDistributionGroupDeliveryManagement));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();
                var cmd = new Command("Set-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Id.ToString());
                cmd.Parameters.Add("Confirm", false);
                cmd.Parameters.Add("RequireSenderAuthenticationEnabled", group.RequireSenderAuthenticationEnabled);
                // AcceptAccounts and RejectAccounts must not be null, because Enumerable.Select
                // throws on a null source and that exception is then logged and rethrown.
                cmd.Parameters.Add("AcceptMessagesOnlyFromSendersOrMembers", group.AcceptAccounts.Select(x => x.AccountName).ToArray());
                cmd.Parameters.Add("RejectMessagesFromSendersOrMembers", group.RejectAccounts.Select(x => x.AccountName).ToArray());

                ExecuteShellCommand(runspace, cmd, out var errors);

                // All reported errors are joined into one exception message. For example, two
                // errors "A" and "B" give the message "A. B".
                if (errors.Length > 0)
                {
                    throw new Exception(string.Join(". ", errors.Select(e => e.ToString())));
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(UpdateDynamicDistributionGroupDeliveryManagement), ex);
                // A bare throw keeps the original stack trace for the caller after logging.
                throw;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(UpdateDynamicDistributionGroupDeliveryManagement));
            }
        }

        /// <summary>
        /// Returns the group's send-on-behalf and send-as accounts, or null when no group matches
        /// or when any exception occurs. Send-on-behalf accounts are derived from the returned
        /// object, while send-as accounts are looked up with organizationId and the group's Name.
        /// </summary>
        public ExchangeDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(string organizationId, string identity)
        {
            ExchangeLog.LogStart(nameof(GetDynamicDistributionGroupDelegation));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", identity);

                var ddgResult = ExecuteShellCommand(runspace, cmd).FirstOrDefault();
                if (ddgResult == null)
                {
                    return null;
                }

                // Name is captured here because GetSendAsAccounts is keyed by the group name
                // rather than by its Guid.
                var name = ddgResult.GetString("Name");

                var dg = new ExchangeDynamicDistributionGroupDelegation
                {
                    Id = ddgResult.GetGuid("Guid"),
                    DisplayName = ddgResult.GetString("DisplayName"),
                    SendOnBehalf = GetSendOnBehalfAccounts(runspace, ddgResult).ToList(),
                    SendAs = GetSendAsAccounts(runspace, organizationId, name).ToList()
                };
                return dg;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(GetDynamicDistributionGroupDelegation), ex);
                return null;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(GetDynamicDistributionGroupDelegation));
            }
        }

        /// <summary>
        /// Looks the group up again by Guid to get its Name, and returns false if no group matches.
        /// It then reads the current send-as accounts and passes them, with the desired account
        /// names, to SetSendAsPermissions. Only after that does it set GrantSendOnBehalfTo, so if
        /// the final Set- fails, the send-as step has already run. Any other error is logged and
        /// rethrown.
        /// </summary>
        public bool UpdateDynamicDistributionGroupDelegation(string organizationId, ExchangeDynamicDistributionGroupDelegation group)
        {
            ExchangeLog.LogStart(nameof(UpdateDynamicDistributionGroupDelegation));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Id.ToString());

                var ddgResult = ExecuteShellCommand(runspace, cmd).FirstOrDefault();
                if (ddgResult == null)
                {
                    // A missing group is reported as false rather than as an exception, unlike the
                    // other failures in this method.
                    return false;
                }

                var name = ddgResult.GetString("Name");

                var accounts = GetSendAsAccounts(runspace, organizationId, name);

                // SetSendAsPermissions receives both the current accounts and the desired
                // AccountName list, in the same open runspace.
                SetSendAsPermissions(runspace, accounts, name, group.SendAs.Select(x => x.AccountName).ToArray());

                var cmd2 = new Command("Set-DynamicDistributionGroup");
                cmd2.Parameters.Add("Identity", group.Id.ToString());
                // GrantSendOnBehalfTo receives whatever SetSendOnBehalfAccounts builds from the
                // desired names, built in the same runspace before the command runs.
                cmd2.Parameters.Add("GrantSendOnBehalfTo", SetSendOnBehalfAccounts(runspace, group.SendOnBehalf.Select(x => x.AccountName).ToArray()));
                cmd2.Parameters.Add("Confirm", false);

                ExecuteShellCommand(runspace, cmd2, out var errors);

                if (errors.Length > 0)
                {
                    throw new Exception(string.Join(". ", errors.Select(e => e.ToString())));
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(UpdateDynamicDistributionGroupDelegation), ex);
                throw;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(UpdateDynamicDistributionGroupDelegation));
            }
        }

        /// <summary>
        /// Reads moderation settings for one group. ModeratedBy and the bypass list are resolved
        /// through GetDynamicDistributionGroupAccounts in the open runspace, and the result is null
        /// when no group matches or when any exception occurs.
        /// </summary>
        public ExchangeDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(string identity)
        {
            ExchangeLog.LogStart(nameof(GetDynamicDistributionGroupMessageApproval));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", identity);

                var ddgResult = ExecuteShellCommand(runspace, cmd).FirstOrDefault();
                if (ddgResult == null)
                {
                    return null;
                }

                // SendModerationNotifications is read with GetEnum, which is given the enum's
                // default (zero) value as its fallback.
                var dg = new ExchangeDynamicDistributionGroupMessageApproval
                {
                    Id = ddgResult.GetGuid("Guid"),
                    DisplayName = ddgResult.GetString("DisplayName"),
                    ModeratedBy = GetDynamicDistributionGroupAccounts(runspace, ddgResult, "ModeratedBy"),
                    BypassModerationFromSendersOrMembers = GetDynamicDistributionGroupAccounts(runspace, ddgResult, "BypassModerationFromSendersOrMembers"),
                    ModerationEnabled = ddgResult.GetBool("ModerationEnabled"),
                    SendModerationNotifications = ddgResult.GetEnum<ExchangeDynamicDistributionGroupTransportModerationNotificationFlags>("SendModerationNotifications", default(ExchangeDynamicDistributionGroupTransportModerationNotificationFlags))
                };
                return dg;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(GetDynamicDistributionGroupMessageApproval), ex);
                return null;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(GetDynamicDistributionGroupMessageApproval));
            }
        }

        /// <summary>
        /// Writes ModerationEnabled, the full moderator and bypass lists as AccountName arrays, and
        /// the notification setting. Any reported error is joined into one exception that is logged
        /// and rethrown.
        /// </summary>
        public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeDynamicDistributionGroupMessageApproval group)
        {
            ExchangeLog.LogStart(nameof(UpdateDynamicDistributionGroupMessageApproval));

            Runspace runspace = null;
            try
            {
                runspace = OpenRunspace();
                var cmd = new Command("Set-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Id.ToString());
                cmd.Parameters.Add("Confirm", false);
                cmd.Parameters.Add("ModerationEnabled", group.ModerationEnabled);
                // Both lists must not be null, because Select throws on a null source. Whatever
                // they hold replaces the stored lists.
                cmd.Parameters.Add("ModeratedBy", group.ModeratedBy.Select(x => x.AccountName).ToArray());
                cmd.Parameters.Add("BypassModerationFromSendersOrMembers", group.BypassModerationFromSendersOrMembers.Select(x => x.AccountName).ToArray());
                // The enum is sent by its ToString name, so the enum's member names must match the
                // values the cmdlet accepts.
                cmd.Parameters.Add("SendModerationNotifications", group.SendModerationNotifications.ToString());

                ExecuteShellCommand(runspace, cmd, out var errors);

                if (errors.Length > 0)
                {
                    throw new Exception(string.Join(". ", errors.Select(e => e.ToString())));
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(nameof(UpdateDynamicDistributionGroupMessageApproval), ex);
                throw;
            }
            finally
            {
                CloseRunspace(runspace);

                ExchangeLog.LogEnd(nameof(UpdateDynamicDistributionGroupMessageApproval));
            }
        }
    }
}
