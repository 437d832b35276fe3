/*
 * Routable note view page that only binds the userId and noteId query values to parameters and
 * holds no other state or logic.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;

/// <summary>
/// Detail layout for viewing a note.
/// </summary>
[Authorize]
[Route("/documentation/notes/view")]
[Layout(typeof(MainLayout))]
public partial class View : ComponentBase
{
    #region Component Query Parameters

    /// <summary>
    /// A query string without userId leaves this at 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    #endregion
}
