/*
 * Base component for home-page widgets that gathers the menu controls a user can reach and keeps a
 * filter dictionary in step with part of the widget settings. On initialization it walks the
 * MenuItem and ExtraMenuItem trees and collects the Control parsed from each item URL into one
 * set, which derived widgets query. For filters, SettingsPropertyName selects a property of
 * WidgetSettingsUi and OptionTypes supplies the bool properties to track. FillFilters seeds
 * Filters from that object, and OnFiltersChanged and Clear write back to it. Remove switches off
 * one display flag and notifies the parent through OnSettingsChanged.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

/// <summary>
/// Derived widget components inherit the injected services, parameters and helpers below; nothing
/// here renders markup.
/// </summary>
public class WidgetBase : ComponentBase
{
    #region Properties

    [Inject] protected ComponentBus Bus { get; set; }
    [Inject] protected CommonJS CommonJs { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }
    [Inject] protected IConnectWiseController ConnectWiseController { get; set; }
    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }
    [Inject] protected IPackageController PackageController { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }

    [Parameter] public int UserId { get; set; }
    [Parameter] public int? PackageId { get; set; }
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public UserUi SelectedUser { get; set; }
    [Parameter] public MenuItem MenuItem { get; set; }
    [Parameter] public MenuItem ExtraMenuItem { get; set; }
    [Parameter] public IDictionary<QuotaUi, bool> QuotasRights { get; set; }
    [Parameter] public WidgetSettingsUi Settings { get; set; }
    [Parameter] public EventCallback OnSettingsChanged { get; set; }
    [Parameter] public Type OptionTypes { get; set; }
    [Parameter] public string SettingsPropertyName { get; set; }
    [Parameter] public EventCallback<OnOpenSlaDetails> OnOpenSlaDetails { get; set; }
    [Parameter] public Guid? O365TenantId { get; set; }
    [Parameter] public ConnectWisePolicyUi ConnectWisePolicy { get; set; }
    /// <summary>
    /// Starts empty, so IsMenuControlContains returns false rather than failing when no menu is
    /// supplied.
    /// </summary>
    protected HashSet<Control> MenuItems { get; set; } = new();

    #endregion

    #region Fields

    /// <summary>
    /// Maps each bool property name of OptionTypes to its state; OnFiltersChanged replaces this
    /// instance with the caller's dictionary rather than copying into it.
    /// </summary>
    protected IDictionary<string, bool> Filters = new Dictionary<string, bool>();

    #endregion
    #region Public methods

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // MenuItem's controls replace the empty set first, then ExtraMenuItem's are merged in, and
        // the set collapses any duplicates.
        if (MenuItem is not null && MenuItem.Items.Any())
        {
            MenuItems = GetMenuItems(MenuItem.Items);
        }

        if (ExtraMenuItem is not null && ExtraMenuItem.Items.Any())
        {
            MenuItems.UnionWith(GetMenuItems(ExtraMenuItem.Items));
        }
    }

    /// <summary>
    /// True when the control came from a URL at any depth of either menu tree.
    /// </summary>
    protected bool IsMenuControlContains(Control control)
    {
        return MenuItems.Contains(control);
    }

    /// <summary>
    /// Must run once per Filters instance, because Dictionary.Add throws on a key that is already
    /// present. The object read from Settings must be an instance of OptionTypes, since
    /// OptionTypes' PropertyInfo objects are read from it.
    /// </summary>
    protected void FillFilters(bool? value = null)
    {
        if (OptionTypes == null || SettingsPropertyName == null)
        {
            throw new Exception("The parameter 'OptionsType' is null");
        }

        var settingsPropertyValue = typeof(WidgetSettingsUi).GetProperty(SettingsPropertyName)
            ?.GetValue(Settings);

        var properties = OptionTypes.GetProperties();

        foreach (var property in properties)
        {
            if (property.PropertyType != typeof(bool))
            {
                continue;
            }

            // An explicit value wins for every entry; otherwise the settings object's value is
            // used, and a null object or a null value gives false. For example, FillFilters(true)
            // sets every entry to true, while FillFilters() with the object's property false gives
            // false.
            Filters.Add(property.Name, value ?? (settingsPropertyValue is null ? false : (bool?)property.GetValue(settingsPropertyValue) ?? false));
        }
    }

    /// <summary>
    /// Writes each incoming entry onto the same-named property of the selected settings object.
    /// Keys with no matching property are skipped, nothing is written when that object is null, and
    /// OnSettingsChanged is not raised.
    /// </summary>
    protected void OnFiltersChanged(IDictionary<string, bool> value)
    {
        if (OptionTypes == null || SettingsPropertyName == null)
        {
            throw new Exception("The parameter 'OptionsType' is null");
        }

        Filters = value;

        var settingsPropertyValue = typeof(WidgetSettingsUi).GetProperty(SettingsPropertyName)
            ?.GetValue(Settings);

        foreach (var setting in Filters)
        {
            settingsPropertyValue?.GetType().GetProperty(setting.Key)?.SetValue(settingsPropertyValue, setting.Value);
        }
    }

    protected void Clear()
    {
        if (OptionTypes == null || SettingsPropertyName == null)
        {
            throw new Exception("The parameter 'OptionsType' is null");
        }

        // Only existing keys are reset; the set of keys is unchanged.
        foreach (var value in Filters)
        {
            Filters[value.Key] = false;
        }

        // The settings object is reset through OptionTypes' bool properties, so it must also be an
        // OptionTypes instance.
        var properties = OptionTypes.GetProperties();
        foreach (var property in properties)
        {
            if (property.PropertyType == typeof(bool))
            {
                var settingsPropertyValue = typeof(WidgetSettingsUi).GetProperty(SettingsPropertyName)
                    ?.GetValue(Settings);
                property.SetValue(settingsPropertyValue, false);
            }
        }
    }

    /// <summary>
    /// Hides one widget by setting the named DisplaySettings flag to false, then raises
    /// OnSettingsChanged so the parent can persist or re-render.
    /// </summary>
    protected async Task Remove(string propertyName)
    {
        if (Settings.DisplaySettings == null)
        {
            throw new NullReferenceException("Display settings are null");
        }

        var property = Settings.DisplaySettings.GetType().GetProperty(propertyName);

        if (property == null)
        {
            throw new ArgumentException(
                $"Property '{propertyName}' does not exist on type 'DisplaySettings'");
        }

        property.SetValue(Settings.DisplaySettings, false);
        await OnSettingsChanged.InvokeAsync();
    }

    protected async Task OpenSlaDetails(OnOpenSlaDetails details)
    {
        // Without a bound delegate the request is dropped without error.
        if (OnOpenSlaDetails.HasDelegate)
        {
            await OnOpenSlaDetails.InvokeAsync(details);
        }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Depth-first walk: each item adds the Control parsed from its non-empty URL, then recurses
    /// into its children, so a parent and all its descendants contribute. Items whose URL parses
    /// without a Control add nothing.
    /// </summary>
    private HashSet<Control> GetMenuItems(List<MenuItem> menuItems)
    {
        var controls = new HashSet<Control>();

        if (menuItems is null || menuItems.Count == 0)
        {
            return controls;
        }

        foreach (var item in menuItems)
        {
            if (!string.IsNullOrEmpty(item.Url))
            {
                var urlInfo = UrlInfo.Parse(item.Url);
                if (urlInfo.Control != null)
                {
                    controls.Add(urlInfo.Control);
                }
            }
                
            if (item.Items.Any())
            {
                foreach (var control in GetMenuItems(item.Items))
                {
                    controls.Add(control);
                }
            }
        }

        return controls;
    }

    #endregion
}
