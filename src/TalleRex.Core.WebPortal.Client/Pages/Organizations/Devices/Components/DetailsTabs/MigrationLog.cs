/*
 * Shows a device's Azure AD migration log as a table without a panel, sorted by Date descending by
 * default. The table gets its rows by calling the delegate passed as Data, which asks the injected
 * devices controller for the entries of DeviceId; the columns are supplied by RenderColumns.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public partial class MigrationLog : ComponentBase
{
    [Inject]
    public IDevicesController DevicesController { get; set; }

    [Parameter]
    public int DeviceId { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<DeviceAzureAdMigrationLogUi>>(0);
        builder.AddAttribute(1, "ShowInPanel", false);
        builder.AddAttribute(2, "FilterValueFormat", "{0}");
        builder.AddAttribute(3, "DefaultOrderByDesc", (Expression<Func<DeviceAzureAdMigrationLogUi, object>>)(x => x.Date));
        // The lambda reads DeviceId each time the table invokes it rather than when the render
        // tree is built, so a changed parameter is used on the next load.
        builder.AddAttribute(4, "Data", new Func<Task<DeviceAzureAdMigrationLogUi[]>>(() => DevicesController.GetDeviceAzureAdMigrationLog(DeviceId)));
        builder.AddAttribute(5, "Columns", new RenderFragment(RenderColumns));
        builder.CloseComponent();
    }
}
