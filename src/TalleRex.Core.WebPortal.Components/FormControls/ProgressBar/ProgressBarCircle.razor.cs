/*
 * Draws a circular gauge of how much of a quota is used, along with a text label showing how much
 * remains. Max and Current are the inputs: Progress turns them into a percentage, and
 * StrokeDashOffset turns that percentage into how much of the ring stays hidden. When Max is -1,
 * an infinity icon replaces the ring. When Current reaches Max, the ring is drawn full and red.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;

public class ProgressBarCircle : ComponentBase
{
	#region Properties
	[Inject]
	public IStringLocalizer<ProgressBarCircle> Localizer { get; set; }


	[Parameter]
	public int Max { get; set; }

	[Parameter]
	public int Current { get; set; }

	[Parameter]
	public bool DiskSpaceModeEnabled { get; set; }

	private double Radius => 20;

	private double Circumference => 2 * System.Math.PI * Radius;

	/// <summary>
	/// Gives a 0–100 percentage, and returns 0 when Max is 0 so it never divides by zero.
	/// </summary>
	private double Progress => Max == 0 ? 0 : Current / (double)Max * 100;

	/// <summary>
	/// With Current 25 and Max 100, Progress is 25, so the offset is 0.75 × 125.66 ≈ 94.25px.
	/// Invariant culture keeps the decimal point valid in CSS.
	/// </summary>
	private string StrokeDashOffset => $"{((100 - Progress) / 100 * Circumference).ToString(CultureInfo.InvariantCulture)}px";
	#endregion
	#region Mark-Up
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "pb-circle-container");
		builder.AddAttribute(2, "b-3stcklcsr5");
		// A Max of -1 is handled as unlimited, so no ring or count is drawn.
		if (Max == -1)
		{
			builder.AddMarkupContent(3, "<i class=\"brilalin-infinity\" b-3stcklcsr5></i>");
		}
		else
		{
			// This also holds when both values are 0. In that case the offset is forced to 0px, so
			// the ring draws complete.
			bool isFull = Current >= Max;

			builder.OpenElement(4, "svg");
			builder.AddAttribute(5, "width", "36");
			builder.AddAttribute(6, "height", "36");
			// The view box spans -4.5 to 40.5, which is exactly center 18 ± (radius 20 + half of
			// stroke 5).
			builder.AddAttribute(7, "viewBox", "-4.5 -4.5 45 45");
			builder.AddAttribute(8, "xmlns", "http://www.w3.org/2000/svg");
			builder.AddAttribute(9, "style", "transform:rotate(-90deg)");
			builder.AddAttribute(10, "b-3stcklcsr5");
			builder.AddMarkupContent(11, "<circle r=\"20\" cx=\"18\" cy=\"18\" fill=\"transparent\" stroke-width=\"5\" class=\"circle-background\" b-3stcklcsr5></circle>\r\n            ");
			builder.OpenElement(12, "circle");
			builder.AddAttribute(13, "r", "20");
			builder.AddAttribute(14, "cx", "18");
			builder.AddAttribute(15, "cy", "18");
			builder.AddAttribute(16, "stroke", isFull ? "#FF5449" : "#22C46C");
			builder.AddAttribute(17, "stroke-width", "5");
			builder.AddAttribute(18, "stroke-linecap", "round");
			builder.AddAttribute(19, "stroke-dashoffset", isFull ? "0px" : StrokeDashOffset);
			builder.AddAttribute(20, "fill", "transparent");
			builder.AddAttribute(21, "stroke-dasharray", Circumference.ToString(CultureInfo.InvariantCulture));
			builder.AddAttribute(22, "b-3stcklcsr5");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(23, "\r\n        ");
			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "pb-circle-container-count");
			builder.AddAttribute(26, "b-3stcklcsr5");
			builder.AddContent(27, GetAvailable());
			builder.CloseElement();
		}
		builder.CloseElement();
	}
	#endregion
	#region Methods
	private string GetAvailable()
	{
		// The remaining amount is Max minus Current. In disk mode it gets thousands separators and
		// an MB label.
		return DiskSpaceModeEnabled ? $"{(Max - Current).ToString("N0", CultureInfo.CurrentCulture)} {Localizer["MB"]}" : $"{Max - Current} {Localizer["Available"]}";
	}
	#endregion
}
