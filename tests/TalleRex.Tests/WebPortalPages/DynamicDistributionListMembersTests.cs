using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Dynamic distribution list members (part 055): the section renders its all/following radio and one box per
/// recipient type, and hands back the checked types, or AllRecipients only when the list starts with it.</summary>
public class DynamicDistributionListMembersTests
{
	[Theory]
	[InlineData("MailboxUsers, resources,Unknown", "MailboxUsers,Resources")]
	[InlineData("AllRecipients", "AllRecipients")]
	[InlineData("MailContacts,AllRecipients", "MailContacts")]
	public async Task MembersSectionHandsBackTheIncludedRecipientTypes(string included, string expected)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<MembersSection>(p => p.Add(x => x.IncludedRecipients, included));

		Assert.Equal(2, cut.FindAll("input[type=radio]").Count);
		Assert.Equal(expected, cut.Instance.IncludedRecipientTypes);
	}
}
