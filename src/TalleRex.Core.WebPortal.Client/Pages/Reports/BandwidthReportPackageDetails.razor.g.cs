#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Reports
{
    using System.Net.Http.Json;
    using System.Security.Claims;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.JSInterop;
    using NodaTime;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Button;
    using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
    using TalleRex.Core.WebPortal.Components.SimpleTable;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Client.Pages.Reports.Components;
    using TalleRex.Core.WebPortal.Controllers;
    using TalleRex.Core.WebPortal.Controllers.Reports;
    using TalleRex.Core.WebPortal.Dto.Reports;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Shared.Url;
    public partial class BandwidthReportPackageDetails : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Reports.Components.ReportSystemInfo>(0);
            __builder.AddComponentParameter(1, "PackageId", (System.Int32)(PackageId));
            __builder.CloseComponent();
            __builder.AddMarkupContent(2, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(3);
            __builder.AddComponentParameter(4, "Collapsed", (System.Boolean)(false));
            __builder.AddAttribute(5, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(6, LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "BandwidthByResources", null));
            }
            ));
            __builder.AddAttribute(7, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "mb-2");
                __builder2.AddContent(10, _dateRange);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(11, "\r\n        ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>>(12);
                __builder2.AddComponentParameter(13, "Data", (System.Func<System.Threading.Tasks.Task<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi[]>>)(() => GetReportData()));
                __builder2.AddComponentParameter(14, "ShowPager", (System.Boolean)(false));
                __builder2.AddComponentParameter(15, "ShowColumnVisibility", (System.Boolean)(false));
                __builder2.AddComponentParameter(16, "ShowPageSize", (System.Boolean)(false));
                __builder2.AddComponentParameter(17, "ShowInPanel", (System.Boolean)(false));
                __builder2.AddComponentParameter(18, "OnRefreshed", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => StateHasChanged())));
                __builder2.AddAttribute(19, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>>(20);
                    __builder3.AddComponentParameter(21, "For", (System.Linq.Expressions.Expression<System.Func<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi, object>>)(x => x.Resource));
                    __builder3.AddComponentParameter(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>)(context => (__builder4) => {
                        __builder4.AddContent(23, context.Resource);
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(24, "\r\n                ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>>(25);
                    __builder3.AddComponentParameter(26, "For", (System.Linq.Expressions.Expression<System.Func<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi, object>>)(x => x.MegaBytesTotal));
                    __builder3.AddComponentParameter(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>)(context => (__builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(28);
                        __builder4.AddComponentParameter(29, "ProgressBarVisible", (System.Boolean)(true));
                        __builder4.AddComponentParameter(30, "ValueMax", (System.Int64)(_bandwidthTotal));
                        __builder4.AddComponentParameter(31, "ValueNow", (System.Int64)(context.MegaBytesTotal));
                        __builder4.AddComponentParameter(32, "ProgressBarType", (TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBarType)(ProgressBarType.Default));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(33, "\r\n                    ");
                        __builder4.OpenElement(34, "span");
                        __builder4.AddAttribute(35, "title", $"{context.BytesTotal} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblBytes", null)}");
                        __builder4.AddContent(36, $"{context.MegaBytesTotal} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblMB", null)}");
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(37, "\r\n                ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>>(38);
                    __builder3.AddComponentParameter(39, "For", (System.Linq.Expressions.Expression<System.Func<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi, object>>)(x => x.MegaBytesSent));
                    __builder3.AddComponentParameter(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>)(context => (__builder4) => {
                        __builder4.OpenElement(41, "span");
                        __builder4.AddAttribute(42, "title", $"{context.BytesSent} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblBytes", null)}");
                        __builder4.AddContent(43, $"{context.MegaBytesSent} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblMB", null)}");
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(44, "\r\n                ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>>(45);
                    __builder3.AddComponentParameter(46, "For", (System.Linq.Expressions.Expression<System.Func<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi, object>>)(x => x.MegaBytesReceived));
                    __builder3.AddComponentParameter(47, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Reports.BandwidthDetailsReportRowUi>)(context => (__builder4) => {
                        __builder4.OpenElement(48, "span");
                        __builder4.AddAttribute(49, "title", $"{context.BytesReceived} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblBytes", null)}");
                        __builder4.AddContent(50, $"{context.MegaBytesReceived} {LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblMB", null)}");
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(51, "\r\n        ");
                __builder2.OpenElement(52, "div");
                __builder2.AddContent(53, LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "Total", null));
                __builder2.AddContent(54, " ");
                __builder2.OpenElement(55, "strong");
                __builder2.AddContent(56, _bandwidthTotal);
                __builder2.AddContent(57, " ");
                __builder2.AddContent(58, LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "lblMB", null));
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(59, "\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(60);
            __builder.AddComponentParameter(61, "Type", (TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)(ButtonType.Button));
            __builder.AddComponentParameter(62, "Style", (TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(ButtonStyle.Secondary));
            __builder.AddComponentParameter(63, "IconClass", "fa fa-times");
            __builder.AddComponentParameter(64, "Class", "mr-1");
            __builder.AddComponentParameter(65, "NavigateUrl", (System.String)(NavigateToStatisticsHomePage()));
            __builder.AddAttribute(66, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(67, LocalizationHelper.Localize<BandwidthReportPackageDetails>(this, "Cancel", null));
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private TalleRex.Core.WebPortal.Controllers.Reports.IReportsController ReportsController { get; set; } = default!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JS { get; set; } = default!;
    }
}
#pragma warning restore 1591
