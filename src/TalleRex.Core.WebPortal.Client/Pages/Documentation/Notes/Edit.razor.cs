/*
 * Renders the note edit page by wrapping a NoteEdit component in the shared note editor layout. It
 * passes through the userId and noteId query values plus class names and layout flags.
 * NoteViewTabs, with the General tab active and the same ids, is given to NoteEdit as its header
 * content. The page keeps no state beyond the two query values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/documentation/notes/edit")]
    public class Edit : ComponentBase
    {
        [Inject]
        IconsService Icons { get; set; }

        /// <summary>
        /// If the query string omits userId, this stays at 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// If the query string omits noteId, this stays at 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "noteId")]
        public int NoteId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NoteEditorPageLayout>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<NoteEdit>(2);
                layoutBuilder.AddComponentParameter(3, "UserId", UserId);
                layoutBuilder.AddComponentParameter(4, "NoteId", NoteId);
                layoutBuilder.AddComponentParameter(5, "PanelClass", "note-editor-page-panel");
                layoutBuilder.AddComponentParameter(6, "ContentClass", "note-editor-page-content note-editor-page-form");
                layoutBuilder.AddComponentParameter(7, "CustomIconClass", Icons.Class(IconUi.Note, IconSize.Large));
                layoutBuilder.AddComponentParameter(8, "FullWidthTags", true);
                layoutBuilder.AddComponentParameter(9, "ConstrainEditorFields", true);
                layoutBuilder.AddAttribute(10, "HeaderContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<NoteViewTabs>(11);
                    headerBuilder.AddComponentParameter(12, "ActiveTab", NoteViewTab.General);
                    headerBuilder.AddComponentParameter(13, "UserId", UserId);
                    headerBuilder.AddComponentParameter(14, "NoteId", NoteId);
                    headerBuilder.CloseComponent();
                }));
                // Keying on the id pair makes Blazor rebuild NoteEdit when either id changes. For
                // example, moving from note 7 to note 8 of the same user creates a fresh instance
                // instead of reusing the one for note 7.
                layoutBuilder.SetKey((UserId, NoteId));
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
