using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.DNS;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using DnsRecordType = TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The registrar: a DNS record is sent with its type kept and no empty optional field (numbers 0,
/// CAA texts empty); the registered domain is asked for only by a user who may see its whois.
/// </summary>
public class DomainRegistrarControllerTests
{
	private static (DomainRegistrarController, OrganizationServiceFakes) Controller(UserInfo user)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule>())
			.On("GetRegistredDomainIdByCynedexDomainId", (int?)44);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return (new DomainRegistrarController(fakes.Provider, authorized, peerRoles), fakes);
	}

	[Fact]
	public async Task Records_go_without_empty_fields_and_the_registered_domain_only_to_whois_viewers()
	{
		var (admin, fakes) = Controller(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator });

		await admin.AddDnsZoneRecord(5, 6, new DnsRecordUi { RecordType = DnsRecordType.CAA, RecordName = "@", CaaFlags = 128, CaaValue = "ca.example" });
		var record = (DnsRecord)fakes.ArgsOf("CreateRegistrarDnsRecord")[2];
		Assert.Equal((TalleRex.Providers.Base.DNS.DnsRecordType.CAA, 128, "", "ca.example"), (record.RecordType, record.CaaFlags, record.CaaTag, record.CaaValue));
		Assert.Equal((0, 0, 0, 0), (record.MxPriority, record.SrvPriority, record.SrvWeight, record.SrvPort));

		Assert.Equal(44, await admin.GetRegisteredDomainId(3));
		// A peer whose role gives no whois access gets nothing, and the registrar is not asked.
		var (peer, peerFakes) = Controller(new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9, PeerRoleId = 6 });
		Assert.Null(await peer.GetRegisteredDomainId(3));
		Assert.DoesNotContain(peerFakes.Calls, c => c.Name == "GetRegistredDomainIdByCynedexDomainId");
	}

	[Fact]
	public async Task An_edited_record_is_found_at_the_registrar_by_its_name_and_data_before_the_edit()
	{
		var (admin, fakes) = Controller(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator });

		await admin.UpdateDnsZoneRecord(5, 6, "www", "192.0.2.1", new DnsRecordUi { RecordType = DnsRecordType.A, RecordName = "web", RecordData = "192.0.2.2" });

		var args = fakes.ArgsOf("UpdateRegistrarDnsRecord");
		Assert.Equal("A_www_192.0.2.1_", args[2]);
		Assert.Equal(("web", "192.0.2.2"), (((DnsRecord)args[3]).RecordName, ((DnsRecord)args[3]).RecordData));
	}
}
