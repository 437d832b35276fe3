using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers.Shared;
using static TalleRex.Core.WebPortal.Server.Controllers.Shared.VerifiedIdCallbackController;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Verified ID callbacks go to the Enterprise Server with the request's api-key header (empty when it has
/// none); a presentation carries the match score of its first credential that has a face check.
/// </summary>
public class VerifiedIdCallbackControllerTests
{
	[Fact]
	public async Task A_presentation_passes_the_key_and_the_first_face_check_score()
	{
		var fakes = new OrganizationServiceFakes();
		var http = new DefaultHttpContext();
		http.Request.Headers["api-key"] = "key-1";
		var controller = new VerifiedIdCallbackController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = http } };

		await controller.PresentationCallback(new VerifiedIdPresentationCallbackRequest
		{
			State = "s1", RequestStatus = "presentation_verified",
			VerifiedCredentialsData = [new(), new() { FaceCheck = new() { MatchConfidenceScore = 87.5 } }, new() { FaceCheck = new() { MatchConfidenceScore = 12 } }]
		});
		Assert.Equal(["s1", "key-1", "presentation_verified", 87.5], fakes.ArgsOf("VerifiedIdPresentationCallback"));

		// No header and no body: an empty key and nothing else.
		var bare = new VerifiedIdCallbackController(fakes.Provider, null!) { ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() } };
		await bare.Callback(null);
		Assert.Equal([null, "", null], fakes.ArgsOf("VerifiedIdCallback"));
	}
}
