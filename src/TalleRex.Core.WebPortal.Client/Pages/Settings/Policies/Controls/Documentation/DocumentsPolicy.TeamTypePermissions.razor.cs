/*
 * Supplies services and the option list that the other parts of DocumentsPolicy use: the JS
 * runtime passed to error toasts, the controller that loads and saves the policy, and the choices
 * both permission dropdowns show.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public partial class DocumentsPolicy
{
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDocumentationPoliciesController PoliciesController { get; set; } = null!;

    /// <summary>
    /// Built once when the component is constructed, so re-renders reuse the same array.
    /// </summary>
    private readonly DropdownItem<TeamTypePermissionUi>[] _teamTypePermissionsList = EnumExtensions.GetDropdownItems<TeamTypePermissionUi>();
}
