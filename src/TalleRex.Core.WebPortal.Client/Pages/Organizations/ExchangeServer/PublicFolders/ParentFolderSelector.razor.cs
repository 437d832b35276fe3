/*
 * Select2 dropdown of parent folders. After the base initialization runs, each string in the
 * required ParentFolders parameter becomes an item whose value and displayed text are that same
 * string.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders;

public class ParentFolderSelector :
    Select2Base<Select2Item, string>
{
    [Inject]
    protected IPublicFoldersController Controller { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public string[] ParentFolders { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        InnerItems = ParentFolders.Select(x => new Select2Item {Value = x, Text = x}).ToArray();
    }
}
