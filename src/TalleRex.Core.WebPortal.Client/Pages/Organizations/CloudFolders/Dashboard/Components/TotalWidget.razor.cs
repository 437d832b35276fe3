/*
 * Renders one labelled total. A coloured strip takes its CSS class from the Background enum's text
 * via EnumHelper. Next come the Title, then Value in an inline h3, then the Dimension text after
 * it. Being generic over T lets callers pass nullable or non-nullable totals without conversion.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.Dashboard.Components
{
	public class TotalWidget<T> : ComponentBase
	{
		[Parameter] public string Title { get; set; } = null!;
		[Parameter] public T Value { get; set; }
		[Parameter] public string Dimension { get; set; }
		/// <summary>
		/// Light is used whenever the caller sets no background.
		/// </summary>
		[Parameter] public BackgroundStyle Background { get; set; } = BackgroundStyle.Light;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-12 row mb-2 pr-0");
			builder.OpenElement(2, "div");
			// The enum's text becomes the leading CSS class, followed by the fixed rounding and
			// padding classes.
			builder.AddAttribute(3, "class", EnumHelper.GetText<BackgroundStyle>(Background) + " rounded px-1");
			builder.CloseElement();
			builder.AddMarkupContent(4, "\r\n    ");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "ml-2");
			builder.AddContent(7, Title);
			builder.AddMarkupContent(8, "\r\n        <br>\r\n        ");
			builder.OpenElement(9, "h3");
			builder.AddAttribute(10, "class", "d-inline");
			builder.AddContent(11, Value);
			builder.CloseElement();
			builder.AddMarkupContent(12, "\r\n        ");
			builder.AddContent(13, Dimension);
			builder.CloseElement();
			builder.CloseElement();
		}
	}
}
