namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

    /// <summary>
    /// Actions of the WebPortal server's AzureSecuritySettingsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureSecuritySettingsController
    {
        Task<SecurityComplianceMfaMethodTypeUi[]> GetSecurityComplianceMfaMethodTypes();

        Task<AzureSecuritySettingsUi?> GetSecuritySettings(int userId, int orgItemId);

        Task<int> UpdateSecuritySettings(int orgItemId, AzureSecuritySettingsUi securitySettingsUi);

        Task<ConnectWiseDefaultSyncSettingsUi?> ResetConnectWiseSettingsToServiceLevel(int orgItemId);

        Task<bool> IsOrganizationModernAuthenticationEnabled(int orgItemId);

        Task SetOrganizationModernAuthentication(int itemId, bool modernAuthenticationEnabled);

        Task<int> GetSecurityCompliancePolicySendReportToCustomerAtDayOfWeek();

        Task<DiagnosticSettingsUi[]> GetDiagnosticSettings(int orgItemId, string workspaceId);

        Task<DiagnosticSettingsCreateUpdateResult> CreateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi);

        Task<DiagnosticSettingsCreateUpdateResult> UpdateDiagnosticSetting(DiagnosticSettingsCreateUpdateUi diagnosticSettingsUi);

        Task<bool> IsSecurityDefaultsEnabled(int orgItemId);

        Task UpdateSecurityDefaultsEnabled(int orgItemId, bool isEnabled);

        Task<SystemPreferredMfaPolicyUi?> GetSystemPreferredMfaPolicy(int orgItemId);

        Task UpdateSystemPreferredMfaPolicy(int orgItemId, SystemPreferredMfaPolicyUi policyUi);

        Task SendSecurityComplianceReport(int orgItemId, SecurityComplianceReportModalUi reportModalUi);

        Task<GenerateWorkspaceResultUi?> GenerateWorkspace(int orgItemId, int userId);

        Task<string?> GetExpectedWorkspaceName(int orgItemId, int userId);

        Task<TenantSensitivityLabelUi[]?> GetTenantSensitivityLabels(int orgItemId);

        Task<SensitivityLabelComplianceStatusUi?> CheckSensitivityLabelCompliance(int orgItemId, string[] expectedLabelNames);

        Task<SensitivityLabelDeploymentResultUi?> DeployDefaultSensitivityLabels(int orgItemId, SensitivityLabelDefinitionUi[] labels, string policyName);
    }
}
