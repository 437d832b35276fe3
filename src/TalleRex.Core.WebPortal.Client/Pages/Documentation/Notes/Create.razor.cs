/*
 * Renders the note creation page by putting a container with a note editor inside the shared note
 * editor layout, and gives the editor a fresh edition model and a save callback. A new model is
 * built whenever the userId query value changes. Saving sends the model to the notes controller,
 * then goes to that user's notes index or shows an error toast. Both outcomes apply only if the
 * model that was sent is still the current one, so a late result after a user switch is dropped.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/documentation/notes/create")]
    public class Create : ComponentBase
    {
        /// <summary>
        /// OnParametersSet replaces this when the user changes, and OnSave compares against it by
        /// reference to detect that switch.
        /// </summary>
        DocNoteEditionModel _model = new();
        /// <summary>
        /// Blocks overlapping saves and feeds the container's spinner through ShowSpinner.
        /// </summary>
        bool _isSaving;
        /// <summary>
        /// Nullable so the first parameter set always differs from it and builds a model, even when
        /// UserId is 0.
        /// </summary>
        int? _loadedUserId;

        [Inject]
        IconsService Icons { get; set; }

        [Inject]
        IJSRuntime js { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        IDocNotesController docNotes { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NoteEditorPageLayout>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
            {
                layoutBuilder.OpenComponent<PageContainerExt>(2);
                layoutBuilder.AddComponentParameter(3, "Control", Control.DocumentationNotes_Add);
                layoutBuilder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
                layoutBuilder.AddComponentParameter(5, "CustomIconClass", Icons.Class(IconUi.Note, IconSize.Large));
                layoutBuilder.AddComponentParameter(6, "ContainerClass", "");
                layoutBuilder.AddComponentParameter(7, "Class", "note-editor-page-panel");
                layoutBuilder.AddComponentParameter(8, "ShowSpinner", _isSaving);
                layoutBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(containerBuilder =>
                {
                    containerBuilder.OpenElement(10, "div");
                    containerBuilder.AddAttribute(11, "class", "note-editor-page-content note-editor-page-form");
                    containerBuilder.OpenComponent<NoteEditor>(12);
                    containerBuilder.AddComponentParameter(13, "Model", _model);
                    // Creating the callback with this page as receiver makes the page re-render
                    // after OnSave finishes, which refreshes the spinner state.
                    containerBuilder.AddComponentParameter(14, "OnSave", EventCallback.Factory.Create<DocNoteEditionModel>(this, OnSave));
                    containerBuilder.AddComponentParameter(15, "UserId", UserId);
                    containerBuilder.AddComponentParameter(16, "IsCreation", true);
                    containerBuilder.AddComponentParameter(17, "FullWidthTags", true);
                    containerBuilder.AddComponentParameter(18, "ConstrainFields", true);
                    containerBuilder.CloseComponent();
                    containerBuilder.CloseElement();
                }));
                // Keying the container on UserId makes Blazor discard and recreate it and its
                // editor when the user changes, instead of reusing the previous user's component
                // state.
                layoutBuilder.SetKey(UserId);
                layoutBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // Only a change of user resets the form. For example, going from userId 3 to 5
            // discards the form, while another parameter set with 3 keeps the edits in progress.
            if (_loadedUserId != UserId)
            {
                _loadedUserId = UserId;
                _model = new DocNoteEditionModel
                {
                    UserId = UserId
                };
            }
        }

        async Task OnSave()
        {
            if (_isSaving) return;

            // The user id and model are captured before the await so the later checks compare
            // against the values the request was sent with.
            var userId = UserId;
            var model = _model;

            try
            {
                _isSaving = true;
                model.UserId = userId;
                await docNotes.Create(model);

                // A different current model means UserId changed during the await, so navigating
                // away would abandon the other user's new form.
                if (ReferenceEquals(model, _model))
                {
                    navigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationNotes_Index, userId));
                }
            }
            catch (Exception ex)
            {
                // Errors for a model that was already replaced are not reported, because they
                // belong to a form that is no longer shown.
                if (ReferenceEquals(model, _model))
                {
                    await ErrorHelper.ToastError(js, ex);
                }
            }
            finally
            {
                // Cleared on success and on failure alike so the form can be saved again.
                _isSaving = false;
            }
        }
    }
}
