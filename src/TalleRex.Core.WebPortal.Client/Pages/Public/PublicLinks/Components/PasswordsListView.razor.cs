/*
 * Loads the passwords shared through a public link once on initialization and keeps them in
 * _passwords, so later calls to PublicPasswordDataFetch return the stored rows instead of calling
 * the controller again.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public partial class PasswordsListView
{
    [Inject] protected IPublicPasswordsController Controller { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    private string _password = string.Empty;
    private PasswordsViewResponseUi _passwords = null!;
    private string _searchText = String.Empty;
    private SimpleTable<PublicPasswordGetResponseUi> _table = null!;

    [Parameter]
    public string Link { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await PublicPasswordDataFetch();
    }

    private async Task ApplyFilter()
    {
        await _table.Refresh();
    }

    private async Task<IEnumerable<PublicPasswordGetResponseUi>?> PublicPasswordDataFetch(
        CancellationToken cancellationToken = new())
    {
        // Stored rows are returned without a server call; a null _passwords or an empty Data list
        // falls through to a new fetch, so an empty result is fetched again on every call.
        if (_passwords?.Data.Count > 0)
            return _passwords.Data;

        _passwords = await Controller.GetPasswords(Link);

        return _passwords?.Data;
    }

    private async Task PublicPasswordsPasswordCopied()
    {
        await JsHelper.CopyToClipboard(Js, _password);
    }
}
