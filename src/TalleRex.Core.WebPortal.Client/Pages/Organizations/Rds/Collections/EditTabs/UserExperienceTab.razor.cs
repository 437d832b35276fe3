/*
 * Shows and saves the user-experience settings of one RDS collection as a routed Blazor page. On
 * initialization it checks the current user's tab access, and only then loads the settings for the
 * collection id from the query string into Model through the injected controller. DoSubmit sends
 * Model back, shows toasts and reloads. Flag-enum properties are drawn as checkbox groups by
 * RenderTreeBuilder fragments, which read and write the bound property through a property
 * expression. Dropdown choices come from fixed string lists, with labels looked up by a key prefix
 * plus the value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using ExpressionHelper = TalleRex.Core.WebPortal.Shared.Helpers.ExpressionHelper;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections/edit/user-experience")]
public partial class UserExperienceTab : ComponentBase
{
    /// <summary>
    /// Starts true so that any render before OnInitializedAsync finishes sees the loading state. It
    /// is cleared whether or not data was loaded.
    /// </summary>
    private bool _isLoading = true;

    [Inject] protected IRdsSettingsController Controller { get; set; } = default!;

    /// <summary>
    /// Starts as an empty instance so the page can render when the tab is unavailable and LoadData
    /// never runs. LoadData replaces it as a whole.
    /// </summary>
    private EditCollectionUserExperienceUi Model { get; set; } = new();

    /// <summary>
    /// None is excluded because HasFlag of zero is always true, so its box would always show as
    /// checked. All is also kept out of the per-role user checkboxes.
    /// </summary>
    private static readonly RdsUserRoleUi[] UserRoleExcept = [RdsUserRoleUi.None, RdsUserRoleUi.All];
    /// <summary>
    /// Only None is left out of the device roles, for the same HasFlag reason given above.
    /// </summary>
    private static readonly RdsDeviceRoleUi[] DeviceRoleExcept = [RdsDeviceRoleUi.None];

    [Inject] private IconsService I { get; set; } = default!;

    [Inject] protected IJSRuntime JS { get; set; } = default!;

    [Inject] protected AuthStateProvider AuthStateProvider { get; set; } = default!;

    /// <summary>
    /// These are bound from the query string and stay 0 when absent. Of them, only CollectionId is
    /// used in this class.
    /// </summary>
    [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "collectionId")] public int CollectionId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }

    /// <summary>
    /// The empty string comes first, so the dropdown offers an empty choice. Its label key is the
    /// bare prefix.
    /// </summary>
    private static IEnumerable<string> ScreenSaverTimeOutsValues =>
        new List<string>
        {
            "",
            "10",
            "20",
            "30",
            "40",
            "50",
            "60"
        };

    /// <summary>
    /// Each value is appended to the key prefix, so "10" looks up Label_DD_ScreenServerTimeout10
    /// and "" looks up Label_DD_ScreenServerTimeout. As an expression-bodied property, it builds a
    /// new array on every access.
    /// </summary>
    private DropdownSelectorItem<string>[] ScreenSaverTimeOuts =>
        ScreenSaverTimeOutsValues
            .Select(x => new DropdownSelectorItem<string>(x, this.Localize("Label_DD_ScreenServerTimeout" + x)))
            .ToArray();

    /// <summary>
    /// The strings are passed through unchanged as dropdown values, and the list order is kept as
    /// written rather than sorted.
    /// </summary>
    private static IEnumerable<string> RestrictedMyComputerDrivesValues =>
        new List<string>
        {
            "",
            "3",
            "4",
            "8",
            "7",
            "15",
            "67108863"
        };

    private DropdownSelectorItem<string>[] RestrictedMyComputerDrives =>
        RestrictedMyComputerDrivesValues
            .Select(x => new DropdownSelectorItem<string>(x, this.Localize("Label_DD_RestrictDrives" + x)))
            .ToArray();

    /// <summary>
    /// The list holds an empty choice and then 5 to 40 in steps of 5. Labels are built the same way
    /// as for the screen-saver timeouts.
    /// </summary>
    private static IEnumerable<string> DriveSpaceThresholdValues =>
        new List<string>
        {
            "",
            "5",
            "10",
            "15",
            "20",
            "25",
            "30",
            "35",
            "40"
        };

    private DropdownSelectorItem<string>[] DriveSpaceThresholds =>
        DriveSpaceThresholdValues
            .Select(x => new DropdownSelectorItem<string>(x, this.Localize("Label_DD_DriveSpaceThreshold" + x)))
            .ToArray();

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        var user = await AuthStateProvider.GetCurrentUser();
        var tabAccess = RdsCollectionEditAccess.FromUser(user);

        // When the tab is not available, Model keeps its empty default instance.
        if (tabAccess.IsTabAvailable(EditTab.UserExperience))
        {
            await LoadData();
        }
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        // Because the parameter is an int, a missing collectionId query value means 0 is
        // requested.
        Model = await Controller.GetUserExperienceSettings(CollectionId);
    }

    private async Task DoSubmit()
    {
        try
        {
            // The spinner is disposed when the try block is left, which happens before the catch
            // block runs, so a failure toast appears without the spinner.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await Controller.UpdateUserExperienceSettings(Model);
            await JsHelper.ToastSuccess(JS, this.Localize("Message_SaveCollectionSettingsSuccess"));
            await JsHelper.ToastWarning(JS, this.Localize("Message_RestartRequired"));
            // Reloading replaces Model with the state held after the save.
            await LoadData();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, this.Localize("Message_SaveCollectionSettingsFailed"));
            // The error is rethrown after the toast, so it still reaches the event caller.
            throw;
        }
    }

    private bool FlagIsChecked<T>(Expression<Func<T>> forExpr, T key) where T : struct, Enum
    {
        var val = ExpressionHelper.GetExpressionPropertyValue(forExpr);
        // HasFlag is true when every bit of key is set in val. A zero key is therefore always
        // true.
        return val.HasFlag(key);
    }

    private void OnFlagCheckedChanged<T>(Expression<Func<T>> forExpr, T key, bool isChecked) where T : struct, Enum
    {
        var property = ExpressionHelper.GetExpressionTargetProperty(forExpr);
        var instance = ExpressionHelper.GetExpressionTargetObject(forExpr);

        var valAsInt = Convert.ToInt32(ExpressionHelper.GetExpressionPropertyValue(forExpr));
        var keyAsInt = Convert.ToInt32(key);

        // Adding sets the bit only while it is clear, and subtracting clears it only while it is
        // set. The checkbox state, rendered from FlagIsChecked, supplies that. Example: value 5
        // with key 2 checked gives 7; value 5 with key 4 unchecked gives 1.
        var newVal = isChecked ? valAsInt + keyAsInt : valAsInt - keyAsInt;
        // Parsing the numeric string yields the enum value even for combinations that have no
        // named member.
        property.SetValue(instance, Enum.Parse<T>(newVal.ToString()));
        // This re-renders the page so every checkbox picks up its new Checked value.
        StateHasChanged();
    }

    private RenderFragment RenderUserRoleSelection(Expression<Func<RdsUserRoleUi>> forExpr) =>
        RenderEnumSelection(forExpr, UserRoleExcept);

    /// <summary>
    /// Wraps the checkbox group in a CollapsedPanel. Its header is the bound property's name,
    /// localized through Model.
    /// </summary>
    private RenderFragment RenderRolePanel<T>(Expression<Func<T>> forExpr, T[] except) where T : struct, Enum =>
        builder =>
        {
            // Sequence numbers restart at 0 in each nested fragment because every lambda fills its
            // own builder.
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, nameof(CollapsedPanel.ThinLayout), true);
            builder.AddComponentParameter(2, nameof(CollapsedPanel.Class), "ux-group");
            builder.AddAttribute(3, nameof(CollapsedPanel.Header), (RenderFragment)(b =>
            {
                b.OpenElement(0, "span");
                b.AddAttribute(1, "class", "ux-group-title");
                b.AddContent(2,
                    Model.Localize(ExpressionHelper.GetExpressionTargetProperty(forExpr).Name));
                b.CloseElement();
            }));
            builder.AddAttribute(4, nameof(CollapsedPanel.Body), (RenderFragment)(b =>
            {
                b.OpenElement(0, "div");
                b.AddAttribute(1, "class", "ux-flat-body");
                b.AddContent(2, RenderEnumSelection(forExpr, except));
                b.CloseElement();
            }));
            builder.CloseComponent();
        };

    private RenderFragment RenderEnumSelection<T>(Expression<Func<T>> forExpr, T[] except)
        where T : struct, Enum =>
        builder =>
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, nameof(FormGroup.ChildContent), (RenderFragment)(builder2 =>
            {
                // LINQ Except also removes duplicates, so enum members sharing one numeric value
                // produce a single checkbox.
                foreach (var option in Enum.GetValues(ExpressionHelper.GetExpressionTargetType(forExpr)).Cast<T>()
                             .Except(except))
                {
                    builder2.OpenComponent<CheckBox>(0);
                    builder2.AddComponentParameter(1, nameof(CheckBox.Label), option.Localize());
                    builder2.AddComponentParameter(2, nameof(CheckBox.Checked), FlagIsChecked(forExpr, option));
                    // Passing this as receiver lets the callback re-render this component. Each
                    // loop pass captures its own option.
                    builder2.AddComponentParameter(3, nameof(CheckBox.CheckedChanged),
                        EventCallback.Factory.Create<bool>(this, val =>
                        {
                            OnFlagCheckedChanged(forExpr, option, val);
                        }));
                    builder2.AddComponentParameter(4, nameof(CheckBox.Class), "mr-3");
                    builder2.CloseComponent();
                }
            }));
            builder.CloseComponent();
        };
}
