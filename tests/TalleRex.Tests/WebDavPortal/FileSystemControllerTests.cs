using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebDavPortal.Server.Controllers;
using TalleRex.Core.WebDavPortal.Server.Services;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's file API refuses paths that leave the user's folders.</summary>
public class FileSystemControllerTests
{
    [Fact]
    public async Task Deleting_a_path_that_climbs_out_is_refused_before_anything_is_deleted()
    {
        var principal = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "user@example.test")], "test"));
        var auth = new ApiAuthManager(null!, null!, null!, new HttpContextAccessor { HttpContext = new DefaultHttpContext { User = principal } }, null!);
        var controller = new FileSystemController(null!, null!, null!, auth, null!, null!);

        var error = await Assert.ThrowsAsync<UnauthorizedAccessException>(() => controller.DeleteFiles(["Docs/../../etc/passwd"]));

        Assert.Equal("Write access denied.", error.Message);
    }
}
