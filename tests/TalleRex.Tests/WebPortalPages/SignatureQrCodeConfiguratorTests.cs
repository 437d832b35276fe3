using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The QR code settings of an e-mail signature (part 065): the stored fields come ticked, matched after
/// trimming, and OK hands back the ticked fields in the order they are offered; a signature without colours starts
/// black on white.</summary>
public class SignatureQrCodeConfiguratorTests
{
	[Fact]
	public async Task StoredFieldsComeTicked_AndOkSendsTheTickedOnesInOfferedOrder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var signature = new EmailSignatureUi();
		string? sent = null;
		var cut = context.Render<QrCodeConfigurator>(p => p
			.Add(x => x.AvailableFields, ["FirstName", "LastName", "Company"])
			.Add(x => x.SelectedFields, "Company, FirstName")
			.Add(x => x.Signature, signature)
			.Add(x => x.OkCliked, (string s) => sent = s));

		Assert.Equal(("000000", "FFFFFF"), (signature.QrCodeColor, signature.QrCodeSecondaryColor));
		var boxes = cut.FindAll(".custom-checkbox").Where(b => b.TextContent.Trim() is "FirstName" or "LastName" or "Company")
			.ToDictionary(b => b.TextContent.Trim(), b => b.QuerySelector("input")!);
		Assert.True(boxes["FirstName"].HasAttribute("checked"));
		Assert.False(boxes["LastName"].HasAttribute("checked"));
		Assert.True(boxes["Company"].HasAttribute("checked"));

		boxes["LastName"].Change(true);
		await cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("OK")).ClickAsync(new());

		Assert.Equal("FirstName,LastName,Company", sent);
	}
}
