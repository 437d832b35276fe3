/*
 * Exposes transport rule and dynamic distribution group operations as remote calls. Each method
 * posts an anonymous object built from its arguments to a relative path under
 * MicrosoftOnlineServices, which EnviromentHelper.GetUri resolves, through the
 * SendPostRequestAsync that ServiceProxy provides. Every operation has a blocking method that
 * wraps the request in AsyncHelpers.RunSync, and most also have an awaitable Async variant that
 * sends the identical request. Every reply is handled the same way: a result whose IsSuccess is
 * false is turned into an exception by GetException and thrown, otherwise its Data is returned.
 * The methods keep no state of their own between calls.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client {
    /// <summary>
    /// The Microsoft Online service.
    /// </summary>
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy {

        #region TransportRule

        /// <summary>
        /// Sends the credentials and the rule as one body with the properties credentials and rule.
        /// The anonymous type takes its property names from the variable names, so renaming a
        /// parameter changes the request shape the server receives.
        /// </summary>
        public bool UpdateTransportRule(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule) {
            // RunSync makes the calling thread wait for the posted request, so this overload is
            // for callers that cannot await. The first type argument, bool, is the type Data is
            // read as, and object is the body type.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateTransportRule"), new { credentials, rule }));
            // Failure reaches the caller only as a thrown exception. A false return therefore
            // comes from the Data of a successful result, not from a failed request.
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateTransportRule, with the same path and body, so a change to one
        /// should be mirrored in the other.
        /// </summary>
        public async Task<bool> UpdateTransportRuleAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateTransportRule"), new { credentials, rule });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The rule is named only by its identity string, sent as the property identity beside the
        /// credentials. The identity is not checked here, so an empty or null value is passed on as
        /// is.
        /// </summary>
        public bool RemoveTransportRule(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveTransportRule"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveTransportRule, with the same path and the same two-property
        /// body.
        /// </summary>
        public async Task<bool> RemoveTransportRuleAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveTransportRule"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same body shape as RemoveTransportRule; only the path segment EnableTransportRule
        /// differs, and that segment alone selects the server operation.
        /// </summary>
        public bool EnableTransportRule(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableTransportRule"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of EnableTransportRule, sharing its path and body.
        /// </summary>
        public async Task<bool> EnableTransportRuleAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnableTransportRule"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Mirrors EnableTransportRule with the path segment DisableTransportRule; the credentials
        /// and identity body is unchanged.
        /// </summary>
        public bool DisableTransportRule(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableTransportRule"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of DisableTransportRule, sharing its path and body.
        /// </summary>
        public async Task<bool> DisableTransportRuleAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DisableTransportRule"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The priority goes to the server unchecked, so any int, including a negative one, is
        /// sent. For example, identity "R1" with priority 0 produces a body with the properties
        /// credentials, identity = "R1" and priority = 0.
        /// </summary>
        public bool UpdateTransportRulePriority(ExchangeOnlineCredentials credentials, string identity, int priority) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateTransportRulePriority"), new { credentials, identity, priority }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateTransportRulePriority, with the same three-property body.
        /// </summary>
        public async Task<bool> UpdateTransportRulePriorityAsync(ExchangeOnlineCredentials credentials, string identity, int priority) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateTransportRulePriority"), new { credentials, identity, priority });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        #endregion TransportRule

        #region DynamicDistributionGroup

        /// <summary>
        /// The first type argument makes Data an array of ExchangeOnlineDynamicDistributionGroup,
        /// which is returned as received, with no filtering or sorting here. Besides the
        /// credentials, only the identity string goes into the body.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroup[] GetExchangeOnlineDynamicDistributionGroups(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDynamicDistributionGroups"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetExchangeOnlineDynamicDistributionGroups, with the same path, body
        /// and array result.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroup[]> GetExchangeOnlineDynamicDistributionGroupsAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExchangeOnlineDynamicDistributionGroups"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Unlike the bool operations, this one reads Data as a string and returns whatever text
        /// the service placed there. The whole group object is sent under the property name group.
        /// </summary>
        public string CreateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateExchangeOnlineDynamicDistributionGroup"), new { credentials, group }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CreateExchangeOnlineDynamicDistributionGroup, returning the same
        /// string Data.
        /// </summary>
        public async Task<string> CreateExchangeOnlineDynamicDistributionGroupAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group) {
            var result = await this.SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateExchangeOnlineDynamicDistributionGroup"), new { credentials, group });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the full group object under the property group and returns the service's bool, as
        /// UpdateTransportRule does for rules.
        /// </summary>
        public bool UpdateExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateExchangeOnlineDynamicDistributionGroup"), new { credentials, group }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateExchangeOnlineDynamicDistributionGroup, with the same path and
        /// body.
        /// </summary>
        public async Task<bool> UpdateExchangeOnlineDynamicDistributionGroupAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroup group) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateExchangeOnlineDynamicDistributionGroup"), new { credentials, group });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Identifies the group by its identity string alone, in the same two-property body used by
        /// the transport rule removal.
        /// </summary>
        public bool RemoveExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveExchangeOnlineDynamicDistributionGroup"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveExchangeOnlineDynamicDistributionGroup.
        /// </summary>
        public async Task<bool> RemoveExchangeOnlineDynamicDistributionGroupAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveExchangeOnlineDynamicDistributionGroup"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Reads Data as a single ExchangeOnlineDynamicDistributionGroupMailTip object for the
        /// given identity and returns it unchanged.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupMailTip, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupMailTip"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetDynamicDistributionGroupMailTip, with the same path and result
        /// type.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroupMailTip> GetDynamicDistributionGroupMailTipAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupMailTip, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupMailTip"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The mail tip object travels under the property name group, taken from the parameter
        /// name, so that name is part of the request the server reads.
        /// </summary>
        public bool UpdateDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMailTip group) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupMailTip"), new { credentials, group }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateDynamicDistributionGroupMailTip, also sending the mail tip under
        /// the property group.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupMailTipAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMailTip group) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupMailTip"), new { credentials, group });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Follows the same get pattern as the mail tip, with Data read as
        /// ExchangeOnlineDynamicDistributionGroupDeliveryManagement.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupDeliveryManagement, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupDeliveryManagement"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetDynamicDistributionGroupDeliveryManagement.
        /// </summary>
        public async Task<ExchangeOnlineDynamicDistributionGroupDeliveryManagement> GetDynamicDistributionGroupDeliveryManagementAsync(ExchangeOnlineCredentials credentials, string identity) {
            var result = await this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupDeliveryManagement, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupDeliveryManagement"), new { credentials, identity });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the delivery management object under the property group and returns the service's
        /// bool.
        /// </summary>
        public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupDeliveryManagement"), new { credentials, group }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of UpdateDynamicDistributionGroupDeliveryManagement, with the same path
        /// and body.
        /// </summary>
        public async Task<bool> UpdateDynamicDistributionGroupDeliveryManagementAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group) {
            var result = await this.SendPostRequestAsync<bool, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDynamicDistributionGroupDeliveryManagement"), new { credentials, group });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Offered only as a blocking call, so a caller always waits on RunSync here. Data is read
        /// as ExchangeOnlineDynamicDistributionGroupDelegation and returned as received.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, string identity) {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ExchangeOnlineDynamicDistributionGroupDelegation, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDynamicDistributionGroupDelegation"), new { credentials, identity }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        #endregion DynamicDistributionGroup

    }

}
