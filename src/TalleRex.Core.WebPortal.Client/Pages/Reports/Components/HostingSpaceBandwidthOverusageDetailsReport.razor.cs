/*
 * Shows a read-only summary of one hosting space's bandwidth overusage from the Model parameter,
 * or only a spinner while Model is null. The top section has a link to the hosting space page, the
 * target server, the creation date, the status and a link to the owner's user page. A collapsible
 * panel then shows the StartDate–EndDate range with the allocated, used and overusage amounts in
 * MB, and a last line prints today's date from the injected clock. Every label is a localized
 * string looked up against this component type, and the markup is built by hand on a
 * RenderTreeBuilder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;

namespace TalleRex.Core.WebPortal.Client.Pages.Reports.Components;

public class HostingSpaceBandwidthOverusageDetailsReport : ComponentBase
{
    /// <summary>
    /// Stays null until the parent supplies it, which is why BuildRenderTree checks it before
    /// reading any member.
    /// </summary>
    [Parameter] public OverusageDetailsReportUi Model { get; set; } = null!;

    [Parameter]
    public DateTime StartDate { get; set; }

    [Parameter]
    public DateTime EndDate { get; set; }

    /// <summary>
    /// The bottom date is read from this injected IClock, not DateTime.Now, so whichever clock is
    /// registered decides the shown date.
    /// </summary>
    [Inject] private IClock clock { get; set; } = null!;

    /// <summary>
    /// Only the Active status gets the "text-success" class; every other status gets an empty class
    /// attribute, so the status text keeps its default colour.
    /// </summary>
    private string StatusColorClass()
    {
        return Model.Status == PackageStatusUi.Active ? "text-success" : "";
    }

    /// <summary>
    /// Blazor's diffing matches frames across renders by these literal sequence numbers, so give
    /// any added frame a new constant number and never compute or reuse one, even inside the nested
    /// fragments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Until Model arrives, only the spinner is rendered and none of the Model members below
        // are touched.
        if (Model == null)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }

        __builder.OpenComponent<LinkButton>(1);
        // The link to the space home page takes both the user id and the hosting space id from
        // Model.
        __builder.AddComponentParameter(2, "Url",
            UrlInfo.BuildUrl(Control.SpaceHome_Index, Model.UserId, Model.HostingSpaceId));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(linkBuilder =>
        {
            linkBuilder.AddContent(4,
                LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lnkNavigateToHostingSpacePage"));
        }));
        __builder.CloseComponent();
        // These markup frames only carry the whitespace between components; they don't affect
        // layout, but they still take part in the sequence numbering.
        __builder.AddMarkupContent(5, "\r\n    ");

        __builder.OpenComponent<EditorWithLabel>(6);
        __builder.AddComponentParameter(7, "Class", "mb-3");
        __builder.AddComponentParameter(8, "Label",
            LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblTargetServer"));
        __builder.AddAttribute(9, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenElement(10, "span");
            // A null ServerName falls back to the localized "Unknown" text instead of leaving an
            // empty span.
            editorBuilder.AddContent(11,
                Model.ServerName ?? LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "Unknown"));
            editorBuilder.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(12, "\r\n    ");

        __builder.OpenComponent<EditorWithLabel>(13);
        __builder.AddComponentParameter(14, "Class", "mb-3");
        __builder.AddComponentParameter(15, "Label",
            LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblCreated"));
        __builder.AddAttribute(16, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenElement(17, "span");
            editorBuilder.AddContent(18, Model.CreationDate);
            editorBuilder.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(19, "\r\n    ");

        __builder.OpenComponent<EditorWithLabel>(20);
        __builder.AddComponentParameter(21, "Class", "mb-3");
        __builder.AddComponentParameter(22, "Label",
            LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblStatus"));
        __builder.AddAttribute(23, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenElement(24, "strong");
            // The class is worked out on every render, so a change of Model.Status shows up the
            // next time the component renders.
            editorBuilder.AddAttribute(25, "class", StatusColorClass());
            editorBuilder.AddContent(26, Model.StatusName);
            editorBuilder.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(27, "\r\n    ");

        __builder.OpenComponent<EditorWithLabel>(28);
        __builder.AddComponentParameter(29, "Class", "mb-3");
        __builder.AddComponentParameter(30, "Label",
            LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblUser"));
        __builder.AddAttribute(31, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<LinkButton>(32);
            // Unlike the first link, the user link is built from UserId alone.
            editorBuilder.AddComponentParameter(33, "Url", UrlInfo.BuildUrl(Control.Home_Index, Model.UserId));
            editorBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.AddContent(35, Model.UserEmail);
            }));
            editorBuilder.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<CollapsedPanel>(36);
        __builder.AddAttribute(37, "Header", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.AddContent(38,
                LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "pnlOverusageByResourcesTitle"));
        }));
        __builder.AddAttribute(39, "Body", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenElement(40, "div");
            // Both dates use the current culture's long date format; if the parent never sets
            // them, they show DateTime's default value, 1 January 0001.
            bodyBuilder.AddContent(41, StartDate.ToLongDateString());
            bodyBuilder.AddContent(42, " - ");
            bodyBuilder.AddContent(43, EndDate.ToLongDateString());
            bodyBuilder.CloseElement();
            bodyBuilder.AddMarkupContent(44, "\r\n            ");

            bodyBuilder.OpenComponent<EditorWithLabel>(45);
            bodyBuilder.AddComponentParameter(46, "Class", "mb-3");
            bodyBuilder.AddComponentParameter(47, "Label",
                LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblAllocated"));
            bodyBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenElement(49, "span");
                // Casting to object picks the AddContent(int, object) overload, which renders the
                // value's ToString text, followed by a space and the localized MB unit; the Used
                // and Overusage lines below follow the same pattern.
                editorBuilder.AddContent(50, (object)Model.Allocated);
                editorBuilder.AddContent(51, " ");
                editorBuilder.AddContent(52,
                    LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblMB"));
                editorBuilder.CloseElement();
            }));
            bodyBuilder.CloseComponent();
            bodyBuilder.AddMarkupContent(53, "\r\n            ");

            bodyBuilder.OpenComponent<EditorWithLabel>(54);
            bodyBuilder.AddComponentParameter(55, "Class", "mb-3");
            bodyBuilder.AddComponentParameter(56, "Label",
                LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblUsed"));
            bodyBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenElement(58, "span");
                editorBuilder.AddContent(59, (object)Model.Used);
                editorBuilder.AddContent(60, " ");
                editorBuilder.AddContent(61,
                    LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblMB"));
                editorBuilder.CloseElement();
            }));
            bodyBuilder.CloseComponent();
            bodyBuilder.AddMarkupContent(62, "\r\n            ");

            bodyBuilder.OpenComponent<EditorWithLabel>(63);
            bodyBuilder.AddComponentParameter(64, "Class", "mb-3");
            bodyBuilder.AddComponentParameter(65, "Label",
                LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblOverusage"));
            bodyBuilder.AddAttribute(66, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenElement(67, "span");
                editorBuilder.AddContent(68, (object)Model.Overusage);
                editorBuilder.AddContent(69, " ");
                editorBuilder.AddContent(70,
                    LocalizationHelper.Localize<HostingSpaceBandwidthOverusageDetailsReport>(this, "lblMB"));
                editorBuilder.CloseElement();
            }));
            bodyBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(71, "\r\n    ");

        __builder.OpenElement(72, "div");
        // The current instant is turned into a UTC DateTimeOffset, and LocalDateTime then moves it
        // into the local time zone of the process running the component before formatting.
        __builder.AddContent(73, clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime.ToLongDateString());
        __builder.CloseElement();
    }
}
