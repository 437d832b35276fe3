using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Virtualization;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Virtual machines: who may manage them in a space (administrators always, a reseller in a customer's
/// space by the parent space's quota, others by the space's own), and the snapshot tree with its "Now" mark.
/// </summary>
public class VirtualMachinesServiceTests
{
	// Space 12 (of user 9, under space 3) has management exhausted; space 3 has it.
	private static VirtualMachinesService Service(UserInfo signedIn, OrganizationServiceFakes fakes)
	{
		fakes.On("GetCurrentLoggedPeer", signedIn).On("GetPackage", new PackageInfo { PackageId = 12, UserId = 9, ParentPackageId = 3 });
		fakes.Table["GetPackageContext"] = args => new PackageContext
		{
			GroupsArray = [],
			QuotasArray = [new() { QuotaName = "VPS2016.ManagingAllowed", QuotaExhausted = (int)args[0] == 12 }]
		};
		var (authorized, peerRoles) = SignedIn(fakes.Provider, Claims(signedIn, PeerPermContext.Customer));
		// The accessors share the request: the package context is kept in the signed-in one.
		var accessor = new HttpContextAccessor();
		return new VirtualMachinesService(fakes.Provider, authorized, new PackageContextService(fakes.Provider, accessor), peerRoles);
	}

	private static Task<bool> MayManage(UserInfo signedIn) => Service(signedIn, new OrganizationServiceFakes()).IsVirtualMachineManagementAllowed(12);

	[Fact]
	public async Task Management_goes_by_role_and_owner_and_snapshots_form_a_tree_with_a_now_mark()
	{
		Assert.True(await MayManage(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator }));
		// A reseller in its customer's space: the parent space's quota.
		Assert.True(await MayManage(new UserInfo { UserId = 2, Username = "reseller", Role = UserRole.Reseller }));
		// A reseller in its own space and a customer: the space's own quota.
		Assert.False(await MayManage(new UserInfo { UserId = 9, Username = "owner", Role = UserRole.Reseller }));
		Assert.False(await MayManage(new UserInfo { UserId = 9, Username = "customer", Role = UserRole.User }));

		// Snapshots hang under their parents; the current one leads its children with a "Now" mark.
		var fakes = new OrganizationServiceFakes().On("GetVirtualMachineSnapshots", new[]
		{
			new VirtualMachineSnapshot { Id = "a", Name = "A" },
			new VirtualMachineSnapshot { Id = "c", Name = "C", ParentId = "b" },
			new VirtualMachineSnapshot { Id = "b", Name = "B", ParentId = "a", IsCurrent = true },
			new VirtualMachineSnapshot { Id = "d", Name = "D" },
		});

		var roots = await Service(new UserInfo { UserId = 9, Username = "customer", Role = UserRole.User }, fakes).GetVirtualMachineSnapshots(5);

		Assert.Equal(["a", "d"], roots.Select(s => s.Id));
		var b = Assert.Single(roots[0].Children);
		Assert.Equal("b", b.Id);
		Assert.Equal([("", "Now"), ("c", "C")], b.Children.Select(s => (s.Id, s.Name)));
		Assert.Empty(roots[1].Children);
	}

	[Fact]
	public async Task A_machine_takes_its_templates_generation_as_the_hosts_number_and_the_hosts_number_reads_back()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["CreateVirtualMachine"] = _ => new TalleRex.Providers.Base.ResultObjects.IntResult { IsSuccess = true, Value = 7 };
		var service = Service(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator }, fakes);
		foreach (var generation in new[] { GenerationType.Generation1, GenerationType.Generation2 })
			await service.CreateVirtualMachine(new CreateVirtualMachineModel
			{
				PackageId = 12, HostName = new() { Name = "web01", Domain = "example.com" }, AdminPassword = "P@ssw0rd!",
				Template = new VirtualMachineTemplateUi { Generation = generation, CpuCores = 1, RamSize = 1024, HddSize = 20 },
			});

		var sent = fakes.Calls.Where(c => c.Name == "CreateVirtualMachine").Select(c => (VirtualMachine)c.Args[22]).ToList();
		Assert.Equal([(1, false), (2, true)], sent.Select(v => (v.Generation, v.SecureBootEnabled)));
		Assert.Equal(GenerationType.Generation2, WebMapper.ToVirtualMachineTemplateUi(new VirtualMachine { Generation = 2 })!.Generation);
	}
}
