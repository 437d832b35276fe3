/*
 * Renders a panel that reports bandwidth use per package over a date range and lets the user
 * export the same range to Excel. On initialization the range is set to the current calendar
 * month, and FetchData loads every row for that range into _model through IReportsController. The
 * table reads _model back through FetchBandwidthReport rather than calling the server itself. The
 * previous and next month buttons shift _startDate and _endDate and reload, while the export call
 * and the row links reuse the same two dates. UserId must carry a value before the component
 * initializes, because each server call reads UserId.Value.
 */
using System.Threading.Tasks;
using System;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.Extensions.Localization;
using Microsoft.CSharp.RuntimeBinder;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Users;
using Radzen.Blazor;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using NodaTime;
using TalleRex.Core.WebPortal.Dto.Reports;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.BandwidthDashboard
{
    /// <summary>
    /// The two date fields are the single source of the range for fetching, exporting and the edit
    /// links, so any change to how they are set affects all three.
    /// </summary>
    public class BandwidthDashboardPanel : ComponentBase
    {
        /// <summary>
        /// Null only before OnInitializedAsync sets it, or after the ValueChanged callback, whose
        /// type is DateTime?, assigns null. The range caption is drawn only when both dates have
        /// values.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;
        private bool _isLoading;
        /// <summary>
        /// Bound to the export button's IsLoading attribute and set by ExportToExcel around its
        /// server call.
        /// </summary>
        private bool _isExportLoading;
        /// <summary>
        /// Stays null until the first FetchData call returns, and while it is null the spinner is
        /// rendered instead of the table.
        /// </summary>
        private BandwidthReportUi[] _model;

        /// <summary>
        /// Each integer passed to an Open or Add call is a fixed sequence number that Blazor uses
        /// to match output between renders. New calls need their own unique numbers in source
        /// order, and existing ones should not be renumbered. Inside the Panel the order is the
        /// export button, the range caption, the two date inputs, the month buttons, and then
        /// either the spinner or the table.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Panel>(0);
            __builder.AddAttribute(1, "Title", 
           LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "pageTitle")
            );
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(3);
                __builder2.AddAttribute(4, "Type", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Primary);
                // The button's loading state follows _isExportLoading, which ExportToExcel holds
                // true for the duration of the server request.
                __builder2.AddAttribute(5, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                           ExportToExcel
                ));
                __builder2.AddAttribute(6, "Class", "btn btn-default mb-2");
                __builder2.AddAttribute(7, "IsLoading", 
                                                                                _isExportLoading
                );
                __builder2.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(9, 
                     LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "btnExportToExcel")
                    );
                }
                ));
                __builder2.CloseComponent();
                 // The caption uses ToLongDateString, so its wording follows the current culture
                 // of the running thread.
                 if (_startDate.HasValue && _endDate.HasValue)
                {
                    __builder2.OpenElement(10, "div");
                    __builder2.AddAttribute(11, "class", "mb-2");
                    __builder2.AddContent(12, 
                                _startDate.Value.ToLongDateString()
                    );
                    __builder2.AddContent(13, " - ");
                    __builder2.AddContent(14, 
                                                          _endDate.Value.ToLongDateString()
                    );
                    __builder2.CloseElement();
                }
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(15);
                __builder2.AddAttribute(16, "Label", 
                 LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "StartDate")
                );
                __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(18);
                    __builder3.AddAttribute(19, "Value", 
                       _startDate
                    );
                    // The callback only assigns the field. Picking a date here does not call
                    // FetchData, so the table keeps the earlier rows until a month button is
                    // pressed, while export and the edit links use the new value at once.
                    __builder3.AddAttribute(20, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                      __value => _startDate = __value, _startDate)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\r\n    ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(22);
                __builder2.AddAttribute(23, "Label", 
                 LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "EndDate")
                );
                __builder2.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(25);
                    __builder3.AddAttribute(26, "Value", 
                       _endDate
                    );
                    __builder3.AddAttribute(27, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                      __value => _endDate = __value, _endDate)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(28, "\r\n    ");
                __builder2.OpenElement(29, "div");
                __builder2.AddAttribute(30, "class", "mb-4");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(31);
                __builder2.AddAttribute(32, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                 PrevMonthClick
                ));
                __builder2.AddAttribute(33, "Class", "btn btn-default");
                __builder2.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(35, 
                     LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "btnPrevMonth")
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(36, "\r\n        ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(37);
                __builder2.AddAttribute(38, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                 NextMonthClick
                ));
                __builder2.AddAttribute(39, "Class", "btn btn-default");
                __builder2.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(41, 
                     LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "btnNextMonth")
                    );
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                 // The spinner covers two cases: the first load, when _model is still null, and
                 // each reload, when _isLoading is true even though _model holds the previous
                 // rows.
                 if (_model == null || _isLoading)
                {
                    __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(42);
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport.BandwidthReportUi>>(43);
                    // The table gets a delegate rather than the array. FetchBandwidthReport
                    // returns the cached _model, so the table shows whatever the last FetchData
                    // stored.
                    __builder2.AddAttribute(44, "Data", (System.Func<System.Threading.Tasks.Task<TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport.BandwidthReportUi[]>>)(
                              FetchBandwidthReport
                    ));
                    __builder2.AddAttribute(45, "ShowPager", 
                          true
                    );
                    __builder2.AddAttribute(46, "ShowColumnVisibility", 
                                   false
                    );
                    __builder2.AddAttribute(47, "ShowPageSize", 
                            false
                    );
                    __builder2.AddAttribute(48, "ShowInPanel", 
                         false
                    );
                    __builder2.AddAttribute(49, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The first column has no For expression and shows only an eye icon. Its
                        // click passes the whole row to NavigateToEdit, which picks the target
                        // page from that row.
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(50);
                        __builder3.AddComponentParameter(51, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                    __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(52);
                    __builder4.AddAttribute(53, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                                                      () => NavigateToEdit(context)
                    ));
                    __builder4.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.AddMarkupContent(55, "<i class=\"fa fa-eye\"></i>");
                    }
                    ));
                    __builder4.CloseComponent();
                }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(56, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(57);
                        __builder3.AddComponentParameter(58, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.PackageName));
                        __builder3.AddComponentParameter(59, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                             // Package names link to the hosting space only for rows with a
                             // positive PackagesNumber, and a row with zero shows plain text. The
                             // same zero case sends that row's eye icon to the customer edit page.
                             if(context.PackagesNumber > 0)
                            {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(60);
                        __builder4.AddAttribute(61, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                                                      () => NavigateToHostingSpace(context.PackageID)
                        ));
                        __builder4.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(63, 
                                         context.PackageName
                            );
                        }
                        ));
                        __builder4.CloseComponent();
                            }
                            else
                            {
                        __builder4.AddContent(64, 
                                  context.PackageName
                        );
                            }
                }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(65, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(66);
                        __builder3.AddComponentParameter(67, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.StatusID));
                        __builder3.AddComponentParameter(68, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            // The numeric StatusID is shown as a localized name looked up by enum
                            // member name.
                            __builder4.AddContent(69, 
                             GetPackageStatusName(context.StatusID)
                            );
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(70, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(71);
                        __builder3.AddComponentParameter(72, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.QuotaValue));
                        __builder3.AddComponentParameter(73, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            // A quota of -1 is shown as the localized "Unlimited" text, and any
                            // other value is printed as a plain number.
                            __builder4.AddContent(74, 
                             GetAllocatedValue(context.QuotaValue)
                            );
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(75, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(76);
                        __builder3.AddComponentParameter(77, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.Bandwidth));
                        __builder3.AddComponentParameter(78, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            __builder4.AddContent(79, 
                             context.Bandwidth
                            );
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(80, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(81);
                        __builder3.AddComponentParameter(82, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.UsagePercentage));
                        __builder3.AddComponentParameter(83, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            __builder4.AddContent(84, 
                            context.UsagePercentage
                            );
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(85, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(86);
                        __builder3.AddComponentParameter(87, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.Username));
                        __builder3.AddComponentParameter(88, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(89);
                            // Unlike the other links, the username uses a Url built from the row's
                            // UserID instead of a click handler.
                            __builder4.AddAttribute(90, "Url", 
                                           UrlInfo.BuildUrl(Control.Home_Index, userId: context.UserID)
                            );
                            __builder4.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(92, 
                                         context.Username
                                );
                            }
                            ));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(93, "\r\n                ");
                        __builder3.OpenComponent<SimpleColumn<BandwidthReportUi>>(94);
                        __builder3.AddComponentParameter(95, "For", (System.Linq.Expressions.Expression<Func<BandwidthReportUi, object>>)(x => x.PackagesNumber));
                        __builder3.AddComponentParameter(96, "ChildContent", (RenderFragment<BandwidthReportUi>)(context => __builder4 => {
                            __builder4.AddContent(97, 
                             context.PackagesNumber
                            );
                        }));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }

    /// <summary>
    /// Passed to both server calls and read nowhere else. The edit and hosting space links use each
    /// row's own PackageID instead.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// Read with .Value by FetchData and ExportToExcel, so a null here makes those calls throw
    /// InvalidOperationException, starting with the first load in OnInitializedAsync.
    /// </summary>
    [Parameter]
    public int? UserId { get; set; }

    /// <summary>
    /// When true, every eye icon opens the customer edit page regardless of the row's
    /// PackagesNumber.
    /// </summary>
    [Parameter]
    public bool IsCustomerScoped { get; set; } = false;

    /// <summary>
    /// Looks up status names by the enum member name that GetPackageStatusName produces.
    /// </summary>
    [Inject] IStringLocalizer<PackageStatusUi> PackageStatusLoc { get; set; }
    [Inject] NavigationManager Nav { get; set; }
    /// <summary>
    /// Read only once, in OnInitializedAsync, to pick the starting month.
    /// </summary>
    [Inject] IClock clock { get; set; }
    [Inject] IReportsController ReportsController { get; set; }
    [Inject] IJSRuntime JS { get; set; }
    [Inject] CommonJS CommonJS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // NodaTime converts the instant with a zero offset, so today is the UTC date at midnight,
        // which can differ from the local date near midnight.
        var today = clock.GetCurrentInstant().ToDateTimeOffset().Date;
        // Moving back Day - 1 days lands on the 1st. For example, the 17th minus 16 days is the
        // 1st of the same month.
        _startDate = today.AddDays(1 - today.Day);
        // One month after the 1st, less a day, is the last day of the month whatever its length.
        // For example, Feb 1 2024 gives Feb 29 and Apr 1 gives Apr 30.
        _endDate = _startDate.Value.AddMonths(1).AddDays(-1);

        // The first load runs inside initialization, so the first render shows the spinner until
        // it finishes, because _model is still null.
        await FetchData();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Wraps the cached array in a finished task to fit the table's Data delegate type. It makes no
    /// server call, so a reload has to go through FetchData.
    /// </summary>
    async Task<BandwidthReportUi[]> FetchBandwidthReport()
    {
        return await Task.FromResult(_model);
    }

    async Task FetchData()
    {
        // While this is true the table is replaced by the spinner. The flag is reset even if the
        // call throws.
        _isLoading = true;
        try
        {

        // Every call sends the same trailing arguments, int.MaxValue, 0 and "PackageName". Only
        // the user, the package and the two dates change, and the result replaces _model whole.
        _model = await ReportsController.GetPackagesBandwidthPaged(UserId.Value, PackageId, _startDate.Value, _endDate.Value, int.MaxValue, 0, "PackageName");
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Opens the edit page for one row and carries the current range as query parameters.
    /// </summary>
    void NavigateToEdit(BandwidthReportUi row){

        // A row with zero packages, or any row in customer scope, goes to the customer edit page.
        // All other rows go to the package edit page.
        var control = (IsCustomerScoped || row.PackagesNumber == 0) ? Control.BandwidthReport_CustomerEdit : Control.BandwidthReport_Edit;
        // Each date travels as its Ticks count formatted with the invariant culture. The string is
        // therefore plain digits in any culture and holds the full DateTime value, time of day
        // included.
        var queryParams = new QueryParams() { { QueryParam.BandwidthReport_Edit_StartDate, _startDate.Value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                                               { QueryParam.BandwidthReport_Edit_EndDate, _endDate.Value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture) } };
        Nav.NavigateTo(UrlInfo.BuildUrl(control, packageId: row.PackageID, queryParams: queryParams));
    }

    /// <summary>
    /// Opens the hosting space home for the given package id.
    /// </summary>
    void NavigateToHostingSpace(int packageId)
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: packageId));
    }

    string GetAllocatedValue(int quota)
    {
        // -1 is the only value treated as unlimited. Zero and other negatives are printed as
        // numbers, so 500 gives "500" and 0 gives "0".
        if (quota != -1)
        {
            return quota.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        return LocalizationHelper.Localize<BandwidthDashboardPanel>(this, "Unlimited");
    }

    string GetPackageStatusName(int statusId)
    {
        // Casting to the enum and calling ToString gives the member name, which serves as the
        // localizer key. An id with no matching member yields its digits as the key, such as "7".
        var status = ((PackageStatusUi)statusId).ToString();
        return PackageStatusLoc.GetString(status);        
    }

    async Task PrevMonthClick()
    {
        // The start and end dates are stepped separately rather than recomputed. Stepping the
        // start keeps it on the 1st. An end on the last day of a month moves to the last day of
        // the new month. For example, Feb 29 minus one month is Jan 31.
        _startDate = _startDate.Value.AddMonths(-1);
        _endDate = StepEndDate(_endDate.Value, -1);
       await FetchData();
    }

    async Task NextMonthClick()
    {
        // The same rule applies going forward. Jan 31 plus one month is Feb 28 or 29, and Feb 29
        // plus one month is Mar 31.
        _startDate = _startDate.Value.AddMonths(1);
        _endDate = StepEndDate(_endDate.Value, 1);
       await FetchData();
    }

    /// <summary>
    /// Moves an end date by whole months and keeps an end that falls on the last day of its month
    /// on the last day of the new month.
    /// </summary>
    static DateTime StepEndDate(DateTime end, int months)
    {
        // The day after the end is the 1st only when the end is the last day of its month, and
        // that decides the branch.
        var nextDay = end.AddDays(1);
        // Other days use plain AddMonths, which clamps to a shorter month. Jan 15 plus one month
        // is Feb 15. Jan 30 is not a month end, so plus one month it clamps to Feb 28 or 29, and a
        // later step from there is then treated as a month end.
        return nextDay.Day == 1 ? nextDay.AddMonths(months).AddDays(-1) : end.AddMonths(months);
    }

    /// <summary>
    /// Asks the server for a workbook of the current range and hands its bytes to the browser for
    /// saving.
    /// </summary>
    async Task ExportToExcel()
    {
        // Set before the request so the button shows its loading state while the server builds the
        // file.
        _isExportLoading = true;

        ExportReportData result = await ReportsController.ExportBandwidthReportToExcel(UserId.Value, PackageId, _startDate.Value, _endDate.Value);
    
        // The flag is cleared as soon as the server has answered, before the browser save starts,
        // so the button is usable again during the save.
        _isExportLoading = false;

        // The file name and bytes from the server's ExportReportData go to CommonJS.SaveAs as they
        // are. Nothing here renames or inspects them.
        await CommonJS.SaveAs(result.FileName, result.Bytes);
    }
    }
}
