/*
 * Keeps a menu-visibility flag, which ToggleMenu flips, and a dictionary of string pairs passed in
 * as Items.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.Widgets
{
	public partial class ActionButtons
	{
		private bool _isMenuVisible;

		/// <summary>
		/// URLs to return.
		/// </summary>
		[Microsoft.AspNetCore.Components.Parameter]
		public IDictionary<string, string> Items { get; set; }

		private void ToggleMenu() { _isMenuVisible = !_isMenuVisible; }
	}
}
