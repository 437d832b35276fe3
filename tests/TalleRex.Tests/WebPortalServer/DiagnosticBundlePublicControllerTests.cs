using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers.Shared;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A public diagnostic bundle link is redeemed with the caller's address (an IPv4 peer reached over IPv6
/// reads as IPv4), and gives a download only when the bundle is ready and has an address.
/// </summary>
public class DiagnosticBundlePublicControllerTests
{
	private static (DiagnosticBundlePublicController, OrganizationServiceFakes) Controller(DiagnosticBundleRedemption redemption)
	{
		var fakes = new OrganizationServiceFakes().On("RedeemDiagnosticBundlePublicLink", redemption);
		var http = new DefaultHttpContext();
		http.Connection.RemoteIpAddress = IPAddress.Parse("::ffff:198.51.100.7");
		return (new DiagnosticBundlePublicController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = http } }, fakes);
	}

	[Fact]
	public async Task Only_a_ready_bundle_with_an_address_gives_a_download()
	{
		var (controller, fakes) = Controller(new DiagnosticBundleRedemption
			{ Status = DiagnosticBundleRedemptionStatus.Ready, DownloadUri = "https://files.example.com/b.zip", FileName = "b.zip", SizeBytes = 42 });

		var download = await controller.GetDownload("code-1");

		Assert.Equal(("https://files.example.com/b.zip", "b.zip", 42L), (download!.DownloadUri, download.FileName, download.SizeBytes));
		Assert.Equal(["code-1", "198.51.100.7"], fakes.ArgsOf("RedeemDiagnosticBundlePublicLink"));

		// Not ready, ready without an address, or no answer: nothing to download.
		Assert.Null(await Controller(new DiagnosticBundleRedemption { Status = DiagnosticBundleRedemptionStatus.PincodeRequired, DownloadUri = "https://x" }).Item1.GetDownload("c"));
		Assert.Null(await Controller(new DiagnosticBundleRedemption { Status = DiagnosticBundleRedemptionStatus.Ready }).Item1.GetDownload("c"));
		Assert.Null(await Controller(null!).Item1.GetDownload("c"));
	}
}
