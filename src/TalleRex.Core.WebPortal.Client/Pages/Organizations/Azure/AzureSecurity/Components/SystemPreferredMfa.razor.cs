/*
 * Fetches the organization's system-preferred MFA policy when the component starts and copies its
 * state, include target and include and exclude group ids into the shared settings model. The
 * model's visibility flag is set only when a policy is returned. A missing policy shows a warning
 * toast and a failed call shows an error toast, so neither path throws out of initialization. Both
 * paths still mark the component loaded and notify the parent. Static state items and per-access
 * target labels feed the form's dropdowns.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Controllers.Organizations.Azure.AzureSecurity;
using Dto.Organizations.Azure.AzureSecurity;
using Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

public partial class SystemPreferredMfa : ComponentBase
{
    /// <summary>
    /// Built once per type from every enum value, with labels taken from LocalizationHelper rather
    /// than this component's localizer.
    /// </summary>
    private static readonly DropdownSelectorItem<SystemPreferredMfaPolicyStateUi?>[] _stateItems = Enum.GetValues<SystemPreferredMfaPolicyStateUi>()
        .Select(v => new DropdownSelectorItem<SystemPreferredMfaPolicyStateUi?>(v, LocalizationHelper.Localize(v)))
        .ToArray();

    /// <summary>
    /// Group picker settings that turn on both the SecurityGroups and O365AccountsOnly filters.
    /// </summary>
    private readonly ExchangeAccountOptions _systemPreferredMfaPolicyGroupsOptions = new()
    {
        SecurityGroups = true,
        O365AccountsOnly = true
    };

    private bool _isLoaded = false;

    [Inject]
    private IAzureSecuritySettingsController AzureSecuritySettingsController { set; get; } = null!;

    [Inject]
    private IJSRuntime Js { set; get; } = null!;

    [Inject]
    private IStringLocalizer<SystemPreferredMfa> L { set; get; } = null!;

    [Parameter, EditorRequired]
    public required AzureSecuritySettingsUi Model { set; get; }

    [Parameter, EditorRequired]
    public int OrgItemId { set; get; } = default;

    [Parameter]
    public EventCallback<bool> OnLoaded { set; get; }

    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// Builds a new dictionary on each read so the labels follow the current localizer; the
    /// SortedDictionary orders entries by the enum's underlying value.
    /// </summary>
    private SortedDictionary<SystemPreferredMfaPolicyIncludeTargetTypeUi, string> SystemPreferredMfaPolicyIncludeTargetTypesDictionary =>
        new()
        {
            { SystemPreferredMfaPolicyIncludeTargetTypeUi.AllUsers, L["SystemPreferredMfaPolicyIncludeTargetType.AllUsers"] },
            { SystemPreferredMfaPolicyIncludeTargetTypeUi.SelectedGroup, L["SystemPreferredMfaPolicyIncludeTargetType.SelectedGroup"] }
        };

    protected override async Task OnInitializedAsync()
    {
        await BindSystemPreferredMfaPolicy();

        await base.OnInitializedAsync();
    }

    private async Task BindSystemPreferredMfaPolicy()
    {
        try
        {
            var policy = await AzureSecuritySettingsController.GetSystemPreferredMfaPolicy(OrgItemId);
            // On a null policy the model is left unchanged, including
            // SystemPreferredMfaPolicyVisible; the finally block still runs after the return.
            if (policy == null)
            {
                await JsHelper.ToastWarning(Js, L["ErrorMessage.SystemPreferredMfaPolicyLoading"]);
                return;
            }

            Model.SystemPreferredMfaPolicyState = policy.State;
            Model.SystemPreferredMfaPolicyIncludeTargetType = policy.IncludeTargetType;
            Model.SystemPreferredMfaPolicyIncludeGroupId = policy.IncludeGroupId;
            Model.SystemPreferredMfaPolicyExcludeGroupId = policy.ExcludeGroupId;
            // Set last, so the model is flagged visible only after all four policy fields are
            // copied.
            Model.SystemPreferredMfaPolicyVisible = true;
        }
        catch (Exception ex)
        {
            // The exception is caught here, so initialization continues and the base initializer
            // still runs after a failed load.
            await Client.Helpers.ErrorHelper.ToastError(Js, ex, L["ErrorMessage.SystemPreferredMfaPolicyLoading"]);
        }
        finally
        {
            // Runs on success, on a null policy and after a caught error, so the parent is always
            // told loading ended.
            _isLoaded = true;
            if (OnLoaded.HasDelegate)
            {
                await OnLoaded.InvokeAsync();
            }
        }
    }
}
