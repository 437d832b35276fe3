/*
 * Routed page that takes userId, noteId and passwordId from the query string and renders the
 * shared NoteView component inside the password view's "Notes" tab. It builds three URLs from the
 * same ids: a return URL to the password's Notes tab, an edit URL that keeps the password context,
 * and a link to the note's own details page. The password tabs go in through HeaderContent, and
 * the details link goes in through LoadedHeaderContent. The NoteView instance is keyed by the id
 * tuple, so it is recreated whenever the query points to a different user, password or note.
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
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

/// <summary>
/// Страница просмотра текста заметки внутри таба "Заметки" страницы просмотра пароля
/// Юрл: /documentation/passwords/view-note
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/view-note")]
public class PasswordViewNote : ComponentBase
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
    /// Получить страницу со связанной заметкой
    /// Используем страницу СТРАНИЦА ПРОСМОТРА ЗАМЕТКИ
    /// </summary>
    private string GetNoteDetailsPage()
    {
        // Only the note id is passed, because the details page belongs to the notes section and
        // does not need the password context.
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationNotes_NoteId, NoteId.ToString(CultureInfo.InvariantCulture) }
        };
        return UrlInfo.BuildUrl(Control.DocumentationNotes_View, UserId, queryParams: queryParams);
    }

    /// <summary>
    /// Получить страницу для редиректа
    /// Используем страницу ПАРОЛЕЙ с вкладкой "Заметки"
    /// </summary>
    private string GetRedirectPage()
    {
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationPasswords_PasswordId, PasswordId.ToString(CultureInfo.InvariantCulture) }
        };
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_Notes, UserId, queryParams: queryParams);
    }

    /// <summary>
    /// Получить страницу для редиректа на страницу редактирования текста заметки
    /// </summary>
    private string GetEditPage()
    {
        // Both ids go into the edit URL, so the edit page can show the same password tabs and
        // return to this password's Notes tab.
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationPasswords_PasswordId, PasswordId.ToString(CultureInfo.InvariantCulture) },
            { QueryParam.DocumentationNotes_NoteId, NoteId.ToString(CultureInfo.InvariantCulture) }
        };
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_EditNote, UserId, queryParams: queryParams);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-note-view-page");

        builder.OpenComponent<NoteView>(3);
        builder.AddComponentParameter(4, "UserId", UserId);
        builder.AddComponentParameter(5, "NoteId", NoteId);
        builder.AddComponentParameter(6, "RedirectPage", GetRedirectPage());
        builder.AddComponentParameter(7, "EditPage", GetEditPage());
        // ShowTabs is false while HeaderContent supplies the password tabs, so NoteView's own tab
        // strip is not shown as well.
        builder.AddComponentParameter(8, "ShowTabs", false);
        builder.AddComponentParameter(9, "PanelClass", "password-note-view-panel");
        builder.AddComponentParameter(10, "ContentClass", "password-note-view-content");
        builder.AddComponentParameter(11, "HeaderContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<PasswordViewTabs>(12);
            headerBuilder.AddComponentParameter(13, "ActiveTab", PasswordViewTab.Notes);
            headerBuilder.AddComponentParameter(14, "UserId", UserId);
            headerBuilder.AddComponentParameter(15, "PasswordId", PasswordId);
            headerBuilder.CloseComponent();
        }));
        // This second fragment holds the navigation link to the note's details page, built from
        // the current UserId and NoteId when the fragment renders.
        builder.AddComponentParameter(16, "LoadedHeaderContent", (RenderFragment)(loadedBuilder =>
        {
            loadedBuilder.OpenElement(17, "div");
            loadedBuilder.AddAttribute(18, "class", "password-note-navigation");
            loadedBuilder.OpenElement(20, "a");
            loadedBuilder.AddAttribute(21, "class", "btn btn-outline-secondary password-note-details-link");
            loadedBuilder.AddAttribute(22, "href", GetNoteDetailsPage());
            // The icon is added as raw markup; the trailing space separates it from the localized
            // text that follows.
            loadedBuilder.AddMarkupContent(24, "<i class=\"brilalin-note\" aria-hidden=\"true\"></i> ");
            // The text is looked up under the "OpenNoteDetails" key, scoped to this page's type.
            loadedBuilder.AddContent(25, LocalizationHelper.Localize<PasswordViewNote>(this, "OpenNoteDetails"));
            loadedBuilder.CloseElement();
            loadedBuilder.CloseElement();
        }));
        // Keying by the full id tuple forces a fresh NoteView whenever any query id changes, so
        // data loaded for the previous note is not reused.
        builder.SetKey((UserId, PasswordId, NoteId));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
