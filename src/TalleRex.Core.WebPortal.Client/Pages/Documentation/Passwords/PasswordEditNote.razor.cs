/*
 * Routed page that takes userId, noteId and passwordId from the query string and renders the
 * shared NoteEdit component inside a wrapper div. NoteEdit gets a return URL to the password's
 * "Notes" tab and a header fragment with PasswordViewTabs set to Notes, so editing stays visually
 * inside the password view. The component is keyed by all three ids, so a NoteEdit instance is
 * never reused for another user, password or note.
 */
#nullable enable
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

/// <summary>
/// Страница редактирования текста заметки внутри таба "Заметки" страницы просмотра пароля
/// Юрл: /documentation/passwords/edit-note
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/edit-note")]
public class PasswordEditNote : ComponentBase
{
    /// <summary>
    /// Id пользователя
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Id заметки
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "noteId")]
    public int NoteId { get; set; }

    /// <summary>
    /// Id пароля (для вкладки на странице просмотра пароля)
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    /// <summary>
    /// Получить страницу для редиректа
    /// Используем страницу ПАРОЛЕЙ с вкладкой "Заметки"
    /// </summary>
    private string GetRedirectPage()
    {
        // The id is formatted with the invariant culture so the query value never depends on the
        // current UI culture's number format.
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationPasswords_PasswordId, PasswordId.ToString(CultureInfo.InvariantCulture) }
        };
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_Notes, UserId, queryParams: queryParams);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-note-edit-page");

        builder.OpenComponent<NoteEdit>(3);
        builder.AddComponentParameter(4, "UserId", UserId);
        builder.AddComponentParameter(5, "NoteId", NoteId);
        builder.AddComponentParameter(6, "RedirectPage", GetRedirectPage());
        builder.AddComponentParameter(7, "PanelClass", "password-note-edit-panel");
        builder.AddComponentParameter(8, "ContentClass", "password-note-edit-content");
        // The header fragment is passed as a RenderFragment delegate, so NoteEdit decides where it
        // appears; UserId and PasswordId are read when the fragment runs.
        builder.AddComponentParameter(9, "HeaderContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<PasswordViewTabs>(10);
            headerBuilder.AddComponentParameter(11, "ActiveTab", PasswordViewTab.Notes);
            headerBuilder.AddComponentParameter(12, "UserId", UserId);
            headerBuilder.AddComponentParameter(13, "PasswordId", PasswordId);
            headerBuilder.CloseComponent();
        }));
        // SetKey applies to the NoteEdit frame opened above. When any id in the tuple changes
        // while the page stays mounted, Blazor throws away the old NoteEdit and builds a new one,
        // so its initialization runs again instead of keeping the previous note's state.
        builder.SetKey((UserId, PasswordId, NoteId));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
