using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

/// <summary>
/// Common page wrapper for the pages that open from deleted mailboxes.
/// </summary>
public class DeletedUserPageLayout : ComponentBase
{
	/// <summary>
	/// Gets or sets the control used to check permissions and render all page content.
	/// </summary>
	[Parameter, EditorRequired] public Control PageControl { get; set; }

	/// <summary>
	/// Gets or sets the selected control header tab.
	/// </summary>
	[Parameter, EditorRequired] public DeletedUserTabType TabType { get; set; }

	/// <summary>
	/// Gets or sets the selected account ID.
	/// </summary>
	[Parameter, EditorRequired] public int AccountId { get; set; }

	/// <summary>
	/// Gets or sets the selected organization ID.
	/// </summary>
	[Parameter, EditorRequired] public int OrgItemId { get; set; }

	/// <summary>
	/// Gets or sets the selected organization package ID.
	/// </summary>
	[Parameter, EditorRequired] public int PackageId { get; set; }

	/// <summary>
	/// Gets or sets additional header actions.
	/// </summary>
	[Parameter] public RenderFragment HeaderActions { get; set; }

	/// <summary>
	/// Gets or sets the page-specific content, rendered below the tabs.
	/// </summary>
	[Parameter] public RenderFragment ChildContent { get; set; }

	/// <summary>
	/// Sequence numbers are fixed per call site, as the Razor compiler emits them; renumbering or
	/// reusing them across branches breaks render-tree diffing.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "deleted-user-page");
		// The "b-i5j77zrcy9" attribute is the CSS isolation scope, so scoped styles in this
		// component match only elements carrying it.
		builder.AddAttribute(2, "b-i5j77zrcy9");
		builder.OpenComponent<PageContainerExt>(3);
		builder.AddComponentParameter(4, "Control", PageControl);
		// The same control is passed for both display and access checks, so permissions follow the
		// page that hosts this layout.
		builder.AddComponentParameter(5, "AccessControl", PageControl);
		builder.AddComponentParameter(6, "ContainerClass", "");
		builder.AddComponentParameter(7, "BodyClass", "deleted-user-body");
		// Tabs render first inside the container, and page content follows in its own div, so
		// every page that uses this layout gets the same header.
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<DeletedUserTabs>(9);
			content.AddComponentParameter(10, "AccountId", AccountId);
			content.AddComponentParameter(11, "OrgItemId", OrgItemId);
			content.AddComponentParameter(12, "PackageId", PackageId);
			content.AddComponentParameter(13, "SelectedTabType", TabType);
			content.AddComponentParameter(14, "HeaderActions", HeaderActions);
			content.CloseComponent();
			content.AddMarkupContent(15, "\r\n\r\n        ");
			content.OpenElement(16, "div");
			content.AddAttribute(17, "class", "deleted-user-content");
			content.AddAttribute(18, "b-i5j77zrcy9");
			content.AddContent(19, ChildContent);
			content.CloseElement();
		}));
		builder.CloseComponent();
		builder.CloseElement();
	}
}
