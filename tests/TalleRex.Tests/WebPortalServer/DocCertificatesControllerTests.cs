using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Documentation certificates: the edit model masks the password and shows approved grants only;
/// an export asks for the chosen files in the order crt, key, pem.
/// </summary>
public class DocCertificatesControllerTests
{
	[Fact]
	public async Task The_edit_model_masks_the_password_and_exports_ask_for_the_chosen_files_in_order()
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetCertificateById", new Certificate { Id = 5, Description = "web", Password = "p@ss", Cert = [1, 2], IsPrivate = true, TagItemModels = [] })
			.On("GetAccessItemsByLinkedItemIdAndLinkedItemType", new List<AccessItem>
			{
				new() { AccessUserId = 8, ViewAvaialbleHours = 24, AccessStatus = AccessStatus.Approved },
				new() { AccessUserId = 10, ViewAvaialbleHours = 24, AccessStatus = AccessStatus.RequestPending },
			});
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		var controller = new DocCertificatesController(fakes.Provider, authorized);

		var model = await controller.Get(5);
		Assert.Equal(("web", "********", true), (model.Description, model.Password, model.IsAuthorizationRequired));
		Assert.Equal([8], model.AccessItems.Select(a => a.UserId));

		await controller.ExportCertificates([5, 6], exportToCrt: true, exportToKey: false, exportToPem: true);
		await controller.ExportCertificates([5], exportToCrt: false, exportToKey: false, exportToPem: false);
		var exports = fakes.Calls.Where(c => c.Name == "ExportCertificates").Select(c => (CertificatesExportTypes[])c.Args[1]).ToArray();
		Assert.Equal([CertificatesExportTypes.CrtFile, CertificatesExportTypes.PemFile], exports[0]);
		Assert.Empty(exports[1]);
	}
}
