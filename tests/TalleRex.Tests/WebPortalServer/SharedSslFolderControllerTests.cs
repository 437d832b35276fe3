using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A shared SSL folder saved with "keep the existing anonymous password" sends no password (and one
/// without common headers saves none), an empty new folder is ignored, and an error code of the
/// Enterprise Server is thrown.
/// </summary>
public class SharedSslFolderControllerTests
{
	[Fact]
	public async Task The_kept_password_is_not_sent_and_error_codes_are_thrown()
	{
		var fakes = new OrganizationServiceFakes().On("UpdateSharedSSLFolder", 0);
		var controller = new SharedSslFolderController(fakes.Provider, null!);

		// The folders posted carry no common headers, as the provider's folders don't.
		await controller.UpdateSharedSslFolder(new SharedSslFolderUi { Name = "kept", AnonymousUserPassword = "old", UseExistingAnonymousUserPassword = true });
		await controller.UpdateSharedSslFolder(new SharedSslFolderUi { Name = "new", AnonymousUserPassword = "new", UseExistingAnonymousUserPassword = false });
		var saved = fakes.Calls.Where(c => c.Name == "UpdateSharedSSLFolder").Select(c => (SharedSSLFolder)c.Args[0]).ToArray();
		Assert.Equal((true, null), (saved[0].UseExistingAnonymousUserPassword, saved[0].AnonymousUserPassword));
		Assert.Equal((false, "new"), (saved[1].UseExistingAnonymousUserPassword, saved[1].AnonymousUserPassword));
		Assert.Null(saved[0].CommonHeaders);

		// No folder posted: nothing is added.
		await controller.AddSharedSslFolder(null);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "AddSharedSSLFolder");

		fakes.On("UpdateSharedSSLFolder", -1).On("DeleteSharedSSLFolder", -1);
		await Assert.ThrowsAsync<ApiException>(() => controller.UpdateSharedSslFolder(new SharedSslFolderUi { Name = "x" }));
		await Assert.ThrowsAsync<ApiException>(() => controller.DeleteSharedSslFolder(3));
	}
}
