/*
 * Holds the display parameters of a stat card: title, value, icon, CSS class and a loading flag.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.StatCard
{
	public partial class StatCard
	{
		[Parameter]
		public string Title { get; set; }

		[Parameter]
		public string Value { get; set; }

		[Parameter]
		public string Icon { get; set; }

		[Parameter]
		public string Class { get; set; }

		[Parameter]
		public bool IsLoading { get; set; }
	}
}
