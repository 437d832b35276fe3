/*
 * Renders the tab strip for editing one virtual machine, where each tab is a link to its own page
 * rather than in-place content. On initialization it loads the machine to check for a certificate
 * provisioning error, then works out the visible tab list from package quotas and grid options.
 * BuildRenderTree draws nothing until that list exists, then emits one tab per entry with a URL
 * built from the tab's control, the package id and the machine id.
 */
#pragma warning disable IDE1006 // Naming Styles

using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

public partial class EditTabs : ComponentBase
{
    [Inject]
    public IPackageQuotasController PackageQuotasController { get; set; } = default!;
    
    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; } = default!;
    
    [Parameter]
    public Tabs ActiveTab { get; set; }
    
    [Parameter, EditorRequired]
    public int Id { get; set; }
    
    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    private bool createError;
    private Tabs[]? _tabs;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        Dto.Settings.VirtualMachines.VirtualMachineUi? vm = await VirtualMachinesController.GetVirtualMachineItem(Id);
        // True only when the machine is found and its provisioning status is CertificateError; a
        // null result leaves it false, so all tabs stay eligible.
        createError = vm is
        {
            ProvisioningStatus: Dto.Settings.VirtualMachines.VirtualMachineProvisioningStatusUi.CertificateError
        };

        // _tabs is assigned only here, so the list is computed once and later changes to Id or
        // PackageId do not rebuild it.
        if (_tabs is null)
        {
            _tabs = await GetTabs();
        }
    }

    /// <summary>
    /// Maps each tab to the page control it links to and whose title it shows; a tab value with no
    /// mapping throws.
    /// </summary>
    private static Control GetControl(Tabs tab)
    {
        return tab switch
        {
            Tabs.General => Control.SpaceVPS2016_VpcGeneral,
            Tabs.Configuration => Control.SpaceVPS2016_VpcConfig,
            Tabs.DVD => Control.SpaceVPS2016_VpcDvd,
            Tabs.Snapshots => Control.SpaceVPS2016_VpcSnapshots,
            Tabs.Network => Control.SpaceVPS2016_VpcNetwork,
            Tabs.Replication => Control.SpaceVPS2016_VpcReplication,
            Tabs.AuditLogs => Control.SpaceVPS2016_VpcAuditLog,
            _ => throw new IndexOutOfRangeException()
        };
    }

    /// <summary>
    /// General is always first and AuditLogs always last; the tabs in between keep this fixed order
    /// and appear only when their checks pass.
    /// </summary>
    private async Task<Tabs[]> GetTabs()
    {
        List<Tabs> tabs = new List<Tabs>
        {
            Tabs.General
        };

        if (!createError)
        {
            tabs.Add(Tabs.Configuration);
        }

        // With a certificate error the && short-circuits, so the DVD quota is not requested.
        if (!createError && !(await PackageQuotasController.GetQuota(
                PackageId,
                Dto.Shared.Quota.QuotaUi.HyperV_DvdImagesCount
            )).QuotaExhausted)
        {
            tabs.Add(Tabs.DVD);
        }

        if (!createError)
        {
            Dto.Packages.QuotaValueInfoUi? quotaInfo = await PackageQuotasController.GetQuota(PackageId, Dto.Shared.Quota.QuotaUi.HyperV_SnapshotsCount);
            // For example, an allocated value of 0 hides the tab, while 5 or -1 shows it, as long
            // as the quota is not exhausted.
            if (quotaInfo is not null && !quotaInfo.QuotaExhausted &&
                (quotaInfo.QuotaAllocatedValue > 0 || quotaInfo.QuotaAllocatedValue == -1))
            {
                tabs.Add(Tabs.Snapshots);
            }
        }

        // Fetched even when createError is set, because the Replication check below does not
        // depend on it.
        var getGridOptions = await VirtualMachinesController.GetVirtualMachinesGridOptions(PackageId);

        // Both halves of the inner condition test the same two access flags, so the tab appears
        // whenever either flag is true, whatever IsVirtualNetworksEnabled is.
        if (!createError && getGridOptions is not null &&
            (getGridOptions.IsVirtualNetworksEnabled && (getGridOptions.HasAccessToVirtualMachineNetwork || getGridOptions.HasAccessToExternalNetwork) ||
             !getGridOptions.IsVirtualNetworksEnabled && (getGridOptions.HasAccessToExternalNetwork || getGridOptions.HasAccessToVirtualMachineNetwork)))
        {
            tabs.Add(Tabs.Network);
        }

        // Replication ignores createError and needs replica mode enabled plus management allowed.
        if (getGridOptions is { ReplicaMode: Dto.Settings.VirtualMachines.ReplicaModeUi.Enabled, IsReplicationManagementAllowed: true })
        {
            tabs.Add(Tabs.Replication);
        }

        tabs.Add(Tabs.AuditLogs);

        return [.. tabs];
    }

    private string BuildUrl(Tabs tab)
    {
        Control control = GetControl(tab);

        // Invariant culture keeps the id's digits the same in the URL whatever the current culture
        // is.
        var queryParams = new QueryParams
        {
            [QueryParam.Id] = Id.ToString(CultureInfo.InvariantCulture)
        };

        return UrlInfo.BuildUrl(control, packageId: PackageId, queryParams: queryParams);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        Tabs[]? tabs = _tabs;
        if (tabs is not null)
        {
            // Sequence numbers are fixed constants so the renderer can diff frames; inside the
            // loop each tab reuses 3 to 7.
            builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tabs<Tabs>>(0);
            builder.AddComponentParameter(1, "SelectedTabId", ActiveTab);
            builder.AddAttribute(2, "Items", (RenderFragment)(itemsBuilder =>
            {
                foreach (Tabs item in tabs)
                {
                    itemsBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tab<Tabs>>(3);
                    itemsBuilder.AddComponentParameter(4, "Id", item);
                    itemsBuilder.AddComponentParameter(5, "NavigateUrl", BuildUrl(item));
                    itemsBuilder.AddComponentParameter(6, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.AddContent(7, GetControl(item).Title);
                    }));
                    itemsBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
