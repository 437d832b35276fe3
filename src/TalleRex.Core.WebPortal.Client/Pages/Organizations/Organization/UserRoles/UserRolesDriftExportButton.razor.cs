/*
 * Renders a primary download button that fetches a user-roles drift Excel workbook for OrgItemId
 * and saves it in the browser. Clicking runs ExportDriftAsync, which sends localized sheet labels
 * from BuildLabels to the user-roles controller, saves the returned bytes through CommonJs and
 * reports the result with a toast. The private _isExporting flag links the handler and the
 * rendered button: it drives the loading state and, together with NoUsersWithUserRoles, disables
 * the button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

public class UserRolesDriftExportButton : ComponentBase
{
    /// <summary>
    /// True only while an export request is in flight; it blocks a second click and shows the
    /// button's loading state.
    /// </summary>
    private bool _isExporting;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(0);
        __builder.AddComponentParameter(1, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
        __builder.AddComponentParameter(2, "IconClass", "brilalin-download");
        __builder.AddComponentParameter(3, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Func<Task>(ExportDriftAsync))));
        __builder.AddComponentParameter(4, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(_isExporting));
        // Disabled while an export runs or when the parent reports there are no users with user
        // roles, so no request is made for an empty set.
        __builder.AddComponentParameter(5, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(_isExporting || NoUsersWithUserRoles));
        __builder.AddComponentParameter(6, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.None));
        // The tooltip explains why the button is disabled when there are no users; otherwise it
        // describes the export.
        __builder.AddComponentParameter(7, "title", (NoUsersWithUserRoles ? L["Export_NoUsers"] : L["ExportDrift_Tooltip"]));
        __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(9, L["ExportDrift"].Value);
                }
            ));
        __builder.CloseComponent();
    }

    [Inject]
    Components.CommonJS CommonJs { get; set; } = default!;

    [Inject]
    IJSRuntime Js { get; set; } = default!;
    [Inject]
    IStringLocalizer<UserRolesDriftExportButton> L { get; set; } = default!;

    [Inject]
    IUserRolesController UserRolesController { get; set; } = default!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public bool NoUsersWithUserRoles { get; set; }

    private async Task ExportDriftAsync()
    {
        // Clicks that arrive before the button re-renders as disabled must not start a second
        // request.
        if (_isExporting)
            return;

        _isExporting = true;
        // Re-renders now so the spinner and disabled state appear before the awaited call.
        StateHasChanged();

        try
        {
            // The labels are localized here and sent with the request, so the workbook's headings
            // match the current UI culture.
            UserRolesDriftExcelUi file = await UserRolesController.GetUserRolesDriftExcel(OrgItemId, BuildLabels());

            // Null or empty content, or a missing file name, counts as nothing to export: an info
            // toast is shown and no download starts.
            if (file.Content == null || file.Content.Length == 0 || string.IsNullOrEmpty(file.FileName))
            {
                await JsHelper.ToastInfo(Js, L["Export_Nothing"]!, null, 5000);
                return;
            }

            await CommonJs.SaveAs(file.FileName, file.Content);
            // The success message is filled with the row count and file name.
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat(this, "Export_Done", file.RowCount, file.FileName), null, 5000);
        }
        catch (Exception ex)
        {
            // Any exception from the request, the save or the toasts shows a generic failure
            // toast.
            await ErrorHelper.ToastError(Js, ex, L["Export_Failed"]!, 5000);
        }
        finally
        {
            // Runs on every path, including the early return, so the button is always re-enabled.
            _isExporting = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Builds the localized sheet name, column headings, Yes/No values and the two status texts
    /// that the workbook uses.
    /// </summary>
    private UserRolesDriftExcelLabelsUi BuildLabels() => new()
    {
        SheetName = L["Sheet_Name"],
        User = L["Col_User"],
        UserPrincipalName = L["Col_UserPrincipalName"],
        UserRoles = L["Col_UserRoles"],
        Issue = L["Col_Issue"],
        CanBeFixed = L["Col_CanBeFixed"],
        WhyNot = L["Col_WhyNot"],
        Conflict = L["Col_Conflict"],
        Pending = L["Col_Pending"],
        Status = L["Col_Status"],
        LastChecked = L["Col_LastChecked"],
        Yes = L["Yes"],
        No = L["No"],
        StatusIssues = LocalizationHelper.Localize(UserRolesStatusUi.Issues),
        StatusCouldNotVerify = LocalizationHelper.Localize(UserRolesStatusUi.CouldNotVerify)
    };
}
