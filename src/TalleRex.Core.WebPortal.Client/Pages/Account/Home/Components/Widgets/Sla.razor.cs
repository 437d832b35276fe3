/*
 * Dashboard widget that lists SLA figures from ConnectWise as name and value pairs and colours
 * each value as danger or active against policy thresholds. On start it first decides whether the
 * viewer may see all employees' figures, then loads the minimum utilization rate from the check-in
 * policy, then loads the figures for everyone or for one user. That order matters because the load
 * reads the permission flag to pick its branch. A failed load leaves an empty list, so the body
 * shows a not-bound-account notice or a no-data message instead. Clicking a row opens the details
 * for that figure's key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public class Sla : WidgetBase
{
    [Inject]
    private IDashboardWidgetPermissionsController DashboardWidgetPermissionsController { get; set; } = null!;
    [Inject]
    private ICheckInController CheckInController { get; set; } = null!;
    private bool _isLoaded;
    private int _targetSLAComplianceRate;
    private int _minUtilizationRate;
    private IDictionary<string, string>? _slaValues;
    /// <summary>
    /// True only for users with the ResourcesManager role; peers with that role also need the
    /// server to grant the widget permission.
    /// </summary>
    private bool _hasAllEmployeesPermission;
    /// <summary>
    /// Set when the load fails with an API error whose message mentions NotBoundAccount; it selects
    /// the message shown when there is no data.
    /// </summary>
    private bool _hasNotBoundAccountError;

    protected override async Task OnInitializedAsync()
    {
        await CheckPermissions();
        await LoadMinUtilizationRate();
        await LoadData();
        await base.OnInitializedAsync();
    }

    private async Task CheckPermissions()
    {
        try
        {
            var selectedUser = SelectedUser;
            if (selectedUser is not null && selectedUser.IsPeer && selectedUser.Role == UserRoleUi.ResourcesManager)
            {
                // The permission is looked up by the lower-cased class name, "sla".
                _hasAllEmployeesPermission = await DashboardWidgetPermissionsController.HasAllEmployeesPermission(nameof(Sla).ToLower());
            }
            else if (selectedUser is not null && !selectedUser.IsPeer && selectedUser.Role == UserRoleUi.ResourcesManager)
            {
                _hasAllEmployeesPermission = true; // Regular users with Resources Manager role should have AllEmployees access
            }
            else
            {
                _hasAllEmployeesPermission = false;
            }
        }
        catch (Exception ex)
        {
            // Log error but don't break the component
            Console.WriteLine($"Error checking SLA All Employees permission: {ex.Message}");
            // Any failure falls back to the single-user view rather than stopping initialization.
            _hasAllEmployeesPermission = false;
        }
    }

    private async Task LoadMinUtilizationRate()
    {
        try
        {
            // Load only MinUtilizationRate from CheckIn policy
            var checkInPolicy = await CheckInController.GetCheckInPolicy();
            // A null policy or a null rate gives the same 80 as the catch block.
            _minUtilizationRate = checkInPolicy?.MinUtilizationRate ?? 80;
        }
        catch
        {
            // If policy is not set up, use default value
            _minUtilizationRate = 80;
        }
    }

    private async Task LoadData()
    {
        try
        {
            if (_hasAllEmployeesPermission)
            {
                _slaValues = await ConnectWiseController.GetSlaValues(UserId);
            }
            else
            {
                var userSlaValues = await ConnectWiseController.GetSlaValuesByUserId(UserId);
                // A UtilizationRate of "—" means no value, so the single-user view drops that row
                // instead of showing the dash; the other entries are copied unchanged.
                if (userSlaValues.TryGetValue("UtilizationRate", out var utilizationRate) && utilizationRate == "—")
                {
                    _slaValues = userSlaValues
                        .Where(kvp => kvp.Key != "UtilizationRate")
                        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }
                else
                {
                    _slaValues = userSlaValues;
                }
            }

            // Without a policy the target stays 0, so no non-negative compliance value is marked
            // danger.
            if (ConnectWisePolicy is not null)
            {
                _targetSLAComplianceRate = ConnectWisePolicy.TargetSLAComplianceRate;
            }
        }
        catch (ApiException apiex)
        {
            _slaValues = new Dictionary<string, string>();
            // The NotBoundAccount case appears as a notice in the body rather than as an error
            // toast.
            if (apiex.Message.Contains("NotBoundAccount"))
            {
                _hasNotBoundAccountError = true;
            }
            else
            {
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, apiex);
            }
        }
        catch (Exception ex)
        {
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            _slaValues = new Dictionary<string, string>();
        }
        finally
        {
            // Set on every path so the spinner is replaced, either by the list or by one of the
            // fallback messages.
            _isLoaded = true;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Expects the form "&lt;h&gt;h &lt;m&gt;m": "2h 15m" gives 135 minutes and returns true, while
    /// "2h 0m" gives exactly 120 and returns false. A part that does not parse counts as 0.
    /// </summary>
    private static bool IsMoreThan2Hours(string value)
    {
        var time = value.Split(' ');
        int.TryParse(time[0].Replace("h", string.Empty), out var hours);
        int.TryParse(time[1].Replace("m", string.Empty), out var minutes);

        var totalMinutes = hours * 60 + minutes;
        return totalMinutes > 120;
    }

    /// <summary>
    /// Returns the suffix of the value's CSS class, "danger" or "active"; keys not listed here and
    /// values that fail to parse give "active".
    /// </summary>
    private string GetColorState(string key, string value)
    {
        switch (key)
        {
            case "Lag":
                // Check if value is more than 2 hours in format "1h 30m"
                if (IsMoreThan2Hours(value))
                {
                    return "danger";
                }
                break;
            case "Compliance":
                // For "92.5%" with a target of 95, the parsed 92.5 is below the target and is
                // marked danger; a value equal to the target is not.
                if (double.TryParse(value.Replace("%", string.Empty), out var compliance) &&
                    compliance < _targetSLAComplianceRate)
                {
                    return "danger";
                }
                break;
            case "Responded":
            case "RespPlan":
            case "Resolved":
                // Check if value is more than 1
                if (double.TryParse(value, out var numericValue) && numericValue > 1.0)
                {
                    return "danger";
                }
                break;
            case "UtilizationRate":
                // Check if utilization rate is below minimum
                if (IsUtilizationRateBelowMinimum(value))
                {
                    return "danger";
                }
                break;
        }
        return "active";
    }
    
    private bool IsUtilizationRateBelowMinimum(string utilizationRateText)
    {
        // An empty value or the "—" placeholder is never flagged.
        if (string.IsNullOrEmpty(utilizationRateText) || utilizationRateText == "—")
        {
            return false;
        }
        
        // Extract numeric part from text (e.g., "84%" -> 84)
        var numericPart = utilizationRateText.Replace("%", "").Trim();
        if (decimal.TryParse(numericPart, out var utilizationRate))
        {
            // With the default minimum of 80, "79.9%" is below it and "80%" is not.
            var isBelow = utilizationRate < _minUtilizationRate;
            return isBelow;
        }
        
        return false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WidgetLayout>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title", null));
        builder.AddAttribute(2, "HeaderContent", (RenderFragment)(header =>
        {
            header.OpenComponent<Options>(3);
            header.AddComponentParameter(4, "OnRemove", EventCallback.Factory.Create(this, () => Remove(nameof(Sla))));
            header.CloseComponent();
        }));
        builder.AddAttribute(5, "BodyContent", (RenderFragment)(body =>
        {
            // Until LoadData finishes a spinner shows. After that the body shows the list if there
            // are values, otherwise the not-bound notice, otherwise the no-data message.
            if (_isLoaded)
            {
                if (_slaValues?.Any() == true)
                {
                    body.OpenElement(6, "ul");
                    body.AddAttribute(7, "class", "widget-list");
                    foreach (var pair in _slaValues)
                    {
                        body.OpenElement(8, "li");
                        body.AddAttribute(9, "class", "widget-list__li");
                        // The click passes the localized key as Owner and the raw key as Type to
                        // OpenSlaDetails.
                        body.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenSlaDetails(new OnOpenSlaDetails
                        {
                            Owner = LocalizationHelper.Localize(this, pair.Key, null),
                            Type = pair.Key
                        })));
                        body.OpenComponent<LinkButton>(11);
                        body.AddComponentParameter(12, "Class", "widget-list__title");
                        body.AddAttribute(13, "ChildContent", (RenderFragment)(title =>
                        {
                            title.AddContent(14, LocalizationHelper.Localize(this, pair.Key, null));
                        }));
                        body.CloseComponent();
                        body.AddMarkupContent(15, "\r\n                            ");
                        body.OpenElement(16, "span");
                        // The colour class is computed for each row, for example
                        // widget-list__count--danger.
                        body.AddAttribute(17, "class", "widget-list__count widget-list__count--big widget-list__count--" + GetColorState(pair.Key, pair.Value));
                        body.AddContent(18, pair.Value);
                        body.CloseElement();
                        body.CloseElement();
                    }
                    body.CloseElement();
                }
                else if (_hasNotBoundAccountError)
                {
                    body.OpenElement(19, "div");
                    body.AddContent(20, LocalizationHelper.Localize(this, "NotBoundAccount", null));
                    body.CloseElement();
                }
                else
                {
                    body.OpenElement(21, "div");
                    body.AddContent(22, LocalizationHelper.Localize(this, "NoDataFound", null));
                    body.CloseElement();
                }
            }
            else
            {
                body.OpenComponent<Spinner>(23);
                body.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
