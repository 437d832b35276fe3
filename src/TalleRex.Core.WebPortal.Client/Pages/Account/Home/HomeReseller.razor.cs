/*
 * Builds a reseller dashboard page made of draggable grid widgets. On initialization it collects
 * the ids of the widgets the current user may see from role permissions and integration settings.
 * It then builds default 12- and 24-column layouts for them as JSON, and prunes any saved layouts
 * down to permitted, enabled widgets. Rendering shows a spinner until loading ends, then an
 * optional controls panel and a grid whose items appear only when their display flag is set. The
 * widget id list is shared state: the defaults, the pruning and the controls panel all read it, so
 * it must be complete before the layouts are built.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Components.GridStack;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

public class HomeReseller : IndexBase
{
    /// <summary>
    /// Ids of the widgets this user may place on the grid, in the order they were granted; it is
    /// filled once during initialization and read by layout pruning and by the controls panel.
    /// </summary>
    private readonly IList<string> _widgetList = new List<string>();
    /// <summary>
    /// Default layout JSON for the 12-column grid, built from the full widget list; it is also
    /// handed to the grid as its default template.
    /// </summary>
    private string _defaultGridTemplate12 = string.Empty;
    private string _defaultGridTemplate24 = string.Empty;
    /// <summary>
    /// Stays null unless the sentiment grading checks pass, and is then passed straight to that
    /// widget.
    /// </summary>
    private string _connectWiseCompanyId = null!;

    [Inject]
    private IDashboardWidgetPermissionsController DashboardWidgetPermissionsController { get; set; } = null!;
    
    [Inject]
    private ITelrivanSettingsController TelrivanSettingsController { get; set; } = null!;

    #region Overrides of IndexBase

    protected override async Task OnInitializedAsync()
    {
        // Keeps the spinner showing while the async work below runs; the finally block clears it
        // even when a step throws.
        IsLoaded = false;
        try
        {
            await base.OnInitializedAsync();
            
            // Account information is added for every user, so the list is never empty and the
            // default layout always has a top row.
            _widgetList.Add("AccountInformation");
            if (AuthHelper.HasPermission(CurrentUser, PeerPerm.Account, RoleAccessTypeUi.UserElevated))
            {
                _widgetList.Add("Accounts");
            }

            if (AuthHelper.HasPermission(CurrentUser, PeerPerm.ScheduledTask, RoleAccessTypeUi.UserElevated))
            {
                _widgetList.Add("ScheduledTasks");
            }

            if (AuthHelper.HasPermission(CurrentUser, PeerPerm.DomainSpace, RoleAccessTypeUi.UserElevated))
            {
                _widgetList.Add("HostingSpaces");
            }

            // Runs after the permission checks, so sentiment grading, when granted, is the last id
            // in the list.
            await SetSentimentGrading();
            
            // The defaults are built only now, after every id is known; building them earlier
            // would leave out widgets added later.
            var availableWidgets = _widgetList.ToArray();
            _defaultGridTemplate12 = GenerateDefaultLayout(12, availableWidgets, useAllWidgets: true);
            _defaultGridTemplate24 = GenerateDefaultLayout(24, availableWidgets, useAllWidgets: true);

            // A missing saved template is replaced by the default; a saved one is only pruned, so
            // widgets granted since it was saved are not added to it.
            if (WidgetSettings?.GridTemplate12 is null)
            {
                WidgetSettings.GridTemplate12 = _defaultGridTemplate12;
            }
            else
            {
                WidgetSettings.GridTemplate12 = OptimizeExistingLayout(WidgetSettings.GridTemplate12, 12);
            }
            
            if (WidgetSettings?.GridTemplate24 is null)
            {
                WidgetSettings.GridTemplate24 = _defaultGridTemplate24;
            }
            else
            {
                WidgetSettings.GridTemplate24 = OptimizeExistingLayout(WidgetSettings.GridTemplate24, 24);
            }
        }
        catch (Exception e)
        {
            // Any failure in loading, permission checks or layout work ends up here as a toast
            // message rather than breaking the page.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            IsLoaded = true;
        }
    }

    /// <summary>
    /// Adds the sentiment grading widget only when three gates pass in order: the integration is
    /// enabled, ticket search is configured, and the user has a non-empty company id. Each failure
    /// returns early and leaves the widget out.
    /// </summary>
    private async Task SetSentimentGrading()
    {
        if (!await ConnectWiseController.IsConnectWiseIntegrationEnabled())
        {
            return;
        }
        
        if (!await TelrivanSettingsController.IsAzureTicketSearchConfigured())
        {
            return;
        }

        // Stored in the field because the rendered widget needs the same company id later.
        _connectWiseCompanyId = await ConnectWiseController.GetUserConnectWiseCompanyId(UserId);
        if (string.IsNullOrEmpty(_connectWiseCompanyId))
        {
            return;
        }

        // Peer users need an explicit dashboard widget permission; every other user, and a null
        // user, takes the else branch and gets the widget.
        if (CurrentUser?.IsPeer ?? false)
        {
            try
            {
                if (await DashboardWidgetPermissionsController.HasDashboardWidgetPermission(
                        nameof(SentimentGrading).ToLower()))
                {
                    _widgetList.Add(nameof(SentimentGrading));
                }
            }
            catch (Exception ex)
            {
                // A failed permission check is only logged, and the widget stays off the list.
                Console.WriteLine($"Error checking SentimentGrading widget permission: {ex.Message}");
            }
        }
        else
        {
            _widgetList.Add(nameof(SentimentGrading));
        }
    }

    /// <summary>
    /// Maps each widget id to its fixed default position for the column count and serializes the
    /// list as compact JSON. With useAllWidgets false, ids whose display flag is off are skipped;
    /// both calls in this page pass true, so the defaults contain every permitted widget.
    /// </summary>
    private string GenerateDefaultLayout(int columns, IList<string> widgetIds, bool useAllWidgets = false)
    {
        var enabledWidgetIds = useAllWidgets ? widgetIds : widgetIds.Where(IsWidgetEnabled);
        var layoutItems = enabledWidgetIds
            .Select(widgetId => GetDefaultWidgetLayout(widgetId, columns))
            .ToList();
        
        // A null naming policy writes the property names exactly as declared on the layout type,
        // matching the deserialization options used when pruning.
        var jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = false,
            PropertyNamingPolicy = null
        };
        return JsonSerializer.Serialize(layoutItems, jsonOptions);
    }

    /// <summary>
    /// Drops saved items whose id is no longer permitted or whose display flag is off. For example,
    /// a saved layout holding Accounts and ScheduledTasks for a user who lost the scheduled task
    /// permission comes back with only the Accounts item.
    /// </summary>
    private string OptimizeExistingLayout(string layoutJson, int columns)
    {
        try
        {
            var layoutItems = JsonSerializer.Deserialize<List<GridItemLayout>>(layoutJson, new JsonSerializerOptions 
            { 
                PropertyNamingPolicy = null 
            });
            // A literal "null" JSON payload deserializes to null; the input is then kept as it is.
            if (layoutItems == null) return layoutJson;

            var validLayoutItems = layoutItems
                .Where(item => _widgetList.Contains(item.Id) && IsWidgetEnabled(item.Id))
                .ToList();

            // When nothing was removed, the original string is returned unchanged instead of being
            // re-serialized.
            if (validLayoutItems.Count == layoutItems.Count) return layoutJson;
            
            var jsonOptions = new JsonSerializerOptions
            {
                WriteIndented = false,
                PropertyNamingPolicy = null
            };
            return JsonSerializer.Serialize(validLayoutItems, jsonOptions);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error optimizing layout: {ex.Message}");
            return layoutJson;
        }
    }

    /// <summary>
    /// Fixed default positions for the 12-column grid. Account information spans the full width
    /// from y 0 with height 36; Accounts (x 0) and ScheduledTasks (x 6) share the next row at y 36,
    /// each 6 wide; HostingSpaces starts at 36 + 48 = 84, and SentimentGrading at 84 + 48 = 132.
    /// The positions stay fixed even when an earlier widget is absent.
    /// </summary>
    private static GridItemLayout GetDefaultWidgetLayoutForMediumGrid(string widgetId, int columns)
    {
        var baseLayout = new GridItemLayout { Id = widgetId };

        switch (widgetId)
        {
            case "AccountInformation":
                baseLayout.W = 12;
                baseLayout.H = 36;
                baseLayout.X = 0;
                baseLayout.Y = 0;
                baseLayout.MinW = 12;
                baseLayout.MinH = 30;
                break;
            case "Accounts":
                baseLayout.W = 6;
                baseLayout.H = 48;
                baseLayout.X = 0;
                baseLayout.Y = 36;
                baseLayout.MinW = 6;
                baseLayout.MinH = 48;
                break;
            case "ScheduledTasks":
                baseLayout.W = 6;
                baseLayout.H = 48;
                baseLayout.X = 6;
                baseLayout.Y = 36;
                baseLayout.MinW = 6;
                baseLayout.MinH = 48;
                break;
            case "HostingSpaces":
                baseLayout.W = 12;
                baseLayout.H = 48;
                baseLayout.X = 0;
                baseLayout.Y = 84;
                baseLayout.MinW = 6;
                baseLayout.MinH = 48;
                break;
            case "SentimentGrading":
                baseLayout.W = 12;
                baseLayout.H = 88;
                baseLayout.X = 0;
                baseLayout.Y = 132;
                baseLayout.MinW = 12;
                baseLayout.MinH = 88;
                break;
            default:
                // Reached through GetDefaultWidgetLayout, columns is always 12 here, so an unknown
                // id gets width 12 and minimum width 6.
                baseLayout.W = columns == 12 ? 12 : 8;
                baseLayout.H = 40;
                baseLayout.X = 0;
                baseLayout.Y = 0;
                baseLayout.MinW = columns == 12 ? 6 : 4;
                baseLayout.MinH = 20;
                break;
        }

        return baseLayout;
    }
    
    /// <summary>
    /// Fixed default positions for the 24-column grid, with the same vertical rows as the 12-column
    /// table. Accounts takes x 0 to 8 and ScheduledTasks x 8 to 24, together filling the 24
    /// columns.
    /// </summary>
    private static GridItemLayout GetDefaultWidgetLayoutForLargeGrid(string widgetId, int columns)
    {
        var baseLayout = new GridItemLayout { Id = widgetId };

        switch (widgetId)
        {
            case "AccountInformation":
                baseLayout.W = 24;
                baseLayout.H = 36;
                baseLayout.X = 0;
                baseLayout.Y = 0;
                baseLayout.MinW = 24;
                baseLayout.MinH = 30;
                break;
            case "Accounts":
                baseLayout.W = 8;
                baseLayout.H = 48;
                baseLayout.X = 0;
                baseLayout.Y = 36;
                baseLayout.MinW = 8;
                baseLayout.MinH = 48;
                break;
            case "ScheduledTasks":
                baseLayout.W = 16;
                baseLayout.H = 48;
                baseLayout.X = 8;
                baseLayout.Y = 36;
                baseLayout.MinW = 8;
                baseLayout.MinH = 48;
                break;
            case "HostingSpaces":
                baseLayout.W = 24;
                baseLayout.H = 48;
                baseLayout.X = 0;
                baseLayout.Y = 84;
                baseLayout.MinW = 8;
                baseLayout.MinH = 48;
                break;
            case "SentimentGrading":
                // Unlike the other full-row widgets here, sentiment grading keeps width 12, so it
                // fills only half of the 24 columns.
                baseLayout.W = 12;
                baseLayout.H = 88;
                baseLayout.X = 0;
                baseLayout.Y = 132;
                baseLayout.MinW = 12;
                baseLayout.MinH = 88;
                break;
            default:
                // Reached through GetDefaultWidgetLayout, columns is 24 here, so an unknown id
                // gets width 8 and minimum width 4.
                baseLayout.W = columns == 12 ? 12 : 8;
                baseLayout.H = 40;
                baseLayout.X = 0;
                baseLayout.Y = 0;
                baseLayout.MinW = columns == 12 ? 6 : 4;
                baseLayout.MinH = 20;
                break;
        }

        return baseLayout;
    }
    
    /// <summary>
    /// Chooses the position table by column count. Any other count yields an empty layout item with
    /// no id. The method is also passed down to child widgets as a cascading value.
    /// </summary>
    private static GridItemLayout GetDefaultWidgetLayout(string widgetId, int columns)
    {
        return columns switch
        {
            12 => GetDefaultWidgetLayoutForMediumGrid(widgetId, columns),
            24 => GetDefaultWidgetLayoutForLargeGrid(widgetId, columns),
            _ => new GridItemLayout()
        };
    }

    /// <summary>
    /// Looks up a property on the display settings type whose name equals the widget id, so ids
    /// must match those property names exactly. A bool or bool? property decides the result, and a
    /// null value counts as disabled. When no such property exists, or no display settings are
    /// loaded, the widget counts as enabled.
    /// </summary>
    private bool IsWidgetEnabled(string widgetId)
    {
        if (WidgetSettings?.DisplaySettings == null) return true;

        var propertyInfo = typeof(DisplaySettingsUi).GetProperty(widgetId);
        if (propertyInfo != null && (propertyInfo.PropertyType == typeof(bool?) || propertyInfo.PropertyType == typeof(bool)))
        {
            // Unboxing a boxed bool as bool? works, so one cast covers both property types.
            return (bool?)propertyInfo.GetValue(WidgetSettings.DisplaySettings) ?? false;
        }

        return true;
    }

    /// <summary>
    /// Component sequence numbers are fixed constants, so each branch keeps stable positions in the
    /// render tree across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (IsLoaded)
        {
            // The controls panel receives the permitted widget list; its reset button is shown
            // only when the current user is not the owner.
            if (IsControlsRender)
            {
                __builder.OpenComponent<WidgetControls>(0);
                __builder.AddComponentParameter(1, "Data", _widgetList);
                __builder.AddComponentParameter(2, "UserId", UserId);
                __builder.AddComponentParameter(3, "Settings", WidgetSettings);
                __builder.AddComponentParameter(4, "ShowPersonalizedResetButton", !IsCurrentUserOwner);
                __builder.AddComponentParameter(5, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChangedWithMessages));
                __builder.AddComponentParameter(6, "OnPersonalizedReset", EventCallback.Factory.Create(this, ResetPersonalizedViewSettings));
                __builder.CloseComponent();
            }

            // Children of the grid receive the default-layout lookup as a cascading value of type
            // Func<string, int, GridItemLayout>.
            __builder.OpenComponent<CascadingValue<Func<string, int, GridItemLayout>>>(7);
            __builder.AddComponentParameter(8, "Value", (Func<string, int, GridItemLayout>)GetDefaultWidgetLayout);
            __builder.AddComponentParameter(9, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<GridStack>(10);
                __builder2.AddComponentParameter(11, "GridTemplate12", WidgetSettings?.GridTemplate12);
                __builder2.AddComponentParameter(12, "GridTemplate24", WidgetSettings?.GridTemplate24);
                __builder2.AddComponentParameter(13, "DefaultGridTemplate12", _defaultGridTemplate12);
                __builder2.AddComponentParameter(14, "DefaultGridTemplate24", _defaultGridTemplate24);
                // The grid reports saves as a (string, int) tuple, which is split into the two
                // arguments of SaveGrid.
                __builder2.AddComponentParameter(15, "OnSaveGrid", EventCallback.Factory.Create<(string, int)>(this, args => SaveGrid(args.Item1, args.Item2)));
                __builder2.AddAttribute(16, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Items are shown from display flags alone and not from the permission list,
                    // and a null display settings object hides every widget. Grid positions come
                    // from the templates, not from the order of items here.
                    if (WidgetSettings?.DisplaySettings?.AccountInformation == true)
                    {
                        __builder3.OpenComponent<ConfigurableGridStackItem>(17);
                        __builder3.AddComponentParameter(18, "WidgetId", "AccountInformation");
                        __builder3.AddAttribute(19, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<AccountInformation>(20);
                            __builder4.AddComponentParameter(21, "UserId", UserId);
                            __builder4.AddComponentParameter(22, "SelectedUser", SelectedUser);
                            __builder4.AddComponentParameter(23, "Settings", WidgetSettings);
                            __builder4.AddComponentParameter(24, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }

                    if (WidgetSettings?.DisplaySettings?.Accounts == true)
                    {
                        __builder3.OpenComponent<ConfigurableGridStackItem>(25);
                        __builder3.AddComponentParameter(26, "WidgetId", "Accounts");
                        __builder3.AddAttribute(27, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<Components.Widgets.Accounts>(28);
                            __builder4.AddComponentParameter(29, "UserId", UserId);
                            __builder4.AddComponentParameter(30, "Settings", WidgetSettings);
                            __builder4.AddComponentParameter(31, "OptionTypes", typeof(AccountsSettingsUi));
                            __builder4.AddComponentParameter(32, "SettingsPropertyName", "AccountsSettings");
                            // Accounts is the one widget wired to the handler with messages; the
                            // others use the plain settings handler.
                            __builder4.AddComponentParameter(33, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChangedWithMessages));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }

                    if (WidgetSettings?.DisplaySettings?.SentimentGrading == true)
                    {
                        __builder3.OpenComponent<ConfigurableGridStackItem>(34);
                        __builder3.AddComponentParameter(35, "WidgetId", "SentimentGrading");
                        __builder3.AddAttribute(36, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<Components.Widgets.SentimentGrading>(37);
                            __builder4.AddComponentParameter(38, "UserId", UserId);
                            // This is the company id resolved while checking sentiment grading; it
                            // stays null when those checks stopped early.
                            __builder4.AddComponentParameter(39, "ConnectWiseCompanyId", _connectWiseCompanyId);
                            __builder4.AddComponentParameter(40, "Settings", WidgetSettings);
                            __builder4.AddComponentParameter(41, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }

                    if (WidgetSettings?.DisplaySettings?.ScheduledTasks == true)
                    {
                        __builder3.OpenComponent<ConfigurableGridStackItem>(42);
                        __builder3.AddComponentParameter(43, "WidgetId", "ScheduledTasks");
                        __builder3.AddAttribute(44, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<Components.Widgets.ScheduledTasks>(45);
                            __builder4.AddComponentParameter(46, "UserId", UserId);
                            __builder4.AddComponentParameter(47, "PackageId", PackageId);
                            __builder4.AddComponentParameter(48, "Settings", WidgetSettings);
                            __builder4.AddComponentParameter(49, "OptionTypes", typeof(ScheduledTasksSettingsUi));
                            __builder4.AddComponentParameter(50, "SettingsPropertyName", "ScheduledTasksSettings");
                            __builder4.AddComponentParameter(51, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }

                    if (WidgetSettings?.DisplaySettings?.HostingSpaces == true)
                    {
                        __builder3.OpenComponent<ConfigurableGridStackItem>(52);
                        __builder3.AddComponentParameter(53, "WidgetId", "HostingSpaces");
                        __builder3.AddAttribute(54, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<Components.Widgets.HostingSpaces>(55);
                            __builder4.AddComponentParameter(56, "UserId", UserId);
                            __builder4.AddComponentParameter(57, "Settings", WidgetSettings);
                            __builder4.AddComponentParameter(58, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }
                }));
                // Keeps a reference to the rendered grid in the GridStack property after it is
                // created.
                __builder2.AddComponentReferenceCapture(59, value => GridStack = (GridStack)value);
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        else
        {
            // Shown until initialization finishes, even when it ended in an error.
            __builder.OpenComponent<Spinner>(60);
            __builder.CloseComponent();
        }
    }

    #endregion
}
