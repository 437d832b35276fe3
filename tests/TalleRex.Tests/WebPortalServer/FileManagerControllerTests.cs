using System.Text;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The space's file manager: listed files are addressed by their path under the folder asked for,
/// a new file gets its content only once it was created and only when there is some, and a move
/// with anything missing is refused before the space is touched.
/// </summary>
public class FileManagerControllerTests
{
	[Fact]
	public async Task Files_are_addressed_under_the_folder_content_follows_creation_and_bad_moves_are_refused()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetFiles"] = _ => new List<SystemFile> { new() { Name = "a.css" } };
		// Creating "bad" fails with an error code.
		fakes.Table["CreateFile"] = args => (string)args[1] == "bad" ? -1 : 0;
		var controller = new FileManagerController(fakes.Provider, null!, fakes.Provider, null!, new ServerFakes.Keys<FileManagerController>());

		// Under a folder, and at the root without a doubled separator.
		Assert.Equal(@"\site\a.css", (await controller.GetFiles(1, @"\site")).Single().UncPath);
		Assert.Equal(@"\a.css", (await controller.GetFiles(1, @"\")).Single().UncPath);

		// The content is written as UTF-8 after the creation; none for an empty content or a failed creation.
		await controller.CreateFileWithContent(1, "page.htm", "é");
		await controller.CreateFileWithContent(1, "empty.htm", "");
		await Assert.ThrowsAsync<ApiException>(() => controller.CreateFileWithContent(1, "bad", "x"));
		var written = fakes.Calls.Where(c => c.Name == "UpdateFileBinaryContent").Select(c => ((string)c.Args[1], (byte[])c.Args[2]));
		Assert.Equal([("page.htm", Encoding.UTF8.GetBytes("é"))], written);

		// A move without files or destination is refused with nothing moved.
		await Assert.ThrowsAsync<ApiException>(() => controller.Move(1, [], @"\dest"));
		await Assert.ThrowsAsync<ApiException>(() => controller.Move(1, ["a.css"], ""));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "MoveFiles");
	}

	[Fact]
	public async Task The_count_of_a_folders_files_reaches_the_caller()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetFilesPagedCount"] = _ => 42;
		var controller = new FileManagerController(fakes.Provider, null!, fakes.Provider, null!, new ServerFakes.Keys<FileManagerController>());

		Assert.Equal(42, await controller.GetFilesPagedCount(1, @"\site"));
	}
}
