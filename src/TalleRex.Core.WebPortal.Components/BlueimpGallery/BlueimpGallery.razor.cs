/*
 * Wraps a JavaScript image gallery. It loads the gallery stylesheet during initialization. After
 * the first render it loads the script and calls initBlueimpGallery with two element ids and a
 * .NET reference, so the script can report the current slide through IndexChanged. Disable calls
 * disableBlueimpGallery or runs initBlueimpGallery again. A disposed flag stops setup from running
 * once the component has been disposed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Components.BlueimpGallery
{
	public partial class BlueimpGallery : ComponentBase, IDisposable, IAsyncDisposable
	{
		[Inject]
		private IStringLocalizer<BlueimpGallery> loc { get; set; }

		[Parameter]
		public RenderFragment ChildContent { get; set; }

		[Parameter]
		public RenderFragment<int> GalleryContent { get; set; }

		[Parameter]
		public RenderFragment<int> ImageContent { get; set; }

		[Parameter]
		public bool ShowDownloadLink { get; set; } = true;

		[Parameter]
		public string ImageClass { get; set; }

		private int _index = 0;
		private DotNetObjectReference<BlueimpGallery> _dotNetObjRef;

		[Inject]
		private CommonJS CommonJs { get; set; }

		[Inject]
		private IInnerJS<BlueimpGallery> innerJs { get; set; }

		/// <summary>
		/// Created on first use and then reused, so the first render and Disable pass the same
		/// reference. Disposal clears it, so a later access would create a new one.
		/// </summary>
		private DotNetObjectReference<BlueimpGallery> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);

		private bool _disposed;

		/// <summary>
		/// Both ids end in the same GetHashCode value, which pairs the links element and the
		/// container of one instance when they are passed to the script.
		/// </summary>
		private string GetLinksId()
		{
			return $"blueimp-links-{this.GetHashCode()}";
		}
		private string GetContainerId()
		{
			return $"blueimp-gallery-{this.GetHashCode()}";
		}

		protected override async Task OnInitializedAsync()
		{
			if (_disposed) return;
			await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/blueimp-gallery/blueimp-gallery.css");
			await base.OnInitializedAsync();
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (!_disposed && firstRender)
			{
				await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/blueimp-gallery/blueimp-gallery.js", "blueimp.Gallery");
				await innerJs.InnerInvokeVoidAsync("initBlueimpGallery", GetLinksId(), GetContainerId(), DotNetObjRef);
			}
			await base.OnAfterRenderAsync(firstRender);
		}

		/// <summary>
		/// Called from script. It stores the index and re-renders so markup that depends on _index
		/// updates.
		/// </summary>
		[JSInvokable]
		public void IndexChanged(int index)
		{
			_index = index;
			StateHasChanged();
		}

		/// <summary>
		/// Unlike Dispose, this also disposes the injected CommonJS.
		/// </summary>
		public async ValueTask DisposeAsync()
		{
			_disposed = true;
			_dotNetObjRef?.Dispose();
			_dotNetObjRef = null;
			await CommonJs.DisposeAsync();
		}

		public void Dispose()
		{
			_disposed = true;
			_dotNetObjRef?.Dispose();
			_dotNetObjRef = null;
		}

		/// <summary>
		/// Disables or enables this BlueimpGallery component.
		/// </summary>
		public async Task Disable(bool disabled)
		{
			if (disabled)
			{
				await innerJs.InnerInvokeVoidAsync("disableBlueimpGallery", GetLinksId());
			}
			else
			{
				await innerJs.InnerInvokeVoidAsync("initBlueimpGallery", GetLinksId(), GetContainerId(), DotNetObjRef);
			}
		}
	}
}
