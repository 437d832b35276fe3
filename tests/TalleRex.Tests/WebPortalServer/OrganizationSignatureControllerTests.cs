using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Email signatures: a signature with an id updates that one and one without is added, the paged
/// list asks with an empty filter where none is given, and the default signature is set with the
/// account, the signature and the organization in the Enterprise Server's order.
/// </summary>
public class OrganizationSignatureControllerTests
{
	[Fact]
	public async Task An_id_decides_update_or_add_the_paged_filter_is_never_null_and_defaults_go_in_the_servers_order()
	{
		var fakes = new OrganizationServiceFakes().On("GetEmailSignaturesPaged", new PagedData<EmailSignature>
		{
			Data = [new EmailSignature { ID = 4, ItemID = 3, Name = "Sales" }],
			Total = 9,
		});
		var controller = new OrganizationSignatureController(fakes.Provider, null!, null!);

		// Id 4 updates, id 0 adds.
		await controller.AddEmailSignature(new EmailSignatureUi { ID = 4, Name = "Sales" });
		await controller.AddEmailSignature(new EmailSignatureUi { ID = 0, Name = "New" });
		Assert.Equal(["UpdateEmailSignature:Sales", "AddEmailSignature:New"],
			fakes.Calls.Select(c => $"{c.Name}:{((EmailSignature)c.Args[0]).Name}"));

		// No filter text or column: empty strings; the page keeps the server's total.
		var page = await controller.GetSignaturesPaged(3, null, true, new TableSearchPagedFilter { PageSize = 10, PageIndex = 2 });
		Assert.Equal([3, null, true, 10, 2, "", "", null], fakes.ArgsOf("GetEmailSignaturesPaged"));
		Assert.Equal((9, "Sales", 3), (page.Total, page.Data.Single().Name, page.Data.Single().OrgItemID));

		// Organization 3, signature 8, account 9: the server takes account, signature, organization.
		await controller.SetDefaultSignature(3, 8, 9);
		await controller.SetDefaultReplySignature(3, 8, 9);
		Assert.Equal([9, 8, 3], fakes.ArgsOf("SetExchangeAccountDefaultSignature"));
		Assert.Equal([9, 8, 3], fakes.ArgsOf("SetExchangeAccountReplySignature"));
	}
}
