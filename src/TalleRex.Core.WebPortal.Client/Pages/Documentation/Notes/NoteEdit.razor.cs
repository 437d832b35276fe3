/*
 * Loads one documentation note for editing whenever the userId or noteId query values change, but
 * first checks access to that note, and then saves the edited model and navigates away. A version
 * counter goes up with each new id pair and on disposal. Every continuation after an await
 * compares its captured version with that counter, so results, toasts and state resets from an
 * older load or save are dropped. Saving passes the note text as it was when loaded to
 * OnNoteEdited, then redirects to RedirectPage, or to the user's notes index when RedirectPage is
 * empty.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes
{
    public partial class NoteEdit : ComponentBase, IDisposable
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "noteId")]
        public int NoteId { get; set; }

        [Parameter]
        public string RedirectPage { get; set; }

        [Parameter]
        public RenderFragment HeaderContent { get; set; }

        [Parameter]
        public string PanelClass { get; set; }

        [Parameter]
        public string CustomIconClass { get; set; }

        [Parameter]
        public string ContentClass { get; set; }

        [Parameter]
        public bool FullWidthTags { get; set; }

        [Parameter]
        public bool ConstrainEditorFields { get; set; }

        [Parameter]
        public EventCallback<string> OnNoteEdited { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IDocNotesController DocNotes { get; set; }

        [Inject]
        private IDocAccessController DocAccess { get; set; }

        private bool _isSaving;
        private bool _isLoading = true;
        private bool _hasAccess;
        private DocNoteEditionModel _model;
        private string _initialContent;
        /// <summary>
        /// Holds the id pair last loaded; it is null until the first parameter set, so the first
        /// call always loads.
        /// </summary>
        private (int UserId, int NoteId)? _loadedContext;
        /// <summary>
        /// Incremented for each new (UserId, NoteId) pair and in Dispose; async work captures it
        /// and later checks it through IsCurrentContext.
        /// </summary>
        private int _contextVersion;
        private bool _disposed;

        protected override async Task OnParametersSetAsync()
        {
            // This runs on every parameter update, including ones that change only styling
            // parameters, so it reloads only when the ids differ: (5, 12) followed by (5, 12) does
            // nothing, while (5, 13) reloads.
            var context = (UserId, NoteId);
            if (_disposed || (_loadedContext is { } loaded && loaded.UserId == context.UserId && loaded.NoteId == context.NoteId))
            {
                return;
            }

            _loadedContext = context;
            var version = ++_contextVersion;
            // All state is reset before the first await, so the previous note's model or access
            // result never shows while the new one loads.
            _isLoading = true;
            _isSaving = false;
            _hasAccess = false;
            _model = null;
            _initialContent = null;

            try
            {
                var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Note, context.NoteId);
                if (!IsCurrentContext(version))
                {
                    return;
                }

                _hasAccess = hasAccess;
                if (hasAccess)
                {
                    // The note is fetched only after access is granted; otherwise _model stays
                    // null, which also keeps OnSave from doing anything.
                    var model = await DocNotes.Get(context.NoteId);
                    if (IsCurrentContext(version))
                    {
                        _model = model;
                        // Keeps the Note value as loaded so the save callback can receive the
                        // pre-edit text.
                        _initialContent = model.Note;
                    }
                }
            }
            catch (Exception ex)
            {
                if (IsCurrentContext(version))
                {
                    // Errors from a superseded load are dropped without a toast.
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
            finally
            {
                if (IsCurrentContext(version))
                {
                    _isLoading = false;
                }
            }
        }

        private async Task OnSave()
        {
            // Stops double submission, and stops saves before loading ends, without access or
            // after disposal.
            if (_model is null || !_hasAccess || _isLoading || _isSaving || _disposed)
            {
                return;
            }

            // Everything is captured before the await so that a parameter change during the save
            // cannot mix values from the new context into this one.
            var version = _contextVersion;
            var model = _model;
            var initialContent = _initialContent;
            var userId = UserId;
            var redirectPage = GetRedirectPage();

            _isSaving = true;
            try
            {
                model.UserId = userId;
                await DocNotes.Update(model);
                // If the context changed or the component was disposed during Update, the callback
                // and the redirect are skipped even though the update already finished.
                if (IsCurrentContext(version))
                {
                    await OnNoteEdited.InvokeAsync(initialContent);
                    if (IsCurrentContext(version))
                    {
                        NavigationManager.NavigateTo(redirectPage);
                    }
                }
            }
            catch (Exception ex)
            {
                if (IsCurrentContext(version))
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
            finally
            {
                // When stale, _isSaving is left as it is, because the new load has already reset
                // it.
                if (IsCurrentContext(version))
                {
                    _isSaving = false;
                }
            }
        }

        private bool IsCurrentContext(int version)
        {
            return !_disposed && version == _contextVersion;
        }

        public void Dispose()
        {
            _disposed = true;
            // Bumping the version makes every pending continuation stale, so none of them touches
            // state or shows a toast after disposal.
            _contextVersion++;
            _model = null;
            _hasAccess = false;
        }

        private string GetRedirectPage()
        {
            if (string.IsNullOrEmpty(RedirectPage))
            {
                return UrlInfo.BuildUrl(Control.DocumentationNotes_Index, UserId);
            }

            return RedirectPage;
        }
    }
}
