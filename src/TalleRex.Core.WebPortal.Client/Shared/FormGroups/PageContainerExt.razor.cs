/*
 * Wraps PageContainer so that a page's icon and title come from a Control descriptor, and puts the
 * page body inside an Authorize component that checks AccessControl and Access. The body is either
 * PermChildContent, given the RoleAccessTypeUi that Authorize supplies, or plain ChildContent,
 * while toolbar content passes straight through. A reference to the rendered PageContainer is kept
 * so that its MessageBox can be reached from outside.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.FormGroups;

public class PageContainerExt : ComponentBase
{
    private PageContainer _container;
    /// <summary>
    /// Reads the captured container, so it only works after the first render has run the reference
    /// capture; before that _container is null.
    /// </summary>
    public MessageBox MessageBox => _container.MessageBox;

    [Parameter, EditorRequired] public Control Control { get; set; } = null!;
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public RenderFragment<RoleAccessTypeUi>? PermChildContent { get; set; }
    [Parameter] public RenderFragment? ToolbarActions { get; set; }
    [Parameter] public bool ShowSpinner { get; set; }
    [Parameter] public string ContainerClass { get; set; }
    [Parameter] public string BodyClass { get; set; } = "panel-body";
    [Parameter] public string? Class { get; set; }
    [Parameter] public Func<string, string>? GetTitle { get; set; }
    [Parameter] public AuthAccessType? Access { get; set; }
    [Parameter] public Control? AccessControl { get; set; }
    [Parameter] public string? CustomIconClass { get; set; }

    /// <summary>
    /// Example: with GetTitle = t =&gt; t + " (2)" and Control.Title "Orders", the header shows
    /// "Orders (2)"; without GetTitle it shows "Orders".
    /// </summary>
    private string GetTitleInternal => GetTitle?.Invoke(Control.Title) ?? Control.Title;

    [Inject] private AuthStateProvider Auth { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        // A non-null CustomIconClass replaces the icon class derived from Control.Icon.
        builder.AddComponentParameter(1, "IconClass", CustomIconClass ?? IconsHelper.Class(Control.Icon));
        builder.AddComponentParameter(2, "ContainerClass", ContainerClass);
        builder.AddComponentParameter(3, "Title", GetTitleInternal);
        builder.AddComponentParameter(4, "ShowSpinner", ShowSpinner);
        builder.AddComponentParameter(5, "Class", Class);
        builder.AddComponentParameter(6, "BodyClass", BodyClass);
        builder.AddAttribute(7, "ToolbarActions", (RenderFragment)(toolbar =>
        {
            toolbar.AddContent(8, ToolbarActions);
        }));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Authorize>(10);
            content.AddComponentParameter(11, "Control", AccessControl);
            content.AddComponentParameter(12, "Access", Access);
            // Authorize calls this fragment with the RoleAccessTypeUi it resolves; when
            // PermChildContent is set, only it is rendered and ChildContent is ignored.
            content.AddAttribute(13, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(context => permContent =>
            {
                if (PermChildContent != null)
                {
                    permContent.AddContent(14, PermChildContent(context));
                    return;
                }
                permContent.AddContent(15, ChildContent);
            }));
            content.CloseComponent();
        }));
        // Runs when the PageContainer instance is rendered and assigns the field that the
        // MessageBox property reads.
        builder.AddComponentReferenceCapture(16, value => _container = (PageContainer)value);
        builder.CloseComponent();
    }
}
