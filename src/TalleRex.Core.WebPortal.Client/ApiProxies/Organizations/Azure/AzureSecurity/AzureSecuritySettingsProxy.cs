/*
 * Client-side proxy that implements the security settings controller interface by turning each
 * call into a Post or PostNullable call on its base class, with a fixed path string naming the
 * controller action. Each action has two overloads: the short one calls Post with only a path and
 * body, and the long one passes its CancellationToken? and TimeSpan? through unchanged as the last
 * two arguments. Request bodies take one of four shapes: an empty anonymous object, a bare
 * orgItemId, a DTO passed as is, or an anonymous object whose property names carry the parameters.
 * The class keeps no state of its own, and the two constructor services go straight to ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure.AzureSecurity;

#region AzureSecuritySettingsProxy

/// <summary>
/// Because the class implements IAzureSecuritySettingsController, every member of that interface
/// needs a body here; a new action needs both overloads, each with its own path string ending in
/// the action name.
/// </summary>
public class AzureSecuritySettingsProxy : ProxyBase<IAzureSecuritySettingsController>, IAzureSecuritySettingsController
{
    #region Constructor

    /// <summary>
    /// Holds no fields of its own; both services are handed unchanged to ProxyBase, which owns the
    /// Post helpers used below.
    /// </summary>
    public AzureSecuritySettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    #endregion
    #region GetSecurityComplianceMfaMethodTypes

    /// <summary>
    /// There are no parameters, so the body is an empty anonymous object rather than null; the
    /// array type comes straight from Post's type argument.
    /// </summary>
    public async Task<SecurityComplianceMfaMethodTypeUi[]> GetSecurityComplianceMfaMethodTypes()
    {
        return await Post<SecurityComplianceMfaMethodTypeUi[]>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecurityComplianceMfaMethodTypes", new { });
    }

    /// <summary>
    /// Same path and empty body as the short overload, with only the cancellation token and timeout
    /// added as trailing arguments; the signature lets both be null.
    /// </summary>
    public async Task<SecurityComplianceMfaMethodTypeUi[]> GetSecurityComplianceMfaMethodTypes(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SecurityComplianceMfaMethodTypeUi[]>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecurityComplianceMfaMethodTypes", new { }, cancellationToken, timeout);
    }

    #endregion
    #region GetSecuritySettings

    /// <summary>
    /// The parameter order is userId then orgItemId, the reverse of GenerateWorkspace and
    /// GetExpectedWorkspaceName; the anonymous object names them UserId and OrgItemId, so Post
    /// receives them by those names, not by position.
    /// </summary>
    public async Task<AzureSecuritySettingsUi?> GetSecuritySettings(int userId, int orgItemId)
    {
        return await Post<AzureSecuritySettingsUi?>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecuritySettings", new
        {
            UserId = userId
            , OrgItemId = orgItemId
        });
    }

    /// <summary>
    /// Sends the same UserId and OrgItemId body as the overload above, plus the cancellation token
    /// and timeout; keep the two bodies identical when changing either.
    /// </summary>
    public async Task<AzureSecuritySettingsUi?> GetSecuritySettings(int userId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AzureSecuritySettingsUi?>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecuritySettings", new
        {
            UserId = userId
            , OrgItemId = orgItemId
        }, cancellationToken, timeout);
    }

    #endregion
    #region UpdateSecuritySettings

    /// <summary>
    /// Sends the org id beside the full settings object under SecuritySettingsUi, and returns the
    /// int that Post yields for this action.
    /// </summary>
    public async Task<int> UpdateSecuritySettings(int orgItemId, AzureSecuritySettingsUi securitySettingsUi)
    {
        return await Post<int>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSecuritySettings", new
        {
            OrgItemId = orgItemId
            , SecuritySettingsUi = securitySettingsUi
        });
    }

    public async Task<int> UpdateSecuritySettings(int orgItemId, AzureSecuritySettingsUi securitySettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSecuritySettings", new
        {
            OrgItemId = orgItemId
            , SecuritySettingsUi = securitySettingsUi
        }, cancellationToken, timeout);
    }

    #endregion
    #region ResetConnectWiseSettingsToServiceLevel

    /// <summary>
    /// The org id goes as the bare body, not wrapped in an object, so the request carries a single
    /// int rather than a named property.
    /// </summary>
    public async Task<ConnectWiseDefaultSyncSettingsUi?> ResetConnectWiseSettingsToServiceLevel(int orgItemId)
    {
        return await Post<ConnectWiseDefaultSyncSettingsUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/ResetConnectWiseSettingsToServiceLevel", orgItemId);
    }

    public async Task<ConnectWiseDefaultSyncSettingsUi?> ResetConnectWiseSettingsToServiceLevel(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ConnectWiseDefaultSyncSettingsUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/ResetConnectWiseSettingsToServiceLevel", orgItemId, cancellationToken, timeout);
    }

    #endregion
    #region IsOrganizationModernAuthenticationEnabled

    /// <summary>
    /// Uses a bare orgItemId body again; the bool result is whatever Post returns for this action.
    /// </summary>
    public async Task<bool> IsOrganizationModernAuthenticationEnabled(int orgItemId)
    {
        return await Post<bool>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/IsOrganizationModernAuthenticationEnabled", orgItemId);
    }

    public async Task<bool> IsOrganizationModernAuthenticationEnabled(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/IsOrganizationModernAuthenticationEnabled", orgItemId, cancellationToken, timeout);
    }

    #endregion
    #region SetOrganizationModernAuthentication

    /// <summary>
    /// Uses ItemId rather than OrgItemId as the property name, matching the parameter name; the
    /// non-generic Post is awaited and no result reaches the caller.
    /// </summary>
    public async Task SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/SetOrganizationModernAuthentication", new
        {
            ItemId = itemId
            , ModernAuthenticationEnabled = modernAuthenticationEnabled
        });
    }

    public async Task SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/SetOrganizationModernAuthentication", new
        {
            ItemId = itemId
            , ModernAuthenticationEnabled = modernAuthenticationEnabled
        }, cancellationToken, timeout);
    }

    #endregion
    #region GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek

    /// <summary>
    /// Takes no input and sends an empty anonymous object; the int is passed through as received,
    /// with no conversion to a DayOfWeek value here.
    /// </summary>
    public async Task<int> GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek()
    {
        return await Post<int>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek", new { });
    }

    public async Task<int> GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek", new { }, cancellationToken, timeout);
    }

    #endregion
    #region GetDiagnosticSettings

    /// <summary>
    /// workspaceId is sent as given under WorkspaceId, with no check here for null or empty.
    /// </summary>
    public async Task<DiagnosticSettingsUi[]> GetDiagnosticSettings(int orgItemId, string workspaceId)
    {
        return await Post<DiagnosticSettingsUi[]>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetDiagnosticSettings", new
        {
            OrgItemId = orgItemId
            , WorkspaceId = workspaceId
        });
    }

    public async Task<DiagnosticSettingsUi[]> GetDiagnosticSettings(int orgItemId, string workspaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DiagnosticSettingsUi[]>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetDiagnosticSettings", new
        {
            OrgItemId = orgItemId
            , WorkspaceId = workspaceId
        }, cancellationToken, timeout);
    }

    #endregion
    #region CreateDiagnosticSetting

    /// <summary>
    /// The DTO itself is the body, not wrapped with an org id, so the request carries exactly the
    /// object the caller built.
    /// </summary>
    public async Task<DiagnosticSettingsCreateUpdateResult> CreateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi)
    {
        return await Post<DiagnosticSettingsCreateUpdateResult>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/CreateDiagnosticSetting", diagnosticSettingsUi);
    }

    public async Task<DiagnosticSettingsCreateUpdateResult> CreateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DiagnosticSettingsCreateUpdateResult>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/CreateDiagnosticSetting", diagnosticSettingsUi, cancellationToken, timeout);
    }

    #endregion
    #region UpdateDiagnosticSetting

    /// <summary>
    /// Same body shape as CreateDiagnosticSetting, differing only in the action name in the path,
    /// and it returns the same result type.
    /// </summary>
    public async Task<DiagnosticSettingsCreateUpdateResult> UpdateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi)
    {
        return await Post<DiagnosticSettingsCreateUpdateResult>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateDiagnosticSetting", diagnosticSettingsUi);
    }

    public async Task<DiagnosticSettingsCreateUpdateResult> UpdateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DiagnosticSettingsCreateUpdateResult>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateDiagnosticSetting", diagnosticSettingsUi, cancellationToken, timeout);
    }

    #endregion
    #region IsSecurityDefaultsEnabled

    /// <summary>
    /// Uses a bare orgItemId body, the same shape as IsOrganizationModernAuthenticationEnabled.
    /// </summary>
    public async Task<bool> IsSecurityDefaultsEnabled(int orgItemId)
    {
        return await Post<bool>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/IsSecurityDefaultsEnabled", orgItemId);
    }

    public async Task<bool> IsSecurityDefaultsEnabled(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/IsSecurityDefaultsEnabled", orgItemId, cancellationToken, timeout);
    }

    #endregion
    #region UpdateSecurityDefaultsEnabled

    /// <summary>
    /// The body pairs OrgItemId with IsEnabled; like the other setters, it awaits the non-generic
    /// Post and returns nothing.
    /// </summary>
    public async Task UpdateSecurityDefaultsEnabled(int orgItemId, bool isEnabled)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSecurityDefaultsEnabled", new
        {
            OrgItemId = orgItemId
            , IsEnabled = isEnabled
        });
    }

    public async Task UpdateSecurityDefaultsEnabled(int orgItemId, bool isEnabled, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSecurityDefaultsEnabled", new
        {
            OrgItemId = orgItemId
            , IsEnabled = isEnabled
        }, cancellationToken, timeout);
    }

    #endregion
    #region GetSystemPreferredMfaPolicy

    /// <summary>
    /// Reads the policy with a bare orgItemId body; UpdateSystemPreferredMfaPolicy below sends a
    /// policy of the same type back, wrapped with the org id.
    /// </summary>
    public async Task<SystemPreferredMfaPolicyUi?> GetSystemPreferredMfaPolicy(int orgItemId)
    {
        return await Post<SystemPreferredMfaPolicyUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSystemPreferredMfaPolicy", orgItemId);
    }

    public async Task<SystemPreferredMfaPolicyUi?> GetSystemPreferredMfaPolicy(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SystemPreferredMfaPolicyUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetSystemPreferredMfaPolicy", orgItemId, cancellationToken, timeout);
    }

    #endregion
    #region UpdateSystemPreferredMfaPolicy

    /// <summary>
    /// The policy object goes unchanged under PolicyUi next to OrgItemId, and no result is
    /// returned.
    /// </summary>
    public async Task UpdateSystemPreferredMfaPolicy(int orgItemId, SystemPreferredMfaPolicyUi policyUi)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSystemPreferredMfaPolicy", new
        {
            OrgItemId = orgItemId
            , PolicyUi = policyUi
        });
    }

    public async Task UpdateSystemPreferredMfaPolicy(int orgItemId, SystemPreferredMfaPolicyUi policyUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/UpdateSystemPreferredMfaPolicy", new
        {
            OrgItemId = orgItemId
            , PolicyUi = policyUi
        }, cancellationToken, timeout);
    }

    #endregion
    #region SendSecurityComplianceReport

    /// <summary>
    /// The report modal object goes under ReportModalUi alongside OrgItemId, and nothing is
    /// returned.
    /// </summary>
    public async Task SendSecurityComplianceReport(int orgItemId, SecurityComplianceReportModalUi reportModalUi)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/SendSecurityComplianceReport", new
        {
            OrgItemId = orgItemId
            , ReportModalUi = reportModalUi
        });
    }

    public async Task SendSecurityComplianceReport(int orgItemId, SecurityComplianceReportModalUi reportModalUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Azure/AzureSecurity/AzureSecuritySettings/SendSecurityComplianceReport", new
        {
            OrgItemId = orgItemId
            , ReportModalUi = reportModalUi
        }, cancellationToken, timeout);
    }

    #endregion
    #region GenerateWorkspace

    /// <summary>
    /// Takes orgItemId before userId and sends both; GetExpectedWorkspaceName uses the same
    /// parameters and body shape under a different action.
    /// </summary>
    public async Task<GenerateWorkspaceResultUi?> GenerateWorkspace(int orgItemId, int userId)
    {
        return await Post<GenerateWorkspaceResultUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GenerateWorkspace", new
        {
            OrgItemId = orgItemId
            , UserId = userId
        });
    }

    public async Task<GenerateWorkspaceResultUi?> GenerateWorkspace(int orgItemId, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<GenerateWorkspaceResultUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GenerateWorkspace", new
        {
            OrgItemId = orgItemId
            , UserId = userId
        }, cancellationToken, timeout);
    }

    #endregion
    #region GetExpectedWorkspaceName

    /// <summary>
    /// This is the only call here that goes through PostNullable, used with a string type argument
    /// so the result may be null.
    /// </summary>
    public async Task<string?> GetExpectedWorkspaceName(int orgItemId, int userId)
    {
        return await PostNullable<string>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetExpectedWorkspaceName", new
        {
            OrgItemId = orgItemId
            , UserId = userId
        });
    }

    public async Task<string?> GetExpectedWorkspaceName(int orgItemId, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<string>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetExpectedWorkspaceName", new
        {
            OrgItemId = orgItemId
            , UserId = userId
        }, cancellationToken, timeout);
    }

    #endregion
    #region GetTenantSensitivityLabels

    /// <summary>
    /// Post's type argument is itself a nullable array, so a null result reaches the caller, as the
    /// declared return type allows.
    /// </summary>
    public async Task<TenantSensitivityLabelUi[]?> GetTenantSensitivityLabels(int orgItemId)
    {
        return await Post<TenantSensitivityLabelUi[]?>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetTenantSensitivityLabels", orgItemId);
    }

    public async Task<TenantSensitivityLabelUi[]?> GetTenantSensitivityLabels(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TenantSensitivityLabelUi[]?>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/GetTenantSensitivityLabels", orgItemId, cancellationToken, timeout);
    }

    #endregion
    #region CheckSensitivityLabelCompliance

    /// <summary>
    /// expectedLabelNames is sent as given under ExpectedLabelNames, and an empty or null array is
    /// not handled here.
    /// </summary>
    public async Task<SensitivityLabelComplianceStatusUi?> CheckSensitivityLabelCompliance(int orgItemId, string[] expectedLabelNames)
    {
        return await Post<SensitivityLabelComplianceStatusUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/CheckSensitivityLabelCompliance", new
        {
            OrgItemId = orgItemId
            , ExpectedLabelNames = expectedLabelNames
        });
    }

    public async Task<SensitivityLabelComplianceStatusUi?> CheckSensitivityLabelCompliance(int orgItemId, string[] expectedLabelNames, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SensitivityLabelComplianceStatusUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/CheckSensitivityLabelCompliance", new
        {
            OrgItemId = orgItemId
            , ExpectedLabelNames = expectedLabelNames
        }, cancellationToken, timeout);
    }

    #endregion
    #region DeployDefaultSensitivityLabels

    /// <summary>
    /// Sends the org id, the label definitions and the policy name together in one body, under
    /// OrgItemId, Labels and PolicyName.
    /// </summary>
    public async Task<SensitivityLabelDeploymentResultUi?> DeployDefaultSensitivityLabels(int orgItemId, SensitivityLabelDefinitionUi[] labels, string policyName)
    {
        return await Post<SensitivityLabelDeploymentResultUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/DeployDefaultSensitivityLabels", new
        {
            OrgItemId = orgItemId
            , Labels = labels
            , PolicyName = policyName
        });
    }

    /// <summary>
    /// The long overload repeats this three-property body exactly, adding only the cancellation
    /// token and timeout.
    /// </summary>
    public async Task<SensitivityLabelDeploymentResultUi?> DeployDefaultSensitivityLabels(int orgItemId, SensitivityLabelDefinitionUi[] labels, string policyName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SensitivityLabelDeploymentResultUi>("Organizations/Azure/AzureSecurity/AzureSecuritySettings/DeployDefaultSensitivityLabels", new
        {
            OrgItemId = orgItemId
            , Labels = labels
            , PolicyName = policyName
        }, cancellationToken, timeout);
    }

    #endregion
}

#endregion
