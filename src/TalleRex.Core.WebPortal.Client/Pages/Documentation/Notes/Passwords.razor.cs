/*
 * Checks whether the signed-in user may open documentation for the note named in the query string,
 * and keeps the page's loading, access and failure flags. OnParametersSetAsync starts a check only
 * when the userId/noteId pair changes, and LoadAccess asks the access controller using the note id
 * alone. Each run gets a version number, so only the newest run on a live component may write its
 * result. Dispose raises the version so that any run still waiting cannot change state.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;

/// <summary>
/// Password records related to the current note.
/// </summary>
[Authorize]
[Route("/documentation/notes/passwords")]
[Layout(typeof(MainLayout))]
public partial class Passwords : IDisposable
{
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocAccessController DocAccess { get; set; } = null!;

    #region Component Query Parameters

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    #endregion

    #region Component State Properties

    private bool _isLoading = true;
    private bool _hasAccess = false;
    private bool _loadFailed = false;
    private bool _disposed = false;
    private (int UserId, int NoteId)? _loadedContext;
    private int _loadVersion;

    #endregion

    protected override Task OnParametersSetAsync()
    {
        // On the first call _loadedContext is null, so the comparison is false and a load starts;
        // a later parameter set with the same pair, for example userId 5 and noteId 7 again, skips
        // the reload.
        if (_loadedContext == (UserId, NoteId))
        {
            return Task.CompletedTask;
        }

        _loadedContext = (UserId, NoteId);
        return LoadAccess();
    }

    private async Task LoadAccess()
    {
        // The pre-increment gives this run its own number, and any newer call raises _loadVersion
        // past it.
        var version = ++_loadVersion;
        _isLoading = true;
        _loadFailed = false;
        _hasAccess = false;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Note, NoteId);

            if (!_disposed && version == _loadVersion)
            {
                _hasAccess = hasAccess;
            }
        }
        catch (Exception ex)
        {
            if (!_disposed && version == _loadVersion)
            {
                _loadFailed = true;
                // The error toast appears only for the current run, so a request that has been
                // replaced fails silently.
                await Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            if (!_disposed && version == _loadVersion)
            {
                _isLoading = false;
            }
        }
    }

    public void Dispose()
    {
        _disposed = true;
        // Bumping the version makes the checks in a LoadAccess that is still pending fail.
        _loadVersion++;
    }
}
