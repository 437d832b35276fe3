/*
 * Declares the injected services and the state of the AzureSecuritySettings page component, giving
 * each field except the injected ones a non-null starting value so the page can render before any
 * data arrives.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;

public partial class AzureSecuritySettings : ComponentBase
{
    [Inject] private IRiskDetectionPolicyController PolicyController { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IStringLocalizer<AzureSecuritySettings> L { get; set; } = null!;

    private AzureSecuritySettingsUi Model { get; set; } = new();
    /// <summary>
    /// Both label arrays start empty, so code iterating them sees no items before loading.
    /// </summary>
    private string[] _expectedLabelNames = [];

    private SensitivityLabelDefinitionUi[] _labelDefinitions = [];
    
    /// <summary>
    /// Begins as Loading, so the diagnostic settings area stays in its loading state until another
    /// status is assigned.
    /// </summary>
    private DiagnosticSettingsStatusEnum DiagnosticSettingsDetailsStatus { get; set; } = DiagnosticSettingsStatusEnum.Loading;
    private string DiagnosticSettingsDetailsErrorMessage { get; set; } = string.Empty;
    private AzureWorkspaceSimplifyUi[] AzureWorkspaces { get; set; } = [];
    private DiagnosticSettingsUi[] DiagnosticSettings { get; set; } = [];
    private DiagnosticSettingsCreateUpdateUi DiagnosticSettingsModel { get; set; } = new();

    private SecurityComplianceReportModalUi SecurityComplianceReportModalModel { get; set; } = new();
}
