using System.Text.Json;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components
{
	public partial class DisplayModel
	{
		/// <summary>
		/// Gets or sets the model to be displayed.
		/// </summary>
		[Parameter]
		public object Model { get; set; }

		/// <summary>
		/// When false the model is not serialized at all.
		/// </summary>
		[Parameter]
		public bool Visible { get; set; } = true;

		private JsonSerializerOptions _jsonOptions;
		/// <summary>
		/// Options are built lazily once per component, so each render reuses them.
		/// </summary>
		private JsonSerializerOptions JsonOptions
			=> _jsonOptions ??= new() { WriteIndented = true };
	}
}
