/*
 * Embeds a PDF from raw bytes. On initialization FileData goes to a JavaScript createObjectURL
 * call, and the returned URL is shown in an object element. On disposal the URL is revoked before
 * the JS wrapper itself is disposed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure
{
        public class PdfViewer : ComponentBase, IAsyncDisposable
        {
            [Inject] public IInnerJS<PdfViewer> Js { get; set; } = null!;
            [Parameter] public byte[] FileData { get; set; } = null!;
            private string _url = null!;

            protected override async Task OnInitializedAsync()
            {
                await base.OnInitializedAsync();

                _url = await Js.InnerInvokeAsync<string>("createObjectURL", FileData);
            }
            
            public async ValueTask DisposeAsync()
            {
                // Revocation runs before the wrapper is disposed, because it still needs Js.
                await Js.InnerInvokeVoidAsync("revokeObjectURL", _url);
                await ((IAsyncDisposable)Js).DisposeAsync();
            }

            protected override void BuildRenderTree(RenderTreeBuilder builder)
            {
                // Nothing renders until the URL arrives, which covers the first render that Blazor
                // performs while createObjectURL is still pending.
                if (_url == null)
                {
                    return;
                }
                builder.OpenElement(0, "object");
                builder.AddAttribute(1, "class", "mt-2 w-100");
                builder.AddAttribute(2, "style", "height: 900px;");
                // The #toolbar=0 fragment asks the browser's PDF viewer to hide its toolbar.
                builder.AddAttribute(3, "data", _url + "#toolbar=0");
                builder.CloseElement();
            }
        }
}
