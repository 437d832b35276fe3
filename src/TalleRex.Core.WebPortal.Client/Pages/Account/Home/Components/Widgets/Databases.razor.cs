/*
 * Widget that shows used and allocated quota for up to five database kinds of the current package,
 * each linking to its own page. On initialization it walks the bool properties of
 * DatabaseSettingsUi, maps each to a QuotaUi value and fetches that quota either from the cascaded
 * package context or from the quotas controller, storing the results in _quotas keyed by property
 * name. Rendering shows a spinner until loading ends. Then, for each kind that has a quota and a
 * matching menu control, it registers a filter entry and, if the saved setting is on, draws a
 * DatabaseItem. The same property names key the settings, the filters and _quotas, so all three
 * must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    /// <summary>
    /// Settings, PackageId, UserId, Filters, Js and the Clear, Remove and OnFiltersChanged handlers
    /// are inherited, not declared here.
    /// </summary>
    public class Databases : WidgetBase
    {
        #region PublicObservablePropertyes

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; } = default!;

        /// <summary>
        /// When this context carries quotas they are used instead of one controller call per kind;
        /// a null or empty list falls back to the controller.
        /// </summary>
        [CascadingParameter]
        protected PackageContextUi? PackageContext { get; set; }
        #endregion PublicObservablePropertyes
      
        #region PrivateObservablePropertyes

        /// <summary>
        /// Filled once during initialization and keyed by DatabaseSettingsUi property name, for
        /// example "ShowMySql", the same key BuildRenderTree looks up with nameof and writes into
        /// Filters.
        /// </summary>
        private readonly IDictionary<string, QuotaValueInfoUi> _quotas = new Dictionary<string, QuotaValueInfoUi>();

        #endregion PrivateObservablePropertyes

        #region MyRegion

        /// <summary>
        /// Stays false while quotas load so the body shows a spinner; it is set in finally so that
        /// a failed load still replaces the spinner with content.
        /// </summary>
        private bool _isContentLoaded = false;
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await LoadQuotas();
            }
            catch (Exception ex)
            {
                // The toast reports the failure, but any quotas added before it remain in _quotas
                // and still render.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isContentLoaded = true;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Reads the named bool from Settings.DatabasesSettings by reflection; a null settings
        /// object, an unknown name or a non-bool property all yield false. For example, with
        /// DatabasesSettings null, IsSettingAllowed("ShowMySql") returns false and the MySQL item
        /// stays hidden.
        /// </summary>
        private bool IsSettingAllowed(string name)
        {
            var value = Settings.DatabasesSettings is null
                ? null
                : typeof(DatabaseSettingsUi).GetProperty(name)?.GetValue(Settings.DatabasesSettings);
            if (value is not bool b)
            {
                return false;
            }

            return b;
        }

        /// <summary>
        /// Maps a DatabaseSettingsUi property name to the QuotaUi it reports on; any other name
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static QuotaUi GetQuotaLabel(string settingName)
        {
            return settingName switch
            {
                nameof(DatabaseSettingsUi.ShowSqlServer) => QuotaUi.MsSqlServer,
                nameof(DatabaseSettingsUi.ShowMsSqlServerLinux) => QuotaUi.MsSqlServerLinux,
                nameof(DatabaseSettingsUi.ShowMySql) => QuotaUi.MySql,
                nameof(DatabaseSettingsUi.ShowMySqlLinux) => QuotaUi.MySqlLinux,
                nameof(DatabaseSettingsUi.ShowODBCDSNs) => QuotaUi.Odbc,
                _ => throw new ArgumentOutOfRangeException(nameof(settingName), settingName, null)
            };
        }

        /// <summary>
        /// Errors are not caught here. OnInitializedAsync catches them and shows them once.
        /// </summary>
        private async Task LoadQuotas()
        {
            // Without a package there is nothing to query: _quotas stays empty, so the body
            // renders an empty container and adds no filters.
            if (PackageId is null)
            {
                return;
            }

            var settingPropertyInfo = typeof(DatabaseSettingsUi).GetProperties();
            // Every public bool property of DatabaseSettingsUi, on or off, is passed to
            // GetQuotaLabel, so a setting that is off still gets its filter option. A new bool
            // property needs its own case there, or the switch throws and the load stops partway.
            foreach (var prop in settingPropertyInfo)
            {
                if (prop.PropertyType == typeof(bool))
                {
                    var quotaLabel = GetQuotaLabel(prop.Name);
                    var quota = await ResolveQuotaAsync(quotaLabel);
                    // Add throws on a repeated key; property names are unique, so each name is
                    // added once per load.
                    _quotas.Add(prop.Name, quota);
                }
            }
        }

        private async Task<QuotaValueInfoUi> ResolveQuotaAsync(QuotaUi quotaUi)
        {
            // A non-empty QuotasArray is taken as complete: a kind missing from it gets an empty
            // QuotaValueInfoUi, which is non-null, so its item still renders. Only a null or empty
            // array leads to the controller call, and PackageId is non-null there because
            // LoadQuotas returned early otherwise.
            var quota = PackageContext?.QuotasArray?.Count > 0
                ? PackageContext.QuotasArray.FirstOrDefault(q => q.Quota == quotaUi) ?? new QuotaValueInfoUi()
                : await PackageQuotasController.GetQuota(PackageId!.Value, quotaUi);

            return quota;
        }
        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames across
            // renders; each must stay unique within its builder.
            builder.OpenComponent<WidgetLayout>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title", null));
            builder.AddAttribute(2, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<Options>(3);
                header.AddComponentParameter(4, "Data", Filters);
                header.AddComponentParameter(5, "OnClear", EventCallback.Factory.Create(this, () => Clear()));
                header.AddComponentParameter(6, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Databases")));
                // Filter toggles made in the header come back as a name-to-bool map, handled by
                // OnFiltersChanged.
                header.AddComponentParameter(7, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
                header.CloseComponent();
            }));
            builder.AddAttribute(8, "BodyContent", (RenderFragment)(body =>
            {
                if (!_isContentLoaded)
                {
                    // Sequence 42 is used nowhere else in this fragment, so the spinner and the
                    // loaded content never share a frame number.
                    body.OpenComponent<Spinner>(42);
                    body.CloseComponent();
                    return;
                }

                body.OpenElement(9, "div");
                body.AddAttribute(10, "class", "databases");
                // A valueless attribute in the form used by component-scoped CSS, so the styles
                // scoped to this widget apply to the div.
                body.AddAttribute(11, "b-k85vzvmcx1");

                // A kind missing from _quotas leaves its variable null, which skips its block
                // below.
                _quotas.TryGetValue(nameof(DatabaseSettingsUi.ShowSqlServer), out var sqlServer);
                _quotas.TryGetValue(nameof(DatabaseSettingsUi.ShowMsSqlServerLinux), out var sqlServerLinux);
                _quotas.TryGetValue(nameof(DatabaseSettingsUi.ShowMySql), out var mySql);
                _quotas.TryGetValue(nameof(DatabaseSettingsUi.ShowMySqlLinux), out var mySqlLinux);
                _quotas.TryGetValue(nameof(DatabaseSettingsUi.ShowODBCDSNs), out var odbc);

                // An item needs both a quota and a matching menu control; its filter is registered
                // even when the setting is off, so the user can switch it back on.
                if (sqlServer != null && IsMenuControlContains(Control.SpaceMsSqlServer_Index))
                {
                    // TryAdd keeps the first value, so later renders never overwrite an entry
                    // already in Filters; the initial value is the saved setting, or false when
                    // settings are absent.
                    Filters.TryAdd(nameof(DatabaseSettingsUi.ShowSqlServer), Settings.DatabasesSettings?.ShowSqlServer ?? false);
                    // Visibility is read from Settings.DatabasesSettings, not from the Filters
                    // entry just added.
                    if (IsSettingAllowed(nameof(DatabaseSettingsUi.ShowSqlServer)))
                    {
                        body.OpenComponent<DatabaseItem>(12);
                        // The link targets the page of the same control checked above, for this
                        // user and package.
                        body.AddComponentParameter(13, "LinkUrl", UrlInfo.BuildUrl(Control.SpaceMsSqlServer_Index, UserId, PackageId, null, null));
                        body.AddComponentParameter(14, "IconClass", "brilalin-database");
                        body.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "SQLServer", null));
                        body.AddComponentParameter(16, "UsedValue", sqlServer.QuotaUsedValue);
                        body.AddComponentParameter(17, "AllocatedValue", sqlServer.QuotaAllocatedValue);
                        body.CloseComponent();
                    }
                }

                // Each remaining kind repeats this pattern with its own control, setting name,
                // title key and a sequence range that must not overlap the others.
                if (sqlServerLinux != null && IsMenuControlContains(Control.SpaceMsSqlServerLinux_Index))
                {
                    Filters.TryAdd(nameof(DatabaseSettingsUi.ShowMsSqlServerLinux), Settings.DatabasesSettings?.ShowMsSqlServerLinux ?? false);
                    if (IsSettingAllowed(nameof(DatabaseSettingsUi.ShowMsSqlServerLinux)))
                    {
                        body.OpenComponent<DatabaseItem>(18);
                        body.AddComponentParameter(19, "LinkUrl", UrlInfo.BuildUrl(Control.SpaceMsSqlServerLinux_Index, UserId, PackageId, null, null));
                        body.AddComponentParameter(20, "IconClass", "brilalin-database");
                        body.AddComponentParameter(21, "Title", LocalizationHelper.Localize(this, "SQLServerLinux", null));
                        body.AddComponentParameter(22, "UsedValue", sqlServerLinux.QuotaUsedValue);
                        body.AddComponentParameter(23, "AllocatedValue", sqlServerLinux.QuotaAllocatedValue);
                        body.CloseComponent();
                    }
                }

                if (mySql != null && IsMenuControlContains(Control.SpaceMySQL_Index))
                {
                    Filters.TryAdd(nameof(DatabaseSettingsUi.ShowMySql), Settings.DatabasesSettings?.ShowMySql ?? false);
                    if (IsSettingAllowed(nameof(DatabaseSettingsUi.ShowMySql)))
                    {
                        body.OpenComponent<DatabaseItem>(24);
                        body.AddComponentParameter(25, "LinkUrl", UrlInfo.BuildUrl(Control.SpaceMySQL_Index, UserId, PackageId, null, null));
                        body.AddComponentParameter(26, "IconClass", "brilalin-database");
                        body.AddComponentParameter(27, "Title", LocalizationHelper.Localize(this, "MySQL", null));
                        body.AddComponentParameter(28, "UsedValue", mySql.QuotaUsedValue);
                        body.AddComponentParameter(29, "AllocatedValue", mySql.QuotaAllocatedValue);
                        body.CloseComponent();
                    }
                }

                if (mySqlLinux != null && IsMenuControlContains(Control.SpaceMySQLLinux_Index))
                {
                    Filters.TryAdd(nameof(DatabaseSettingsUi.ShowMySqlLinux), Settings.DatabasesSettings?.ShowMySqlLinux ?? false);
                    if (IsSettingAllowed(nameof(DatabaseSettingsUi.ShowMySqlLinux)))
                    {
                        body.OpenComponent<DatabaseItem>(30);
                        body.AddComponentParameter(31, "LinkUrl", UrlInfo.BuildUrl(Control.SpaceMySQLLinux_Index, UserId, PackageId, null, null));
                        body.AddComponentParameter(32, "IconClass", "brilalin-database");
                        body.AddComponentParameter(33, "Title", LocalizationHelper.Localize(this, "MySQLLinux", null));
                        body.AddComponentParameter(34, "UsedValue", mySqlLinux.QuotaUsedValue);
                        body.AddComponentParameter(35, "AllocatedValue", mySqlLinux.QuotaAllocatedValue);
                        body.CloseComponent();
                    }
                }

                if (odbc != null && IsMenuControlContains(Control.SpaceOdbc_Index))
                {
                    Filters.TryAdd(nameof(DatabaseSettingsUi.ShowODBCDSNs), Settings.DatabasesSettings?.ShowODBCDSNs ?? false);
                    if (IsSettingAllowed(nameof(DatabaseSettingsUi.ShowODBCDSNs)))
                    {
                        body.OpenComponent<DatabaseItem>(36);
                        body.AddComponentParameter(37, "LinkUrl", UrlInfo.BuildUrl(Control.SpaceOdbc_Index, UserId, PackageId, null, null));
                        // ODBC uses a different icon class from the database kinds above.
                        body.AddComponentParameter(38, "IconClass", "brilalin-database-link");
                        body.AddComponentParameter(39, "Title", LocalizationHelper.Localize(this, "ODBCDSNs", null));
                        body.AddComponentParameter(40, "UsedValue", odbc.QuotaUsedValue);
                        body.AddComponentParameter(41, "AllocatedValue", odbc.QuotaAllocatedValue);
                        body.CloseComponent();
                    }
                }

                // Closes the container div opened before the per-kind blocks, whether or not any
                // item was drawn.
                body.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
