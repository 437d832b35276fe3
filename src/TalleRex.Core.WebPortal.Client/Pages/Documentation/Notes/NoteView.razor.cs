/*
 * Code-behind for a Blazor component that shows one documentation note after checking that the
 * current user may see it. Each time parameters are set for a new user and note pair, it resets
 * its state, asks the access controller about the note, and fetches the note only if access is
 * granted. A version counter, bumped by both new loads and Dispose, lets each awaited step tell
 * whether its result is still wanted. Small helpers format values for display and build the edit
 * and back links.
 */
using AntDesign;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes
{
    public partial class NoteView : IDisposable
    {
        [Inject]
        private IJSRuntime Js { get; set; } = default!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        private IDocNotesController DocNotes { get; set; } = default!;

        [Inject]
        private IDocAccessController DocAccess { get; set; } = default!;

        [Inject]
        private IconsService Icons { get; set; } = default!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "noteId")]
        public int NoteId { get; set; }

        [Parameter]
        public string? RedirectPage { get; set; }

        [Parameter]
        public string? EditPage { get; set; }

        [Parameter]
        public bool ShowTabs { get; set; } = true;

        [Parameter]
        public bool DetailsLayout { get; set; }

        [Parameter]
        public RenderFragment? HeaderContent { get; set; }

        [Parameter]
        public RenderFragment? LoadedHeaderContent { get; set; }

        [Parameter]
        public string? PanelClass { get; set; }

        [Parameter]
        public string? ContentClass { get; set; }

        private bool _isLoading = true;
        private bool _hasAccess;
        private DocNoteEditionModel? _model;
        /// <summary>
        /// The user and note pair last requested, used to skip reloading when parameters are set
        /// again with the same IDs.
        /// </summary>
        private (int UserId, int NoteId)? _loadedContext;
        /// <summary>
        /// Incremented for each new load and on disposal. A load applies results only while the
        /// version it captured still matches.
        /// </summary>
        private int _contextVersion;
        private bool _disposed;
        private readonly NoteSanitizer _noteSanitizer = new NoteSanitizer();

        protected override async Task OnParametersSetAsync()
        {
            var context = (UserId, NoteId);

            // For example, re-rendering with (5, 12) after (5, 12) fetches nothing. A change in
            // UserId alone still starts a reload, even though only NoteId is sent to the
            // controllers.
            if (_disposed || (_loadedContext.HasValue && _loadedContext.Value == context))
            {
                return;
            }

            _loadedContext = context;
            var version = ++_contextVersion;

            // Cleared before awaiting so the previous note is not shown while the new one loads.
            _isLoading = true;
            _hasAccess = false;
            _model = null;

            try
            {
                var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Note, context.NoteId);

                // A newer parameter set or disposal during the await makes this load stale, so its
                // result is dropped.
                if (!IsCurrentContext(version))
                {
                    return;
                }

                _hasAccess = hasAccess;

                if (hasAccess)
                {
                    var model = await DocNotes.Get(context.NoteId);

                    if (IsCurrentContext(version))
                    {
                        _model = model;
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors from a superseded load are not shown.
                if (IsCurrentContext(version))
                {
                    await ErrorHelper.ToastError(Js, exception);
                }
            }
            finally
            {
                // Only the current load clears the loading flag; a stale one leaves it for the
                // newer load to finish.
                if (IsCurrentContext(version))
                {
                    _isLoading = false;
                }
            }
        }

        private bool IsCurrentContext(int version) => !_disposed && version == _contextVersion;

        /// <summary>
        /// True only when a loaded model has a tag with a non-blank name whose type is neither
        /// Experience_Level nor Duration; false while _model is null.
        /// </summary>
        private bool HasVisibleTags =>
            _model?.Tags.Any(tag =>
                !string.IsNullOrWhiteSpace(tag.Name) &&
                tag.Type != DocTagType.Experience_Level &&
                tag.Type != DocTagType.Duration) == true;

        private static string DisplayValue(string? value) =>
            string.IsNullOrWhiteSpace(value) ? "—" : value;

        /// <summary>
        /// Converts to local time and uses the general date and time pattern of the current
        /// culture. Null shows a dash.
        /// </summary>
        private static string FormatDate(DateTime? value) =>
            value.HasValue ? value.Value.ToLocalTime().ToString("G", CultureInfo.CurrentCulture) : "—";

        private string GetEditPage()
        {
            if (string.IsNullOrEmpty(EditPage))
            {
                var queryParams = new QueryParams
                {
                    { QueryParam.DocumentationNotes_NoteId, $"{NoteId}" }
                };

                return UrlInfo.BuildUrl(Control.DocumentationNotes_Edit, UserId, null, null, queryParams);
            }

            // EditPage is treated as a composite format string with NoteId as argument {0}. For
            // example, "notes/edit/{0}" with NoteId 7 gives "notes/edit/7".
            return string.Format(CultureInfo.InvariantCulture, EditPage, NoteId);
        }

        private string GetRedirectPage() =>
            string.IsNullOrEmpty(RedirectPage)
                ? UrlInfo.BuildUrl(Control.DocumentationNotes_Index, UserId, null, null, null)
                : RedirectPage;

        public void Dispose()
        {
            _disposed = true;
            // Bumping the version makes any in-flight load see a mismatch, so it writes no state
            // after disposal.
            _contextVersion++;
            _model = null;
            _hasAccess = false;
        }
    }
}
