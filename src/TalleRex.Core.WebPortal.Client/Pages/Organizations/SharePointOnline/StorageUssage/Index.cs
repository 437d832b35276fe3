/*
 * A Blazor page, bound to query-string ids, that shows storage usage for an organization's
 * SharePoint Online sites. On initialization it loads aggregate stats once through the injected
 * controller. Rendering wraps everything in an Authorize component that requires view access.
 * Inside it draws a table of per-site sizes, fetched through a delegate that the table calls
 * itself, followed by three stat labels that show spinners until the stats arrive.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ActionButton = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.StorageUssage;

[Layout(typeof(MainLayout))]
[Route("/organizations/share-point-online/storage-usage")]
[Authorize]
public partial class Index : ComponentBase
{
    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter]
    public int OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }

    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private ISharePointOnlineController SiteCollectionProxy { get; set; } = null!;

    /// <summary>
    /// Null until OnInitializedAsync succeeds, and stays null if the call throws, so the stat
    /// labels keep showing spinners.
    /// </summary>
    private SharePointOnlineStats? _stats;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Errors are caught and toasted rather than rethrown, so the page still renders
            // without stats.
            _stats = await SiteCollectionProxy.GetSharePointOnlineStats(OrgItemId);
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // One control value supplies both the authorization key and the table's title and icon.
        var control = Control.SpaceExchangeServer_SharepointOnlineStorageUsage;

        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", control);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<SimpleTable<KeyValueUi>>(4);
            content.AddComponentParameter(5, "Title", control.Title);
            content.AddComponentParameter(6, "IconClass", IconsHelper.Class(control.Icon));
            // Passed as a delegate rather than data, so the table decides when to fetch, and each
            // call queries the current OrgItemId afresh.
            content.AddComponentParameter(7, "Data", new Func<Task<KeyValueUi[]>>(() => SiteCollectionProxy.GetSharePointOnlineSitesDiskSpace(OrgItemId)));
            content.AddAttribute(8, "Columns", (RenderFragment)(columns =>
            {
                Expression<Func<KeyValueUi, object>> siteField = x => x.Key;
                // Sequence numbers are fixed literals so the renderer can match frames between
                // renders; gaps such as the missing 12 do no harm.
                columns.OpenComponent<SimpleColumn<KeyValueUi>>(9);
                columns.AddComponentParameter(10, "Field", siteField);
                columns.AddComponentParameter(11, "Title", LocalizationHelper.Localize(this, "Site"));
                columns.CloseComponent();

                Expression<Func<KeyValueUi, object>> sizeField = x => x.Value;
                columns.OpenComponent<SimpleColumn<KeyValueUi>>(13);
                columns.AddComponentParameter(14, "Field", sizeField);
                columns.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "TotalSize"));
                columns.CloseComponent();
            }));
            content.AddAttribute(16, "ActionsBar", (RenderFragment)(actions =>
            {
                actions.OpenComponent<ActionButton>(17);
                actions.AddAttribute(18, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(19, LocalizationHelper.Localize(this, "RecalculateDiskSpace"))));
                actions.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<FormGroup>(21);
            content.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
            {
                // RenderStat uses five numbers from its start (sequence through sequence + 4), so
                // starts spaced six apart give 23–27, 29–33 and 35–39 without overlap.
                RenderStat(group, 23, "TotalItems", () => _stats!.TotalItems.ToString());
                // The "F" format uses the culture's default decimal digits; with two digits,
                // 1234.5 renders as "1234.50".
                RenderStat(group, 29, "TotalSize", () => _stats!.TotalSize.ToString("F"));
                RenderStat(group, 35, "TotalAvailable", () => _stats!.TotalAvailable.ToString("F"));
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one localized label whose body is either the computed value or a spinner, depending
    /// on whether stats have loaded.
    /// </summary>
    private void RenderStat(RenderTreeBuilder builder, int sequence, string labelKey, Func<string> value)
    {
        builder.OpenComponent<FlexLabel>(sequence);
        // A missing translation yields an empty label instead of null.
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey) ?? "");
        builder.AddAttribute(sequence + 2, "Body", (RenderFragment)(body =>
        {
            // Checked when the body fragment renders, not when it is built, so a re-render after
            // loading replaces the spinner. This is also why the value delegates can dereference
            // _stats with the null-forgiving operator.
            if (_stats != null)
            {
                body.AddContent(sequence + 3, value());
                return;
            }

            body.OpenComponent<Spinner>(sequence + 4);
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
