/*
 * Reads and updates the delivery management, delegation and message approval settings of a dynamic
 * distribution group in Exchange Online. It builds runspace commands and runs them through an
 * executor created from the caller's credentials. Every public method opens its own executor with
 * a using declaration, so it is disposed when the method returns. Each method logs start and end,
 * and logs then rethrows any exception. Reads use Get-DynamicDistributionGroup, either typed with
 * includers that fill account properties or untyped with fields read by name. Updates issue
 * Set-DynamicDistributionGroup, and the delegation update also sends Add-RecipientPermission and
 * Remove-RecipientPermission for the Send As rights computed from
 * GetDynamicDistributionGroupDelegationSendAs.
 */
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using static System.String;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Group - Dynamic Distribution Group - Delivery Management

        /// <summary>
        /// Returns the first object of the typed Get-DynamicDistributionGroup result, or null when
        /// nothing comes back; AcceptAccounts and RejectAccounts are filled through the account
        /// includer.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Get ExchangeOnline Dynamic Distribution Group DeliveryManagement");
            using var executor = GetRunspaceExecutor(credentials);
            try
            {
                // The includer is built on the same executor as the command, so one instance can
                // serve both included properties.
                var accountIncluder = new ExchangeOnlineAccountIncluder(executor);

                var action = new EoRunspaceCommand<ExchangeOnlineDynamicDistributionGroupDeliveryManagement>("Get-DynamicDistributionGroup")
                    .AddIdentity(identity)
                    .IncludeProperty(x => x.AcceptAccounts, accountIncluder)
                    .IncludeProperty(x => x.RejectAccounts, accountIncluder)
                ;
                return executor.Execute(action).FirstOrDefault();
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"GetDynamicDistributionGroupDeliveryManagement. Error on parsing dynamic distribution group. Message:'{ex}'", ex);
                // A bare throw keeps the original stack trace, and the finally block still writes
                // the end log entry.
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Get ExchangeOnline Dynamic Distribution Group DeliveryManagement");
            }
        }

        /// <summary>
        /// Overwrites the sender authentication flag and both accept and reject lists with the
        /// values on group, sending each list as an array of account ids; if either list is null,
        /// Select throws before anything is executed, and the exception is logged and rethrown.
        /// </summary>
        public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group)
        {
            ExchangeOnlineLog.LogStart("Update ExchangeOnline Dynamic Distribution Group DeliveryManagement");
            using var executor = GetRunspaceExecutor(credentials);
            try
            {
                var action = new EoRunspaceCommand("Set-DynamicDistributionGroup")
                    .AddIdentity(group.Id.ToString())
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, bool>(x => x.RequireSenderAuthenticationEnabled, group.RequireSenderAuthenticationEnabled)
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, List<ExchangeOnlineAccount>>(x => x.AcceptAccounts, group.AcceptAccounts.Select(x => x.Id).ToArray())
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, List<ExchangeOnlineAccount>>(x => x.RejectAccounts, group.RejectAccounts.Select(x => x.Id).ToArray())
                    .AddParameter("Confirm", false);

                executor.Execute(action);

                // True is returned whenever Execute does not throw, so failures reach the caller
                // as exceptions and never as false.
                return true;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"UpdateDynamicDistributionGroupDeliveryManagement. Error on updating dynamic distribution group. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Update ExchangeOnline Dynamic Distribution Group DeliveryManagement");
            }
        }

        #endregion

        #region Group - Dynamic Distribution Group - Delegation

        /// <summary>
        /// Builds the result in three queries: an untyped read for Guid and DisplayName, the Send
        /// As trustees through the shared helper, and the Send On Behalf delegates through a
        /// script. If the group is not found, null is returned before the second and third queries
        /// run.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Get ExchangeOnline Dynamic Distribution Group Delegation");
            var result = new ExchangeOnlineDynamicDistributionGroupDelegation();
            using var executor = GetRunspaceExecutor(credentials);
            try
            {
                var action = new EoRunspaceCommand("Get-DynamicDistributionGroup");
                action.AddParameter(IdentityParameter, identity);
                var retObject = executor.Execute(action).FirstOrDefault();
                if (retObject == null)
                {
                    // The finally block still logs the end on this early return.
                    return null;
                }
                result.Id = retObject.GetGuid("Guid");
                result.DisplayName = retObject.GetString("DisplayName");
                result.SendAs = GetDynamicDistributionGroupDelegationSendAs(executor, identity);
                // Selects GrantSendOnBehalfTo and runs Get-Recipient on the selected values, so
                // the output can be mapped to ExchangeOnlineAccount objects instead of raw
                // identity values.
                var getRecipientPermissions = new EoRunspaceScript("Get-DynamicDistributionGroup")
                    .AddIdentity(identity)
                    .Select("GrantSendOnBehalfTo")
                    .AddOnResultCommand("Get-Recipient");
                result.SendOnBehalf = executor.Execute<ExchangeOnlineAccount>(getRecipientPermissions).ToList();

                return result;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"GetDynamicDistributionGroupDelegation. Error on parsing dynamic distribution group. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Get ExchangeOnline Dynamic Distribution Delegation");
            }
        }

        /// <summary>
        /// Обновить параметры группы
        /// </summary>
        public bool UpdateDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDelegation group)
        {
            ExchangeOnlineLog.LogStart("Update ExchangeOnline Dynamic Distribution Group Delegation");
            using var executor = GetRunspaceExecutor(credentials);
            try
            {
                // Reads the current Send As trustees by the group's Guid before anything changes.
                // The add and remove sets compare Id values ignoring case. For example, current
                // {a, B} against requested {b, c} adds c, removes a and leaves B untouched.
                var sendAsOldSettings = GetDynamicDistributionGroupDelegationSendAs(executor, group.Id.ToString());
                //determin differences - add
                var recipientPermissionToAdd = group.SendAs
                    .Where(x => sendAsOldSettings.All(z => z.Id.ToLowerInvariant() != x.Id.ToLowerInvariant()));
                //determin differences - remove
                var recipientPermissionToRemove = sendAsOldSettings
                    .Where(x => group.SendAs.All(z => z.Id.ToLowerInvariant() != x.Id.ToLowerInvariant()));
                // Both queries are deferred, so they are evaluated while these loops enumerate
                // them; a null group.SendAs throws here. Additions run before removals, and each
                // trustee is a separate call, so an exception partway leaves the earlier calls
                // applied.
                foreach (var item in recipientPermissionToAdd)
                {
                    var addRecipientPermissions = new EoRunspaceScript("Add-RecipientPermission")
                        .AddIdentity(group.Id.ToString())
                        .AddParameter("AccessRights", "SendAs")
                        .AddParameter("Trustee", item.Id)
                        .AddConfirm();
                    // AddConfirm is applied to every permission script, in the same way Confirm
                    // false is passed on the Set commands.
                    executor.Execute(addRecipientPermissions);
                }
                foreach (var item in recipientPermissionToRemove)
                {
                    var removeRecipientPermissions = new EoRunspaceScript("Remove-RecipientPermission")
                        .AddIdentity(group.Id.ToString())
                        .AddParameter("AccessRights", "SendAs")
                        .AddParameter("Trustee", item.Id)
                        .AddConfirm();
                    executor.Execute(removeRecipientPermissions);
                }

                // Unlike Send As, Send On Behalf is not diffed: the whole list of ids is sent in
                // one Set call. When SendOnBehalf is null, the null-conditional operator passes
                // null as the parameter value.
                var action = new EoRunspaceCommand("Set-DynamicDistributionGroup")
                    .AddIdentity(group.Id.ToString())
                    .AddParameter("GrantSendOnBehalfTo", group.SendOnBehalf?.Select(x => x.Id).ToList())
                    .AddParameter("Confirm", false);

                executor.Execute(action);

                // As in the other update, true only signals that no call threw.
                return true;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"UpdateDynamicDistributionGroupDelegation. Error on updating dynamic distribution group mailTip. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Update ExchangeOnline Dynamic Distribution Group Delegation");
            }
        }

        #endregion



        #region Group - Dynamic Distribution Group - Message Approval

        /// <summary>
        /// Returns null when the typed read finds no group. Otherwise it adds
        /// SendModerationNotifications from a second, untyped read of the same identity.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Get ExchangeOnline Dynamic Distribution Group MessageApproval");
            using var executor = GetRunspaceExecutor(credentials);
            try
            {
                var accountIncluder = new ExchangeOnlineAccountIncluder(executor);
                // ModeratedBy and BypassModerationFromSendersOrMembers are resolved to accounts
                // through the includer, which shares this method's executor.
                var action = new EoRunspaceCommand<ExchangeOnlineDynamicDistributionGroupMessageApproval>("Get-DynamicDistributionGroup")
                    .AddIdentity(identity)
                    .IncludeProperty(x => x.ModeratedBy, accountIncluder)
                    .IncludeProperty(x => x.BypassModerationFromSendersOrMembers, accountIncluder);

                var result = executor.Execute(action).FirstOrDefault();
                if (result == null)
                {
                    return null;
                }
                // The second query only runs once the first has found the group.
                // SendModerationNotifications is read by name from the raw record, and GetEnum is
                // given Never as the fallback value.
                var coreActionIfOtherPropertiesAreNotSupproted = new EoRunspaceCommand("Get-DynamicDistributionGroup")
                    .AddParameter(IdentityParameter, identity);
                var coreRecord = executor.Execute(coreActionIfOtherPropertiesAreNotSupproted).FirstOrDefault();
                result.SendModerationNotifications = coreRecord.GetEnum("SendModerationNotifications"
                    , ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags.Never);
                return result;
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError($"GetDynamicDistributionGroupMessageApproval. Error on parsing dynamic distribution group. Message:'{ex}'", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Get ExchangeOnline Dynamic Distribution Group MessageApproval");
            }
        }

        #endregion
    }
}
