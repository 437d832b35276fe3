/*
 * Supplies shared option lists and injected services to the Windows Autopilot template components
 * that derive from it. Deployment mode and join type dropdown items get their labels from
 * localizers, keyed by each enum member's name. The yes/no, show/hide and user account type lists
 * use the raw enum names as display text. Every list is an expression-bodied property, so each
 * read builds a new collection and looks up its localized labels again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Components;

public class WindowsAutopilotTemplateBase : ComponentBase
{
    [Inject] protected IStringLocalizer<WindowsAutopilotTemplateDeploymentModeUi> LocDeploymentMode { get; set; } = null!;
    [Inject] protected IStringLocalizer<WindowsAutopilotTemplateAzureAdJoinTypeUi> LocAzureAdJoinType { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected IDevicesController DevicesController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    
    protected const string DefaultLocale = "os-default";
    protected const string UserSelectLocale = "user-select";

    /// <summary>
    /// Each entry pairs an enum value with the localizer string whose key is that member's name;
    /// for example, SelfDeploying is shown with the text found under the key "SelfDeploying".
    /// </summary>
    protected DropdownItem<WindowsAutopilotTemplateDeploymentModeUi>[] DeploymentModeDropdownItems =>
    [
        new(WindowsAutopilotTemplateDeploymentModeUi.UserDriven, LocDeploymentMode[nameof(WindowsAutopilotTemplateDeploymentModeUi.UserDriven)]),
        new(WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying, LocDeploymentMode[nameof(WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying)])
    ];

    protected DropdownItem<WindowsAutopilotTemplateAzureAdJoinTypeUi>[] AzureAdJoinTypeDropdownItems =>
    [
        new(WindowsAutopilotTemplateAzureAdJoinTypeUi.AzureAD, LocAzureAdJoinType[nameof(WindowsAutopilotTemplateAzureAdJoinTypeUi.AzureAD)]),
        new(WindowsAutopilotTemplateAzureAdJoinTypeUi.Domain, LocAzureAdJoinType[nameof(WindowsAutopilotTemplateAzureAdJoinTypeUi.Domain)])
    ];

    /// <summary>
    /// SortedDictionary orders its keys by the enum's underlying values, not by insertion order, so
    /// Yes comes before No only if Yes has the lower value.
    /// </summary>
    protected static SortedDictionary<WindowsAutopilotTemplateYesNoTypeUi, string> YesNoTypesDictionary =>
        new()
        {
            { WindowsAutopilotTemplateYesNoTypeUi.Yes, WindowsAutopilotTemplateYesNoTypeUi.Yes.ToString() },
            { WindowsAutopilotTemplateYesNoTypeUi.No, WindowsAutopilotTemplateYesNoTypeUi.No.ToString() }
        };

    protected static SortedDictionary<WindowsAutopilotTemplateShowHideTypeUi, string> ShowHideTypesDictionary =>
        new()
        {
            { WindowsAutopilotTemplateShowHideTypeUi.Show, WindowsAutopilotTemplateShowHideTypeUi.Show.ToString() },
            { WindowsAutopilotTemplateShowHideTypeUi.Hide, WindowsAutopilotTemplateShowHideTypeUi.Hide.ToString() }
        };
    
    /// <summary>
    /// As with the other dictionaries, the display text is the member name from ToString, which the
    /// localizer does not translate.
    /// </summary>
    protected static SortedDictionary<WindowsAutopilotTemplateUserAccountTypeUi, string> UserAccountTypesDictionary =>
        new()
        {
            { WindowsAutopilotTemplateUserAccountTypeUi.Standard, WindowsAutopilotTemplateUserAccountTypeUi.Standard.ToString() },
            { WindowsAutopilotTemplateUserAccountTypeUi.Administrator, WindowsAutopilotTemplateUserAccountTypeUi.Administrator.ToString() }
        };
}
