/*
 * Code-behind for the LocalUsersDetails component, holding an injected devices controller and the
 * Guid of the local user the parent passes in.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using System;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class LocalUsersDetails
{
    [Inject] private IDevicesController DevicesController { get; set; } = null!;

    [Parameter] public Guid LocalUserId { get; set; }
}
