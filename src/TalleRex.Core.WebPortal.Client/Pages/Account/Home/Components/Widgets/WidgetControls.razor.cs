/*
 * Modal dialog that lets the user choose which home-page widgets are shown. On initialization it
 * builds a map from widget name to visibility, limited to the DisplaySettingsUi properties named
 * in Data, with values from Settings.DisplaySettings. It also subscribes to
 * BtnWidgetGridPushedEvent on the component bus, and that event opens the dialog. Every checkbox
 * change writes to both the map and Settings.DisplaySettings, so Save only has to raise
 * OnSettingsChanged. Reset turns every widget back on. The render tree is built by hand and
 * captures the ModalDialog into Ref, which the bus handler and SaveControls call through.
 */
using System.Collections.Concurrent;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

/// <summary>
/// IDisposable lets the bus subscription made in OnInitialized be removed when the component is
/// disposed.
/// </summary>
public class WidgetControls : WidgetBase, IDisposable
{
    #region Properties

    [Inject] IHomeController HomeController { get; set; }

    [Parameter] public IList<string> Data { get; set; }
    [Parameter] public EventCallback OnPersonalizedReset { get; set; }
    [Parameter] public bool ShowPersonalizedResetButton { get; set; }

    public ModalDialog Ref { get; set; }

    #endregion

    #region Fields

    /// <summary>
    /// Holds only the DisplaySettingsUi properties named in Data, in the order reflection returns
    /// them; this order drives the checkbox order in the dialog.
    /// </summary>
    private IDictionary<string, bool> _displaySettings { get; } = new Dictionary<string, bool>();
    /// <summary>
    /// Maps widget name to icon suffix. Every name in _displaySettings needs an entry here, because
    /// rendering indexes this map directly and a missing key throws KeyNotFoundException.
    /// </summary>
    private IDictionary<string, string> _iconClasses { get; } = new Dictionary<string, string>();
    private bool _isSaving;

    /// <summary>
    /// True when every widget is already shown, which disables Reset; it is also true for an empty
    /// map.
    /// </summary>
    private bool _isResetDisabled => _displaySettings.Values.All(v => v);

    #endregion

    #region PublicMethods

    protected override void OnInitialized()
    {
        // Runs before base.OnInitialized, so it relies only on the Data and Settings parameters
        // and not on MenuItems.
        SetDisplaySettings();

        // The handler is a method group, so the one passed to UnSubscribe in Dispose matches it.
        Bus.Subscribe<BtnWidgetGridPushedEvent>(DisplayWidgetControlsEventHandler);

        base.OnInitialized();
    }

    public void Dispose()
    {
        Bus.UnSubscribe<BtnWidgetGridPushedEvent>(DisplayWidgetControlsEventHandler);
    }

    /// <summary>
    /// Opens the dialog on each grid-button event; Ref is assigned by the reference capture in
    /// BuildRenderTree.
    /// </summary>
    private Task DisplayWidgetControlsEventHandler(MessageArgs message, CancellationToken cancellationToken)
    {
        return Ref.OpenDialog();
    }

    private void SetDisplaySettings()
    {
        //DisplaySettings
        var displaySettings = typeof(DisplaySettingsUi).GetProperties();
        foreach (var setting in displaySettings)
        {
            if (Data.Contains(setting.Name))
            {
                // A null property value counts as hidden.
                _displaySettings.Add(setting.Name, (bool?)setting.GetValue(Settings.DisplaySettings) ?? false);
            }
        }

        _iconClasses.Add("Tickets", "ticket");
        _iconClasses.Add("TopTicketsbyType", "ticket");
        _iconClasses.Add("TopCustomersByTickets", "ticket");
        _iconClasses.Add("HostingSpaces", "db");
        _iconClasses.Add("Account", "home");
        _iconClasses.Add("Accounts", "home");
        _iconClasses.Add("AccountInformation", "active-user");
        _iconClasses.Add("Sla", "sla");
        _iconClasses.Add("MicrosoftLinks", "window");
        _iconClasses.Add("Employees", "employees");
        _iconClasses.Add("EmployeesTimecard", "employees");
        _iconClasses.Add("Documentation", "list");
        _iconClasses.Add("SmileBack", "smile");
        _iconClasses.Add("HyperV", "device");
        _iconClasses.Add("Organizations", "castle");
        _iconClasses.Add("ScheduledTasks", "drive-maps");
        _iconClasses.Add("Web", "cloud");
        _iconClasses.Add("Databases", "database");
        _iconClasses.Add("Mail", "mailbox");
        _iconClasses.Add("Domains", "world");
        _iconClasses.Add("OnBoarding", "active-user");
        _iconClasses.Add("SentimentGrading", "smile");
        _iconClasses.Add("ServiceWatch", "danger");
    }

    /// <summary>
    /// The personalized-reset callback runs first when its button is shown, then every widget is
    /// switched on. ToList takes a snapshot, so the loop does not enumerate the dictionary that
    /// HandleCheckChanged assigns into.
    /// </summary>
    private async Task Reset()
    {
        if (ShowPersonalizedResetButton)
        {
            await OnPersonalizedReset.InvokeAsync();
        }

        var settings = _displaySettings.ToList();

        foreach (var setting in settings)
        {
            HandleCheckChanged(setting.Key, true);
        }
    }

    /// <summary>
    /// While the parent handles OnSettingsChanged, _isSaving disables the OK button and
    /// SetInProcess marks the dialog busy. The checkbox changes are already in
    /// Settings.DisplaySettings, so no data is passed.
    /// </summary>
    private async Task SaveControls()
    {
        _isSaving = true;
        Ref.SetInProcess(true);
        await OnSettingsChanged.InvokeAsync();
        _isSaving = false;
        Ref.SetInProcess(false);
    }

    /// <summary>
    /// Keeps the map and Settings.DisplaySettings in step; a key that is not a DisplaySettingsUi
    /// property updates only the map.
    /// </summary>
    private void HandleCheckChanged(string key, bool value)
    {
        _displaySettings[key] = value;
        typeof(DisplaySettingsUi).GetProperty(key)?.SetValue(Settings.DisplaySettings, value);
    }
    #endregion

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed per source location so the renderer can match frames between
    /// renders; the loop reuses 19 to 24 for every widget.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "widget-modal");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize<WidgetControls>(this, "Title", null));
        builder.AddComponentParameter(4, "Centered", true);
        // Reset sits on the cancel button, so CloseOnCancel false keeps the dialog open after a
        // reset.
        builder.AddComponentParameter(5, "CloseOnCancel", false);
        builder.AddComponentParameter(6, "OkButtonCaption", LocalizationHelper.Localize<WidgetControls>(this, "Save", null));
        builder.AddComponentParameter(7, "CancelButtonCaption", LocalizationHelper.Localize<WidgetControls>(this, "Reset", null));
        builder.AddComponentParameter(8, "OnOkButtonClick", EventCallback.Factory.Create(this, new Func<Task>(SaveControls)));
        builder.AddComponentParameter(9, "OnCancelButtonClick", EventCallback.Factory.Create(this, new Func<Task>(Reset)));
        builder.AddComponentParameter(10, "CancelButtonDisabled", _isResetDisabled);
        builder.AddComponentParameter(11, "OkButtonDisabled", _isSaving);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(13, "h4");
            content.AddAttribute(14, "class", "widget-modal__subtitle");
            content.AddContent(15, LocalizationHelper.Localize<WidgetControls>(this, "Subtitle", null));
            content.CloseElement();

            content.OpenElement(17, "div");
            content.AddAttribute(18, "class", "widget-modal__container");

            foreach (var displaySetting in _displaySettings)
            {
                content.OpenComponent<WidgetControl>(19);
                content.AddComponentParameter(20, "Title", LocalizationHelper.Localize<WidgetControls>(this, displaySetting.Key + "_Title", null));
                content.AddComponentParameter(21, "Text", LocalizationHelper.Localize<WidgetControls>(this, displaySetting.Key + "_Text", null));
                // The icon name gets the "brilalin-" prefix, e.g. "Mail" gives "brilalin-mailbox".
                content.AddComponentParameter(22, "IconClassName", "brilalin-" + _iconClasses[displaySetting.Key]);
                content.AddComponentParameter(23, "IsChecked", displaySetting.Value);
                content.AddComponentParameter(24, "IsCheckedChanged",
                    EventCallback.Factory.Create<bool>(this, value => HandleCheckChanged(displaySetting.Key, value)));
                content.CloseComponent();
            }

            content.CloseElement();
        }));
        // Ref receives the ModalDialog instance once it is rendered; before that, Ref is null.
        builder.AddComponentReferenceCapture(25, value => Ref = (ModalDialog)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    #endregion
}
