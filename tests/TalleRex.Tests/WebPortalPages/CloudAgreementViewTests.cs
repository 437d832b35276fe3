using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The public cloud agreement link (part 035): the agreement's message shows without its scripts, and
/// the contact details given are sent for the link's acceptance, after which Microsoft's acceptance page for the
/// attestation returned is shown in place of the form.</summary>
public class CloudAgreementViewTests
{
	[Fact]
	public async Task TheDetailsGoWithTheLinksAcceptance_ThenMicrosoftsPageShows()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var attestation = Guid.NewGuid();
		var (agreements, fake) = ControllerFake.Create<ICustomerAgreementController>((name, _) => name switch
		{
			nameof(ICustomerAgreementController.GetMSCloudAgreementByCode) => Task.FromResult(new CloudAgreementModelDto
			{
				AgreementMessage = "<p>Terms</p><script>steal()</script>",
				Acceptance = new CloudAgreementAcceptanceDto { Id = "acc-1" }
			}),
			nameof(ICustomerAgreementController.CreateEnhancedAttestation) => Task.FromResult(attestation),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(agreements);

		var cut = context.Render<CloudAgreementView>(p => p.Add(x => x.Link, "code7"));
		Assert.Equal("code7", fake.Calls[0].Args[0]);
		Assert.Equal("<p>Terms</p>", cut.Find(".ca-message").InnerHtml);

		cut.FindAll(".ca-fields input")[0].Change("Ann");
		cut.FindAll(".ca-fields input")[1].Change("Lee");
		cut.FindAll(".ca-fields input")[2].Change("ann@example.com");
		cut.Find(".ca-accept-btn").Click();

		cut.WaitForAssertion(() => Assert.Equal($"https://cdn.partner.microsoft.com/mca/?attestationid={attestation}", cut.Find("iframe").GetAttribute("src")));
		var sent = (CloudAgreementAcceptanceDto)fake.Calls.Single(c => c.Name == nameof(ICustomerAgreementController.CreateEnhancedAttestation)).Args[0]!;
		Assert.Equal(("acc-1", "Ann", "Lee", "ann@example.com"), (sent.Id, sent.FirstName, sent.LastName, sent.Email));
		Assert.Empty(cut.FindAll("form"));
	}
}
