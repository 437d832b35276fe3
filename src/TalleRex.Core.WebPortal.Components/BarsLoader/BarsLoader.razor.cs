/*
 * Holds a loader's CSS class and pixel sizes, with defaults of 20, 4 and 4.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.BarsLoader
{
	public partial class BarsLoader
	{
		[Parameter]
		public string Class { get; set; }

		[Parameter]
		public int Height { get; set; } = 20;

		[Parameter]
		public int BarWidth { get; set; } = 4;

		[Parameter]
		public int Gap { get; set; } = 4;

		/// <summary>
		/// With the defaults this gives
		/// --bars-loader-height:20px;--bars-loader-bar-width:4px;--bars-loader-gap:4px;
		/// </summary>
		private string SizeStyle =>
			$"--bars-loader-height:{Height}px;--bars-loader-bar-width:{BarWidth}px;--bars-loader-gap:{Gap}px;";
	}
}
