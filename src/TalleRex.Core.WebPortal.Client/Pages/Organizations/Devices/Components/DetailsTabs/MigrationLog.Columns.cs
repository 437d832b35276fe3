namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public partial class MigrationLog
{
    /// <summary>
    /// One column per log field; titles come from the column's localized property name.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DeviceAzureAdMigrationLogUi>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<DeviceAzureAdMigrationLogUi, object>>)(x => x.Date));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DeviceAzureAdMigrationLogUi>>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<DeviceAzureAdMigrationLogUi, object>>)(x => x.OldStatus));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DeviceAzureAdMigrationLogUi>>(5);
        builder.AddComponentParameter(6, "For", (Expression<Func<DeviceAzureAdMigrationLogUi, object>>)(x => x.NewStatus));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<DeviceAzureAdMigrationLogUi>>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<DeviceAzureAdMigrationLogUi, object>>)(x => x.Description));
        builder.CloseComponent();
    }
}
