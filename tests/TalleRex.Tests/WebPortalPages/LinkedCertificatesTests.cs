using System.Security.Claims;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A customer's linked certificates (053): a certificate past its expiry shows as expired, one that
/// expires within 30 days as expiring soon, and a later one with no warning.</summary>
public class LinkedCertificatesTests
{
	[Fact]
	public async Task ExpiryWarnings_FollowTheExpiryDate()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var authorization = context.AddAuthorization();
		authorization.SetAuthorized("admin");
		authorization.SetClaims(new Claim("ispeer", "false"), new Claim("peerroleid", "0"), new Claim("permissions", "{}"));
		var now = DateTime.UtcNow;
		DocCertificateRow Row(int id, string name, DateTime expires) =>
			new() { Id = id, Description = name, Subject = "CN=" + name, SubjectAlternativeNames = name, Expires = expires, Access = DocRowAccessType.ReadWrite };
		var (certificates, fake) = ControllerFake.Create<IDocLinkedCertificatesController>((name, _) => name switch
		{
			nameof(IDocLinkedCertificatesController.GetCertificates) => Task.FromResult(new TablePagedDataUi<DocCertificateRow>
			{
				Total = 3,
				Data = [Row(1, "old-cert", now.AddDays(-1)), Row(2, "soon-cert", now.AddDays(10)), Row(3, "fresh-cert", now.AddDays(90))]
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(certificates);
		context.Services.AddSingleton(ControllerFake.Create<IDocCertificatesController>((name, _) =>
			name == nameof(IDocCertificatesController.GetAvailabilityStatus) ? Task.FromResult(new AvailabilityStatus { IsAvailable = true }) : throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<TagsCell>();
		context.ComponentFactories.AddStub<CertificateDescriptionCell>();

		var cut = context.Render<LinkedCertificates>(p => p
			.Add(x => x.UserId, 1)
			.Add(x => x.LinkedItemId, 7)
			.Add(x => x.LinkedItemType, DocTagType.Customer)
			.Add(x => x.Title, "Certificates")
			.Add(x => x.IconClass, ""));
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

		string? Warning(string subject) => cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("CN=" + subject))
			.QuerySelector(".linked-certificate-expiry-status")?.TextContent.Trim();
		Assert.Equal("Expired", Warning("old-cert"));
		Assert.Equal("ExpiringSoon", Warning("soon-cert"));
		Assert.Null(Warning("fresh-cert"));
		Assert.Equal((1, 7, DocTagType.Customer), ((int)fake.Calls[0].Args[0]!, (int)fake.Calls[0].Args[1]!, (DocTagType)fake.Calls[0].Args[2]!));
		// A later render (as after the availability check or a create) diffs the table beside the creation modal.
		cut.Render();
		Assert.Equal(3, cut.FindAll("tbody tr").Count);
	}
}
