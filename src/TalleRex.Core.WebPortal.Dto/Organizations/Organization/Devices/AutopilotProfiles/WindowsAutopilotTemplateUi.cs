/*
 * Describes one Windows Autopilot template as a flat set of settable properties, most typed by
 * enums rather than raw booleans or strings. Nothing here validates or links the values. Any
 * consistency, such as between a flag and the text it governs, is left to the code that reads the
 * object.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public class WindowsAutopilotTemplateUi
{
    public int Id { get; set; }
    /// <summary>
    /// Nullable, unlike Id, so a template can exist with no item id at all.
    /// </summary>
    public int? ItemId { get; set; }

    public WindowsAutopilotTemplateTypeUi Type { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public WindowsAutopilotTemplateDeploymentModeUi DeploymentMode { get; set; }


    public WindowsAutopilotTemplateAzureAdJoinTypeUi AzureAdJoinType { get; set; }

    public WindowsAutopilotTemplateYesNoTypeUi HybridAzureADJoinSkipConnectivityCheck { get; set; }


    public WindowsAutopilotTemplateShowHideTypeUi ShowMicrosoftSoftwareLicenseTerms { get; set; }
    public WindowsAutopilotTemplateShowHideTypeUi ShowPrivacySettings { get; set; }
    public WindowsAutopilotTemplateShowHideTypeUi HideChangeAccountOptions { get; set; }
    public WindowsAutopilotTemplateUserAccountTypeUi UserAccountType { get; set; }
    public WindowsAutopilotTemplateYesNoTypeUi PreprovisioningAllowed { get; set; }

    public string Locale { get; set; }

    public WindowsAutopilotTemplateYesNoTypeUi KeyboardSelectionPageSkipped { get; set; }

    public WindowsAutopilotTemplateYesNoTypeUi ApplyDeviceNameTemplate { get; set; }
    /// <summary>
    /// Free text kept beside ApplyDeviceNameTemplate. This class does not tie the two together, so
    /// the text can be set whatever that flag says.
    /// </summary>
    public string DeviceNameTemplate { get; set; }

    public WindowsAutopilotTemplateYesNoTypeUi ConvertAllTargetedDevicesToAutopilot { get; set; }
    public bool IsDefaultForNewDeviceSettings { get; set; }
}
