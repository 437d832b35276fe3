using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using TalleRex.Core.WebPortal.Server.Controllers.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Files dropped on a payment page are stored one by one under the names they were uploaded with,
/// their content in Base64, and the new ids come back in the upload's order.
/// </summary>
public class EcommerceApiControllerTests
{
	[Fact]
	public async Task Uploaded_files_are_stored_under_their_file_names_in_order()
	{
		var fakes = new OrganizationServiceFakes();
		var next = 40;
		fakes.Table["AddFile"] = _ => ++next;
		var files = new FormFileCollection();
		foreach (var (name, text) in new[] { ("receipt.pdf", "pdf"), ("note.txt", "hello") })
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			files.Add(new FormFile(new MemoryStream(bytes), 0, bytes.Length, "file", name));
		}
		var context = new DefaultHttpContext();
		context.Request.Form = new FormCollection(new Dictionary<string, StringValues>(), files);
		var controller = new EcommerceApiController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = context } };

		var ids = await controller.UploadFile();
		Assert.Equal([41, 42], ids);
		var stored = fakes.Calls.Where(c => c.Name == "AddFile").Select(c => (BrilalinFileInfo)c.Args[0]).ToArray();
		Assert.Equal([("receipt.pdf", "cGRm"), ("note.txt", "aGVsbG8=")], stored.Select(f => (f.Name, f.Base64)));
	}
}
