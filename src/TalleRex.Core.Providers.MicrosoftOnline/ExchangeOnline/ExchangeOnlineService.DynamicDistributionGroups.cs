/*
 * Reads, creates, updates and removes Exchange Online dynamic distribution groups and their mail
 * tips by building PowerShell cmdlet commands and running them through a runspace executor that
 * each method opens from the given credentials and disposes when it is done. Read methods map the
 * returned PSObjects, by property name, onto result objects. Creation is two steps: a command
 * built by a helper shared with update, then a follow-up call keyed by the new group's Guid. Each
 * method writes start and end log entries around its work, and logs then rethrows failures.
 */
using System;
using System.Data;
using System.Management.Automation;

using NodaTime;

using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using System.Linq;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System.Collections.Generic;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService
    {
        /// <inheritdoc />
        public ExchangeOnlineDynamicDistributionGroup[] GetExchangeOnlineDynamicDistributionGroups(ExchangeOnlineCredentials credentials, string identity = null)
        {
            ExchangeOnlineLog.LogStart($"Get ExchangeOnline Dynamic Distribution Groups");
            var exchangeOnlineDynamicDistributionGroups = new List<ExchangeOnlineDynamicDistributionGroup>();
            // The executor is created before the try, so if opening it fails, the exception leaves
            // this method with no error entry and no LogEnd call.
            using (var rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Get-DynamicDistributionGroup");

                    // A null or empty identity adds no Identity parameter, so the cmdlet runs
                    // unfiltered and every group it returns is mapped.
                    if (!string.IsNullOrEmpty(identity))
                    {
                        command.AddParameter(IdentityParameter, identity);
                    }

                    var result = rsExecutor.Execute(command);

                    // A null result falls through to an empty array, so callers get zero groups
                    // rather than null.
                    if (result != null)
                    {
                        foreach (var psObject in result)
                        {
                            // Each object is parsed in its own try, so one bad record is logged
                            // and skipped. For example, if three objects come back and the second
                            // throws, the array holds the first and third.
                            try
                            {
                                var exchangeOnlineDynamicDistributionGroup = new ExchangeOnlineDynamicDistributionGroup();

                                // Property names must match the cmdlet's output names exactly. For
                                // example, the output's PrimarySmtpAddress fills
                                // PrimaryEmailAddress below.
                                exchangeOnlineDynamicDistributionGroup.Id = psObject.GetGuid("Guid");
                                exchangeOnlineDynamicDistributionGroup.Identity = psObject.GetString(IdentityParameter);
                                exchangeOnlineDynamicDistributionGroup.Name = psObject.GetString("Name");
                                exchangeOnlineDynamicDistributionGroup.DisplayName = psObject.GetString("DisplayName");
                                exchangeOnlineDynamicDistributionGroup.Alias = psObject.GetString("Alias");
                                exchangeOnlineDynamicDistributionGroup.PrimaryEmailAddress = psObject.GetString("PrimarySmtpAddress");
                                exchangeOnlineDynamicDistributionGroup.Notes = psObject.GetString("Notes");
                                exchangeOnlineDynamicDistributionGroup.ManagedBy = psObject.GetString("ManagedBy");
                                exchangeOnlineDynamicDistributionGroup.IncludedRecipients = psObject.GetString("IncludedRecipients");
                                exchangeOnlineDynamicDistributionGroup.HiddenFromAddressListsEnabled = psObject.GetBool("HiddenFromAddressListsEnabled");

                                // The fifteen ConditionalCustomAttribute values and the state,
                                // company and department filters are all read through the same
                                // multi-valued helper with the same flag.
                                exchangeOnlineDynamicDistributionGroup.ConditionalStateOrProvince = this.GetMultiValuedProperty(psObject, "ConditionalStateOrProvince", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCompany = this.GetMultiValuedProperty(psObject, "ConditionalCompany", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalDepartment = this.GetMultiValuedProperty(psObject, "ConditionalDepartment", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute1 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute1", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute2 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute2", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute3 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute3", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute4 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute4", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute5 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute5", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute6 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute6", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute7 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute7", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute8 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute8", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute9 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute9", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute10 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute10", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute11 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute11", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute12 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute12", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute13 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute13", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute14 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute14", true);
                                exchangeOnlineDynamicDistributionGroup.ConditionalCustomAttribute15 = this.GetMultiValuedProperty(psObject, "ConditionalCustomAttribute15", true);

                                exchangeOnlineDynamicDistributionGroups.Add(exchangeOnlineDynamicDistributionGroup);
                            }
                            catch (Exception ex)
                            {
                                // The error is logged and the loop continues, so a parse failure
                                // never fails the whole call.
                                ExchangeOnlineLog.LogError($"{nameof(this.GetExchangeOnlineDynamicDistributionGroups)}. Error on parsing dynamic distibution group. Message:'{ex}'", ex);
                            }
                        }
                    }

                    // A failure in the command itself, as opposed to a per-object parse error, is
                    // caught below.
                    return exchangeOnlineDynamicDistributionGroups.ToArray();
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError($"{nameof(GetExchangeOnlineDynamicDistributionGroups)}. Error on parsing dynamic distibution groups. Message:'{ex}'", ex);
                    throw;
                }
                finally
                {
                    // This runs on a normal return and after a rethrow alike, so each start entry
                    // is matched once the try has been entered.
                    ExchangeOnlineLog.LogEnd($"Get ExchangeOnline Dynamic Distribution Groups");
                }
            }
        }

        /// <inheritdoc />
        public string CreateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group)
        {
            ExchangeOnlineLog.LogStart($"Create ExchangeOnline Dynamic Distribution Groups");

            // Here the try encloses the using, so a failure while opening the executor is also
            // logged and LogEnd still runs.
            try
            {
                using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
                {
                    // Passing false here and true in the update method lets both share one command
                    // builder.
                    var command = BuildDynamicDistributionGroupCreateUpdateCommand(group, false);

                    // Only the first returned object is read. Any further objects are ignored.
                    var result = rsExecutor.Execute(command).FirstOrDefault();
                    // When the cmdlet returns nothing, the follow-up step is skipped and an empty
                    // string is returned instead of a Guid. Callers must treat the empty string as
                    // "nothing created".
                    if (result == null)
                    {
                        return string.Empty;
                    }

                    // The Guid is kept as a string because it is both the key for the follow-up
                    // call and the method's return value.
                    var guid = result.GetString("Guid");

                    // This step must come after creation because it needs the new Guid. If it
                    // throws, the group already exists, but the caller gets the exception and no
                    // Guid.
                    this.AddAdditionalParametersOnCreationOfDynamicDistributionGroup(credentials, guid, group);

                    return guid;
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"{nameof(CreateExchangeOnlineDynamicDistributionGroup)}. Error on creatuin dynamic distibution group. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd($"Create ExchangeOnline Dynamic Distribution Groups");
            }
        }

        /// <inheritdoc />
        public bool UpdateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group)
        {
            ExchangeOnlineLog.LogStart($"Update ExchangeOnline Dynamic Distribution Groups");

            try
            {
                using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
                {
                    // The flag is true here, so the shared builder produces the update form of the
                    // command.
                    var command = BuildDynamicDistributionGroupCreateUpdateCommand(group, true);

                    rsExecutor.Execute(command);

                    // Any run that does not throw counts as success. Failures are rethrown, so
                    // this method never returns false.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, only the exception object is logged, with no
                // method-name message.
                ExchangeOnlineLog.LogError(ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd($"Update ExchangeOnline Dynamic Distribution Groups");
            }
        }

        /// <inheritdoc />
        public bool RemoveExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart($"Remove Dynamic Distribution Group");
            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Remove-DynamicDistributionGroup");
                    command.AddParameter(IdentityParameter, identity);
                    // Confirm is set to false so the cmdlet does not stop to ask for confirmation.
                    command.AddParameter("Confirm", false);

                    rsExecutor.Execute(command);
                    return true;
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError($"{nameof(this.RemoveExchangeOnlineDynamicDistributionGroup)}. Error on removing dynamic distribution group. Message:'{ex}'", ex);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Remove Dynamic Distribution Group");
                }
            }
        }

        /// <inheritdoc />
        public ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart($"Get ExchangeOnline Dynamic Distribution Group MailTip");

            // This object is created before the lookup and is discarded when no group is found.
            var exchangeOnlineDynamicDistributionGroupMailTip = new ExchangeOnlineDynamicDistributionGroupMailTip();
            using (var rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Get-DynamicDistributionGroup");
                    command.AddParameter(IdentityParameter, identity);

                    // Only the first match is used if the identity resolves to more than one
                    // group.
                    var result = rsExecutor.Execute(command).FirstOrDefault();
                    // When no group is found, the method returns null rather than an empty
                    // mail-tip object, so callers must check for null.
                    if (result == null)
                    {
                        return null;
                    }

                    // Only these three properties are filled: Guid, DisplayName and MailTip.
                    exchangeOnlineDynamicDistributionGroupMailTip.Id = result.GetGuid("Guid");
                    exchangeOnlineDynamicDistributionGroupMailTip.DisplayName = result.GetString("DisplayName");
                    exchangeOnlineDynamicDistributionGroupMailTip.MailTip = result.GetString("MailTip");

                    return exchangeOnlineDynamicDistributionGroupMailTip;
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError($"{nameof(GetDynamicDistributionGroupMailTip)}. Error on parsing dynamic distribution group. Message:'{ex}'", ex);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Get ExchangeOnline Dynamic Distribution Group MailTip");
                }
            }
        }

        /// <inheritdoc />
        public bool UpdateDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMailTip group)
        {
            ExchangeOnlineLog.LogStart($"Update ExchangeOnline Dynamic Distribution Group MailTip");
            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Set-DynamicDistributionGroup");
                    // The group is addressed by its Guid, not by a name, so Id must already be
                    // set, for example from GetDynamicDistributionGroupMailTip.
                    command.AddParameter(IdentityParameter, group.Id.ToString());
                    command.AddParameter("Confirm", false);

                    // Only MailTip is sent. DisplayName on the passed object is not used by this
                    // command.
                    command.AddParameter("MailTip", group.MailTip);

                    rsExecutor.Execute(command);
                    // Returns true whenever the command does not throw. Errors are logged and
                    // rethrown, so false is never returned.
                    return true;

                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError($"{nameof(UpdateDynamicDistributionGroupMailTip)}. Error on updating dynamic distribution group mailTip. Message:'{ex}'", ex);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Update ExchangeOnline Dynamic Distribution Group MailTip");
                }
            }
        }
    }
}
