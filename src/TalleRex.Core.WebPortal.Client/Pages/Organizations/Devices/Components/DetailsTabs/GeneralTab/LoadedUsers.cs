/*
 * Renders a device's loaded users and flags Azure AD accounts. Names starting with the AzureAD
 * prefix are detected case-insensitively and shown without that prefix. The current user gets an
 * Azure AD icon when the IsAzureAd parameter is set or the name itself carries the prefix.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
    using global::Microsoft.AspNetCore.Components;
using System;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

public partial class LoadedUsers : ComponentBase
{
    [Parameter]
    public string CurrentUser { get; set; }

    [Parameter]
    public bool IsAzureAd { get; set; }

    [Parameter]
    public LoadedUserUi[] Users { get; set; }

    private const string AzureAdString = "AzureAD";

    private bool IsAzureAdUser(LoadedUserUi user)
    {
        // The user must not be null here; only a null UserName is tolerated.
        return IsAzureAdUser(user.UserName);
    }

    private bool IsAzureAdUser(string userName)
    {
        return userName?.StartsWith(AzureAdString, StringComparison.InvariantCultureIgnoreCase) == true;
    }

    private string AzureAdUserName(string userName)
    {
        return userName?.Replace(@"AzureAD\", string.Empty, StringComparison.InvariantCultureIgnoreCase) ?? string.Empty;
    }

    private IconWithPopoverModel GetCurrentUserIcon()
    {
        if (!IsAzureAd && !IsAzureAdUser(CurrentUser))
        {
            return null;
        }

        return IconWithPopoverHelper.GetIconWithTitle("brilalin-azure-active-directory fa-lg mr-1", LocalizationHelper.Localize(this, AzureAdString), ColorStyle.Default);
    }
}
}
