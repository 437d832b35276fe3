/*
 * Lets a user view and save a hosted organization policy. On initialization it reads the user id
 * from the menu defaults, loads the policy into Model through the injected controller and builds
 * the yes/no dropdown choices. On submit it sends Model back for the same UserId and shows any
 * failure as a toast.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using BlazorComponentBus;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Route("/settings/policies/hosted-organization-policy/index")]
public partial class Index : ControlBase<ExchangePolicyUi>
{
    [Inject] protected IHostedOrganizationPoliciesController HostedOrganizationPoliciesController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// Yes/No choices, built only after the policy loads; this stays null if loading throws.
    /// </summary>
    private IEnumerable<DropdownItem<bool>>? _yesNo;
    private MenuDefaults? _menuDefaults;
    
    /// <summary>
    /// Builds a new array on every access, ordered Sunday to Saturday. The labels are the enum
    /// names and are not localized.
    /// </summary>
    private static DropdownItem<DayOfWeek>[] DayOfWeekDropdownItems => new[]
    {
        new DropdownItem<DayOfWeek>(DayOfWeek.Sunday, DayOfWeek.Sunday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Monday, DayOfWeek.Monday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Tuesday, DayOfWeek.Tuesday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Wednesday, DayOfWeek.Wednesday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Thursday, DayOfWeek.Thursday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Friday, DayOfWeek.Friday.ToString()),
        new DropdownItem<DayOfWeek>(DayOfWeek.Saturday, DayOfWeek.Saturday.ToString())
    };


    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            _menuDefaults = await Menu.Defaults.Value;
            // A missing user id becomes 0, and that value is then used for both loading and
            // saving.
            UserId = _menuDefaults.UserId ?? 0;
            
            Model = await HostedOrganizationPoliciesController.GetHostedOrganizationPolicy(UserId);
            await base.OnInitializedAsync();

        }
        finally
        {
            // Runs even when loading throws, so the page always leaves its loading state; the
            // exception still propagates and the dropdown setup below is skipped.
            IsLoading = false;
        }

        _yesNo = new[]
        {
            new DropdownItem<bool>(true, LocalizationHelper.Localize(this, "Yes")),
            new DropdownItem<bool>(false, LocalizationHelper.Localize(this, "No")),
        };

        await base.OnInitializedAsync();
    }


    protected override async Task HandleSubmit()
    {
        try
        {
            // Saves under the UserId set during initialization, so this depends on
            // OnInitializedAsync having completed first.
            await HostedOrganizationPoliciesController.SaveHostedOrganizationPolicy(UserId, Model);
        }
        catch (Exception ex)
        {
            // Failures are shown to the user as a toast instead of propagating; nothing here
            // reports success.
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }
}
