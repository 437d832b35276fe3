/*
 * A layout that renders only the routed page's Body, with no wrapper markup around it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class EmptyLayout : LayoutComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.AddContent(0, Body);
	}
}
