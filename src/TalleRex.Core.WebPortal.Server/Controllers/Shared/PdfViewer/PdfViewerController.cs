/*
 * Serves an HTML viewer page read from a resource embedded in the running assembly. GET needs no
 * sign-in, since no Authorize attribute is applied. If the resource is not found, an empty HTML
 * body is returned instead of an error.
 */
using Microsoft.AspNetCore.Mvc;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.PdfViewer
{
    [Route("api/Shared/[controller]/[action]")]
    public class PdfViewerController : Controller
    {
        [HttpGet]
        public async Task<IActionResult> Get()
        {
            var content = string.Empty;
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded resource's full manifest name exactly. Otherwise
            // the stream is null and the content stays empty.
            var stream = assembly.GetManifestResourceStream("TalleRex.Core.WebPortal.Server.Controllers.Shared.PdfViewer.viewer.html");
            try
            {
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream))
                    {
                        content = await reader.ReadToEndAsync(); // Асинхронное чтение
                    }
                }
            }
            finally
            {
                // The finally block disposes the stream even if reading throws.
                if (stream != null)
                    await stream.DisposeAsync();
            }

            // The text is always sent as text/html, even when it is empty.
            return Content(content, "text/html");
        }
    }
}
