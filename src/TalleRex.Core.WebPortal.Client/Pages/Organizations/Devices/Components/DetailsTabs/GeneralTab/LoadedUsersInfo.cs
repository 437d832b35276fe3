/*
 * Decides whether to show the current user in place of the loaded-user list, and detects and
 * strips the Azure AD prefix the same way LoadedUsers does, also accepting a null user.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
    using global::Microsoft.AspNetCore.Components;
using System;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using System.Linq;

public partial class LoadedUsersInfo : ComponentBase
{
    private const string AzureAdString = "AzureAD";

    private bool _showCurrentUser;

    [Parameter]
    public SystemUi Info { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // True only when Info exists and has no loaded users, so a null Info also hides the
        // current user.
        _showCurrentUser = Info != null && (Info.LoadedUsers == null || !Info.LoadedUsers.Any());
    }

    private bool IsAzureAdUser(LoadedUserUi user)
    {
        // A null user yields a null name, which the string overload treats as not Azure AD.
        return IsAzureAdUser(user?.UserName);
    }

    private bool IsAzureAdUser(string userName)
    {
        return userName?.StartsWith(AzureAdString, StringComparison.InvariantCultureIgnoreCase) == true;
    }

    private string AzureAdUserName(string userName)
    {
        return userName?.Replace(@"AzureAD\", string.Empty, StringComparison.InvariantCultureIgnoreCase) ?? string.Empty;
    }
}
}
