/*
 * Shows the notes linked to one documentation password after checking that the user may see that
 * password. OnParametersSetAsync runs the access check only when the (UserId, PasswordId) pair
 * changes, and it uses a load counter so that only the latest check updates the page. The body
 * shows a spinner, then either a no-access panel or a LinkedNotes list keyed by the pair.
 * LinkedNotes receives edit and view URLs whose note id is the literal text {0}.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Spinner = TalleRex.Core.WebPortal.Components.FormControls.Spinner;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/notes")]
public class Notes : ComponentBase
{
    #region Constants

    /// <summary>
    /// Added as a bare attribute to the HTML elements this class emits, so the page's scoped styles
    /// match them.
    /// </summary>
    private const string CssScope = "b-dwcxrarknu";

    #endregion Constants

    #region Fields

    private bool _hasAccess;
    private bool _isLoading = true;
    /// <summary>
    /// Null before the first parameter set, so the first comparison always differs and always
    /// triggers a load.
    /// </summary>
    private (int UserId, int PasswordId)? _requestedItem;
    /// <summary>
    /// Each access check captures a new value. A check whose value no longer matches when it
    /// resumes leaves state alone.
    /// </summary>
    private int _loadVersion;

    #endregion Fields

    #region Properties & Indexers

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IDocAccessController DocAccess { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    #endregion Properties & Indexers

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-notes-page");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.DocumentationPasswords_Notes);
        builder.AddComponentParameter(5, "CustomIconClass", "brilalin-lock-s");
        builder.AddComponentParameter(6, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(7, "ContainerClass", string.Empty);
        builder.AddComponentParameter(8, "Class", "password-notes-panel");
        builder.AddComponentParameter(9, "BodyClass", "password-notes-body");
        // A method group rather than a capturing lambda, so the content reads UserId and
        // PasswordId as they are at render time.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PasswordViewTabs>(0);
        builder.AddComponentParameter(1, "ActiveTab", PasswordViewTab.Notes);
        builder.AddComponentParameter(2, "UserId", UserId);
        builder.AddComponentParameter(3, "PasswordId", PasswordId);
        builder.CloseComponent();

        // Loading is checked first because _hasAccess is reset to false at the start of every
        // load.
        if (_isLoading)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "password-notes-loading");
            builder.AddAttribute(6, CssScope);
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (!_hasAccess)
        {
            builder.OpenComponent<HasNoAccess>(9);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<LinkedNotes>(10);
        builder.AddComponentParameter(11, "UserId", UserId);
        builder.AddComponentParameter(12, "LinkedItemId", PasswordId);
        builder.AddComponentParameter(13, "LinkedItemType", DocTagType.Password);
        builder.AddComponentParameter(14, "IconClass", IconsHelper.Class(Control.DocumentationPasswords_Notes.Icon));
        builder.AddComponentParameter(15, "Title", Control.DocumentationPasswords_Notes.Title);
        builder.AddComponentParameter(16, "ShowInPanel", false);
        builder.AddComponentParameter(17, "EditPage", GetNoteEditPage());
        builder.AddComponentParameter(18, "ViewPage", GetNoteViewPage());
        // Keying on both ids makes LinkedNotes be rebuilt instead of reused when either id
        // changes.
        builder.SetKey((UserId, PasswordId));
        builder.CloseComponent();
    }

    protected override async Task OnParametersSetAsync()
    {
        var requestedItem = (UserId, PasswordId);
        // Nullable tuple equality compares UserId and PasswordId element by element; a null stored
        // value never equals a pair.
        if (_requestedItem == requestedItem)
        {
            return;
        }

        _requestedItem = requestedItem;
        var loadVersion = ++_loadVersion;

        _isLoading = true;
        // Cleared before the await so no render shows the previous password's access result.
        _hasAccess = false;
        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Password, requestedItem.PasswordId);
            if (loadVersion == _loadVersion)
            {
                _hasAccess = hasAccess;
            }
        }
        catch (Exception ex)
        {
            if (loadVersion == _loadVersion)
            {
                // On failure, the error is shown only for the latest load, and _hasAccess stays
                // false, so the no-access panel follows.
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // Only the latest load may clear the spinner; an older one finishing late leaves it
            // on.
            if (loadVersion == _loadVersion)
            {
                _isLoading = false;
            }
        }

        await base.OnParametersSetAsync();
    }

    private string GetNoteEditPage()
    {
        // The password id is formatted with the invariant culture so the query value is plain
        // digits. The note id value is the literal {0}, so the URL is a template rather than a
        // link to one note.
        var queryParams = new QueryParams
                          {
                              { QueryParam.DocumentationPasswords_PasswordId, PasswordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                              { QueryParam.DocumentationNotes_NoteId, "{0}" }
                          };
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_EditNote, UserId, queryParams: queryParams);
    }

    /// <summary>
    /// Builds the same template as GetNoteEditPage but for the view-note route.
    /// </summary>
    private string GetNoteViewPage()
    {
        var queryParams = new QueryParams
                          {
                              { QueryParam.DocumentationPasswords_PasswordId, PasswordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                              { QueryParam.DocumentationNotes_NoteId, "{0}" }
                          };
        return UrlInfo.BuildUrl(Control.DocumentationPasswords_ViewNote, UserId, queryParams: queryParams);
    }

    #endregion Methods
}
