/*
 * Hosts a JavaScript JSON editor in a rendered element. After the first render it loads the
 * editor's CSS and script, then passes the element reference and JsonData to initJsonEditor.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.JsonEditor
{
	/// <summary>
	/// Json editor
	/// </summary>
	public partial class JsonEditor
	{
		private ElementReference _host;

		[Parameter]
		public string JsonData { get; set; }

		[Inject]
		private CommonJS CommonJs { get; set; }

		[Inject]
		private IInnerJS<JsonEditor> js { get; set; }

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Runs only once, because _host is set only after rendering. Later JsonData changes
			// are not sent to the editor.
			if (firstRender)
			{
				await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/jsonEditor/jsoneditor.css");
				await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/jsonEditor/jsoneditor.js");
				await InitJsonEditor(JsonData);
			}
		}

		private async Task InitJsonEditor(string jsonData)
		{
			await js.InnerInvokeVoidAsync("initJsonEditor", _host, jsonData);
		}
	}
}
