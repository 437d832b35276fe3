/*
 * Renders one note preview cell. When the row's access is allowed, it shows the sanitized note
 * HTML inside a link to the note's view page. Otherwise it shows a lock icon, a screen-reader copy
 * of a localized title, and the sanitized note inside a div carrying that title as a tooltip. The
 * link target comes from the optional ViewPage format string, or else from the notes view URL
 * built for the user with the note id as a query parameter.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

public class NoteCell : ComponentBase
{
    [Parameter] [EditorRequired] public required DocNoteRow Row { get; set; }
    [Parameter] [EditorRequired] public required int UserId { get; set; }
    [Parameter] public string? ViewPage { get; set; }

    [Inject] private IconsService Icons { get; set; } = null!;

    /// <summary>
    /// One sanitizer instance per component, reused on every render.
    /// </summary>
    private readonly NoteSanitizer _noteSanitizer = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "note-cell-preview");
        // Only Allowed gets a link, and every other access value takes the locked branch.
        if (Row.Access == DocRowAccessType.Allowed)
        {
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "href", BuildViewUrl(Row.Id));
            // The note is sanitized before the MarkupString cast, because a MarkupString is
            // written into the page as raw HTML without encoding.
            builder.AddContent(4, (MarkupString)((HtmlSanitizerBase)_noteSanitizer).Sanitize(Row.Note));
            builder.CloseElement();
        }
        else
        {
            // Requested picks the request-sent title, and any other non-allowed value falls back
            // to the private-note title.
            var title = this.Localize(Row.Access == DocRowAccessType.Requested ? "RequestSentTitle" : "NoteIsPrivateTitle", null);

            builder.OpenElement(5, "i");
            builder.AddAttribute(6, "class", Icons.Class(IconUi.Lock, IconSize.Small) + " text-warning mr-1");
            // The icon is hidden from assistive technology, so the sr-only span below carries the
            // same title for screen readers.
            builder.AddAttribute(7, "aria-hidden", "true");
            builder.AddAttribute(8, "title", title);
            builder.CloseElement();

            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "sr-only");
            builder.AddContent(11, title);
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "data-toggle", "tooltip");
            builder.AddAttribute(14, "title", title);
            builder.AddContent(15, (MarkupString)((HtmlSanitizerBase)_noteSanitizer).Sanitize(Row.Note));
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// A non-empty ViewPage is used as a composite format string with {0} replaced by the id. For
    /// example, "/notes/{0}" with id 42 gives "/notes/42". The invariant culture keeps the digits
    /// free of culture-specific formatting.
    /// </summary>
    private string BuildViewUrl(int id)
    {
        if (!string.IsNullOrEmpty(ViewPage))
            return string.Format(CultureInfo.InvariantCulture, ViewPage, id);

        // Fallback: the notes view page for UserId, with the note id passed as the linked-item
        // query parameter.
        return UrlInfo.BuildUrl(Control.DocumentationNotes_View, UserId, queryParams: new QueryParams
        {
            { QueryParam.DocumentationNotes_LinkedItemId, $"{id}" }
        });
    }
}
