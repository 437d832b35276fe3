/*
 * Client-side implementation of the policies controller contract, exposing typed Get and Save
 * calls for eight named policy types plus the Exchange-based hosted organization policy, and one
 * action that returns no value. Each method forwards straight to the inherited Post with a route
 * of the form Settings/Policies/HostedOrganizationPolicies/<MethodName>. Reads send the bare
 * userId as the body, while saves wrap userId and the policy in an anonymous object. Every
 * operation has two overloads, one plain and one that also forwards a nullable cancellation token
 * and timeout. The class keeps no state of its own, so calls may come in any order.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies
{
    using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

    /// <summary>
    /// Implementing IHostedOrganizationPoliciesController lets callers code against the controller
    /// interface and receive this proxy in its place. Adding a member to that interface therefore
    /// needs a matching pair of forwarding methods here, or the class stops compiling.
    /// </summary>
    public class HostedOrganizationPoliciesProxy : ProxyBase<IHostedOrganizationPoliciesController>, IHostedOrganizationPoliciesController
    {
        /// <summary>
        /// Both dependencies go to ProxyBase unchanged. The proxy declares no fields, so any
        /// client, base address or session handling lives in the base class.
        /// </summary>
        public HostedOrganizationPoliciesProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        /// <summary>
        /// Reads also go through Post, not a separate verb. The body is the integer userId itself,
        /// not an object with a userId member, unlike the save calls below.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> GetVeeamBackupReportPolicy(int userId)
        {
            // The route is a string literal rather than something built with nameof, so renaming
            // this method leaves the route pointing at the old action name.
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetVeeamBackupReportPolicy", userId);
        }

        /// <summary>
        /// This overload calls Post directly rather than delegating to the shorter one, so a route
        /// change must be made in both places.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> GetVeeamBackupReportPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // The token and timeout are passed on exactly as given, including null. What a null
            // token or timeout means is decided by the Post overload that receives them.
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetVeeamBackupReportPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The anonymous object takes its member names from the parameter names.
        /// SaveVeeamBackupReportPolicy(42, p) therefore builds { userId = 42, policy = p }, and
        /// renaming either parameter changes the member names in the payload.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> SaveVeeamBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi policy)
        {
            // Neither userId nor policy is checked here, so a null policy is sent inside the
            // wrapper as is. The caller receives whatever Post<T> returns, not the policy
            // argument.
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveVeeamBackupReportPolicy", new
            {
                userId,
                policy
            });
        }

        /// <summary>
        /// Same wrapper as the shorter save, with the token and timeout added as the trailing
        /// arguments of Post.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi> SaveVeeamBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.VeeamBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveVeeamBackupReportPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Any exception thrown by Post, or by the task it returns, reaches the caller through the
        /// await, since nothing here catches it.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> GetDeviceAutoDeepDivePolicy(int userId)
        {
            // The type argument of Post decides which type the result is read into. It must stay
            // DeviceAutoDeepDivePolicyUi to match the declared return type.
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetDeviceAutoDeepDivePolicy", userId);
        }

        /// <summary>
        /// The token and timeout apply only to this one call. Nothing is stored on the instance for
        /// later calls.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> GetDeviceAutoDeepDivePolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetDeviceAutoDeepDivePolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The wrapper shape { userId, policy } is shared by every save in this class. A server
        /// action that expects a different shape will not line up with it.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> SaveDeviceAutoDeepDivePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveDeviceAutoDeepDivePolicy", new
            {
                userId,
                policy
            });
        }

        /// <summary>
        /// The long save differs from the short one only in the two extra arguments, so edits to
        /// the payload must be copied into both.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi> SaveDeviceAutoDeepDivePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.DeviceAutoDeepDivePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveDeviceAutoDeepDivePolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// userId is an int with no range check. Zero or a negative value is sent unchanged, and
        /// its meaning rests with the receiving action.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> GetAzureBackupReportPolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetAzureBackupReportPolicy", userId);
        }

        /// <summary>
        /// The route segment GetAzureBackupReportPolicy matches the method name, as does every
        /// route in the class.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> GetAzureBackupReportPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetAzureBackupReportPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// Saving sends the whole AzureBackupReportPolicyUi object inside the wrapper. No
        /// field-by-field or partial update is formed here.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> SaveAzureBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveAzureBackupReportPolicy", new
            {
                userId,
                policy
            });
        }

        /// <summary>
        /// The token and timeout come after the wrapper object, matching the argument order that
        /// every long overload here uses with Post.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi> SaveAzureBackupReportPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureBackupReportPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveAzureBackupReportPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// AzureSecurityPolicyUi is a distinct type from AzureBackupReportPolicyUi. Each operation
        /// reads into its own type even though the call pattern is the same.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> GetAzureSecurityPolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetAzureSecurityPolicy", userId);
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> GetAzureSecurityPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetAzureSecurityPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The value from the save's Post&lt;T&gt; is returned to the caller. Code that keeps using
        /// the argument after saving will not see that returned value.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> SaveAzureSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveAzureSecurityPolicy", new
            {
                userId,
                policy
            });
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi> SaveAzureSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.AzureSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveAzureSecurityPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// The eDiscovery read is the same one-line forward, with only the route and the type
        /// argument of Post changed.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> GetEDiscoveryPolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetEDiscoveryPolicy", userId);
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> GetEDiscoveryPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetEDiscoveryPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The policy is placed under the member name policy and the id under userId. The same two
        /// names are used by every save.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> SaveEDiscoveryPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveEDiscoveryPolicy", new
            {
                userId,
                policy
            });
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi> SaveEDiscoveryPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.EDiscoveryPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveEDiscoveryPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// The security compliance read sends the bare userId, as every Get here does.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> GetSecurityCompliancePolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetSecurityCompliancePolicy", userId);
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> GetSecurityCompliancePolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetSecurityCompliancePolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The save returns SecurityCompliancePolicyUi rather than a status, so callers must await
        /// it to get the result.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> SaveSecurityCompliancePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveSecurityCompliancePolicy", new
            {
                userId,
                policy
            });
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi> SaveSecurityCompliancePolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityCompliancePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveSecurityCompliancePolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// The SharePoint policy pair follows the same route and payload rules, so it can be
        /// changed on its own without affecting the others.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> GetSharePointPolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetSharePointPolicy", userId);
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> GetSharePointPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetSharePointPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// Each await returns the result of Post&lt;T&gt; directly. Nothing is cached, so two reads
        /// with the same userId both go through Post.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> SaveSharePointPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveSharePointPolicy", new
            {
                userId,
                policy
            });
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi> SaveSharePointPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveSharePointPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// The global Exchange Online security type sits in the HostedOrganization namespace. It is
        /// a different type from the ExchangePolicyUi used by the last pair of methods.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> GetGlobalExchangeOnlineSecurityPolicy(int userId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetGlobalExchangeOnlineSecurityPolicy", userId);
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> GetGlobalExchangeOnlineSecurityPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetGlobalExchangeOnlineSecurityPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The fully qualified type name appears in the return type, the parameter and the type
        /// argument of Post. A move to another namespace must update all three.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> SaveGlobalExchangeOnlineSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi policy)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveGlobalExchangeOnlineSecurityPolicy", new
            {
                userId,
                policy
            });
        }

        public async Task<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi> SaveGlobalExchangeOnlineSecurityPolicy(int userId, TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.GlobalExchangeOnlineSecurityPolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveGlobalExchangeOnlineSecurityPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// This is the only operation that returns no value. It calls the non-generic Post and
        /// completes when that task completes. The method does not show whether the work named by
        /// the route is done at that point or later.
        /// </summary>
        public async Task EnqueueReapplyGlobalSpamFilteringPolicy(int userId)
        {
            await Post("Settings/Policies/HostedOrganizationPolicies/EnqueueReapplyGlobalSpamFilteringPolicy", userId);
        }

        /// <summary>
        /// The long form forwards the token and timeout to the non-generic Post in the same order
        /// as the typed calls.
        /// </summary>
        public async Task EnqueueReapplyGlobalSpamFilteringPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Policies/HostedOrganizationPolicies/EnqueueReapplyGlobalSpamFilteringPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// ExchangePolicyUi comes from the ExchangePolicies namespace imported at the top of the
        /// file, so it is written unqualified. The route name HostedOrganizationPolicy differs from
        /// the type name.
        /// </summary>
        public async Task<ExchangePolicyUi> GetHostedOrganizationPolicy(int userId)
        {
            return await Post<ExchangePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetHostedOrganizationPolicy", userId);
        }

        public async Task<ExchangePolicyUi> GetHostedOrganizationPolicy(int userId, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangePolicyUi>("Settings/Policies/HostedOrganizationPolicies/GetHostedOrganizationPolicy", userId, cancellationToken, timeout);
        }

        /// <summary>
        /// The save sends the same { userId, policy } wrapper with an ExchangePolicyUi inside and
        /// returns an ExchangePolicyUi read back through Post.
        /// </summary>
        public async Task<ExchangePolicyUi> SaveHostedOrganizationPolicy(int userId, ExchangePolicyUi policy)
        {
            return await Post<ExchangePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveHostedOrganizationPolicy", new
            {
                userId,
                policy
            });
        }

        /// <summary>
        /// This is the last long overload. Like the others, it repeats the route literal rather
        /// than sharing it with the short form.
        /// </summary>
        public async Task<ExchangePolicyUi> SaveHostedOrganizationPolicy(int userId, ExchangePolicyUi policy, System.Threading.CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangePolicyUi>("Settings/Policies/HostedOrganizationPolicies/SaveHostedOrganizationPolicy", new
            {
                userId,
                policy
            }, cancellationToken, timeout);
        }
    }
}
