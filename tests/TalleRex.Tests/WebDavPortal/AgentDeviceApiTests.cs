using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;
using DeviceController = TalleRex.WebDavPortal.Controllers.Api.v2.DeviceController;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The device agent's API (v2) reaching the Enterprise Server as the agent calls it, with its token's claims.</summary>
public class AgentDeviceApiTests
{
	private static DeviceController Agent(IServiceProvider services, Guid device, int orgItemId)
	{
		var claims = new List<Claim> { new("DeviceGuid", device.ToString()) };
		if (orgItemId > 0)
			claims.Add(new("OrgItemId", orgItemId.ToString()));
		return new DeviceController(null!, null!, new ProxyProvider(services), null!, null!, null!, null!)
		{
			ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer")) } },
		};
	}

	/// <summary>The agent's report of a new name is stored on its device; a token of another organization reaches no device.</summary>
	[Fact]
	public async Task A_device_renamed_by_its_agent_is_stored_and_a_token_of_another_organization_is_refused()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope();
		var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
		var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-7", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "",
			ExclusionReason = "", AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "" };
		context.Device.Add(device);
		context.SaveChanges();

		await Agent(scope.ServiceProvider, device.Guid, 0).DeviceRenamed("PC-8");
		Assert.Equal("PC-8", context.Device.AsNoTracking().Single(d => d.ID == device.ID).Name);

		await Assert.ThrowsAsync<ArgumentException>(() => Agent(scope.ServiceProvider, device.Guid, 999).DeviceRenamed("PC-9"));
		Assert.Equal("PC-8", context.Device.AsNoTracking().Single(d => d.ID == device.ID).Name);
	}
}
