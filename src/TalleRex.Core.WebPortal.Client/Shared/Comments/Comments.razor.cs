/*
 * Shows and edits the comments of one item, chosen by ItemType and ItemId. OnInitializedAsync
 * reads the user's comment permission and loads the list, and BuildRenderTree draws everything
 * from the fields it leaves behind. Those fields are _permission, CommentList, _loadError,
 * CommentText and IsErrorMessage. The add and delete handlers change these through the controller
 * and the same initialisation path. Blazor re-renders after each handler, so the markup always
 * reflects the latest reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Shared.Comment;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared.Comment;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using ButtonComponent = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;
using ButtonStyle = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle;

namespace TalleRex.Core.WebPortal.Client.Shared.Comments;

/// <summary>
/// Comments panel for one item; nothing renders without Read permission, and add and delete reload
/// the list through OnInitializedAsync.
/// </summary>
public class Comments : ComponentBase
{
    /// <summary>
    /// Attribute added with no value to each plain element rendered here, matching the selectors of
    /// Blazor CSS isolation; child components such as Panel and LinkButton are not given it.
    /// </summary>
    private const string ScopeAttribute = "b-kzbya2p6ge";

    [Inject] private IStringLocalizer<Comments> loc { get; set; } = default!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject] private ICommentController CommentController { get; set; } = default!;
    /// <summary>
    /// Sent only when fetching comments; AddComment does not pass it to the controller.
    /// </summary>
    [Parameter, EditorRequired] public int LoggedUserId { get; set; }
    [Parameter, EditorRequired] public CommentItemType ItemType { get; set; }
    [Parameter, EditorRequired] public int ItemId { get; set; }

    private List<CommentInfoUi> CommentList { get; set; } = new();
    private string? _loadError;
    private string CommentText { get; set; } = string.Empty;
    /// <summary>
    /// A first render can happen while GetCurrentUser is still pending, and then this still holds
    /// its default value.
    /// </summary>
    private RoleAccessTypeUi _permission;
    private bool IsErrorMessage { get; set; }
    private bool Visible { get; set; }
    private bool CreateCommentAccess { get; set; }
    private bool DeleteButtonAccess { get; set; }

    protected override async Task OnInitializedAsync()
    {
        AuthUser? state = await AuthStateProvider.GetCurrentUser();
        // Permission is read again on every reload, so a role change shows up after the next add
        // or delete.
        _permission = AuthHelper.GetPermission(state, PeerPerm.Comments);

        if (_permission.HasFlag(RoleAccessTypeUi.Read))
        {
            // Without Read the list is never fetched and stays empty.
            await GetComments();
        }
        await base.OnInitializedAsync();
    }

    private async Task GetComments()
    {
        try
        {
            // The controller result replaces the whole list, so comments removed elsewhere
            // disappear on reload.
            CommentList = await CommentController.GetComments(LoggedUserId, ItemType, ItemId);
            _loadError = null;
        }
        catch (Exception ex)
        {
            CommentList = new();
            // A load failure shows an access-denied message when one applies, otherwise the
            // exception text, and leaves an empty list instead of stale comments.
            _loadError = ErrorHelper.AccessDeniedMessage(ex) ?? ex.Message;
        }
    }

    /// <summary>
    /// Builds a link to the author's home page; only the user id is filled in and the three
    /// trailing arguments are null.
    /// </summary>
    private string GetUserHomeUrl(int userId)
        => UrlInfo.BuildUrl(Control.Home_Index, userId, null, null, null);

    private async Task DeleteComment(int commentId)
    {
        await CommentController.DeleteComment(commentId);
        // Rerunning initialisation refreshes both permission and list; a failing delete throws
        // before the reload.
        await OnInitializedAsync();
    }

    private async Task AddComment()
    {
        // Only an empty string is rejected; whitespace-only text is still sent.
        if (!string.IsNullOrEmpty(CommentText))
        {
            // Cleared before the call, so a previous validation message goes away even if the add
            // then throws.
            IsErrorMessage = false;
            // Every comment is saved with Note severity; this screen offers no other choice.
            await CommentController.AddComment(ItemType, ItemId, CommentText, CommentSeverityId.Note);
            // Text is cleared only after a successful add, so a failed call keeps what the user
            // typed.
            CommentText = string.Empty;
            await OnInitializedAsync();
        }
        else
        {
            // Only the flag changes; the next render shows the localised message under the
            // textarea.
            IsErrorMessage = true;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor uses to match nodes between renders. Each
    /// source position must keep its number, and gaps such as 25 and 30 are allowed, so new nodes
    /// should get unused numbers rather than renumbering the rest.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Same Read check as in OnInitializedAsync, so without Read even the textarea and add
        // button are left out.
        if (_permission.HasFlag(RoleAccessTypeUi.Read))
        {
            builder.OpenComponent<Panel>(0);
            // The cast uses the localiser's string conversion; a missing resource shows the key
            // name itself.
            builder.AddComponentParameter(1, "Title", (string)loc["Title"]);
            builder.AddComponentParameter(2, "IconClass", "fas fa-calendar-edit");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelContent =>
            {
                // The error sits above the rows; after a failed load the list is empty, so only
                // the message shows.
                if (!string.IsNullOrEmpty(_loadError))
                {
                    panelContent.OpenElement(4, "p");
                    panelContent.AddAttribute(5, "class", "text-danger m-0");
                    panelContent.AddAttribute(6, ScopeAttribute);
                    panelContent.AddContent(7, _loadError);
                    panelContent.CloseElement();
                }

                // Rows have no key, so Blazor matches them by position after a reload that adds or
                // removes a comment.
                foreach (CommentInfoUi comment in CommentList)
                {
                    panelContent.OpenElement(8, "div");
                    panelContent.AddAttribute(9, "class", "border rounded row m-0 col-12");
                    panelContent.AddAttribute(10, ScopeAttribute);

                    panelContent.OpenElement(11, "div");
                    panelContent.AddAttribute(12, "class", "w-98");
                    panelContent.AddAttribute(13, ScopeAttribute);
                    panelContent.OpenComponent<FormGroup>(14);
                    panelContent.AddComponentParameter(15, "Class", "m-md-2");
                    panelContent.AddAttribute(16, "ChildContent", (RenderFragment)(groupContent =>
                    {
                        groupContent.OpenComponent<LinkButton>(17);
                        groupContent.AddComponentParameter(18, "Url", GetUserHomeUrl(comment.UserID));
                        groupContent.AddAttribute(19, "ChildContent", (RenderFragment)(linkContent =>
                        {
                            linkContent.AddContent(20, comment.Username);
                        }));
                        groupContent.CloseComponent();
                        // Plain spaces keep the author link, the localised "On" word and the date
                        // apart.
                        groupContent.AddMarkupContent(21, " ");
                        groupContent.AddContent(22, (string)loc["On"]);
                        groupContent.AddMarkupContent(23, " ");
                        groupContent.AddContent(24, comment.CreatedDate);
                    }));
                    panelContent.CloseComponent();

                    panelContent.OpenElement(26, "div");
                    panelContent.AddAttribute(27, "class", "text-container m-md-2");
                    panelContent.AddAttribute(28, ScopeAttribute);
                    panelContent.AddContent(29, comment.CommentText);
                    panelContent.CloseElement();
                    panelContent.CloseElement();

                    panelContent.OpenComponent<LinkButton>(31);
                    panelContent.AddComponentParameter(32, "Class", "align-self-center");
                    // The lambda captures this iteration's comment, so the trash icon in the row
                    // for comment 17 deletes comment 17, not the last one in the list.
                    panelContent.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, () => DeleteComment(comment.CommentID)));
                    panelContent.AddComponentParameter(34, "IconClass", "far fa-trash-alt");
                    // Combined flags: HasFlag is true only when all four are set, so deleting
                    // needs Read, Write, Create and Delete together.
                    panelContent.AddComponentParameter(35, "Disabled", !_permission.HasFlag(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete));
                    panelContent.CloseComponent();

                    panelContent.CloseElement();
                }

                panelContent.OpenElement(36, "textarea");
                panelContent.AddAttribute(37, "class", "form-control mt-4");
                panelContent.AddAttribute(38, "rows", "3");
                // FormatValue writes the current CommentText back, which is how clearing it after
                // an add empties the box.
                panelContent.AddAttribute(39, "value", BindConverter.FormatValue(CommentText));
                // Bound on change, not on input, so the text is stored when the textarea loses
                // focus.
                panelContent.AddAttribute(40, "onchange", EventCallback.Factory.CreateBinder(this, value => CommentText = value, CommentText));
                // Marks the onchange binder as updating "value", the same pairing the @bind
                // directive produces, so Blazor keeps the textarea value and the field in step.
                panelContent.SetUpdatesAttributeName("value");
                panelContent.AddAttribute(41, ScopeAttribute);
                panelContent.CloseElement();

                if (IsErrorMessage)
                {
                    panelContent.OpenElement(42, "p");
                    panelContent.AddAttribute(43, "class", "text-danger m-0");
                    panelContent.AddAttribute(44, ScopeAttribute);
                    panelContent.AddContent(45, (string)loc["ErrorMessage"]);
                    panelContent.CloseElement();
                }

                panelContent.OpenComponent<ButtonComponent>(46);
                panelContent.AddComponentParameter(47, "Style", ButtonStyle.Primary);
                panelContent.AddComponentParameter(48, "Class", "waves-effect waves-themed mt-2");
                // The handler reads CommentText as last stored by the onchange binder.
                panelContent.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, () => AddComment()));
                panelContent.AddComponentParameter(50, "IconClass", "fas fa-plus");
                // Adding requires Read, Write and Create together, not any one of them.
                panelContent.AddComponentParameter(51, "Disabled", !_permission.HasFlag(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create));
                panelContent.AddAttribute(52, "ChildContent", (RenderFragment)(buttonContent =>
                {
                    buttonContent.AddContent(53, (string)loc["AddNote"]);
                }));
                panelContent.CloseComponent();
            }));
            // Closes the Panel opened at the top; its child content is the whole fragment built
            // above.
            builder.CloseComponent();
        }
    }
}
