using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The zone's SOA record: its timings are read as seconds or time span text and written back as time
/// span text.
/// </summary>
public class DomainDnsControllerTests
{
	private static DomainDnsController Controller(OrganizationServiceFakes fakes) => new(fakes.Provider, null!);

	[Fact]
	public async Task Soa_timings_read_seconds_or_time_spans_and_are_written_as_time_spans()
	{
		var fakes = new OrganizationServiceFakes().On("GetDnsSOARecord", new DnsSOARecord
		{
			SerialNumber = "2026010101", ExpireLimit = "1.00:00:00", MinimumTimeToLive = "3600",
			RefreshInterval = "00:00:00", SoaTimeToLive = "soon", RetryInterval = "00:10:00.9",
		});

		var soa = (await Controller(fakes).GetDnsSoaRecord(4))!;

		Assert.Equal((2026010101UL, 86400UL, 3600UL, 600UL), (soa.SerialNumber, soa.ExpireLimit, soa.MinimumTimeToLive, soa.RetryInterval));
		// A zero span or text that is neither leaves the timing unset.
		Assert.Equal((0UL, 0UL), (soa.RefreshInterval, soa.TimeToLive));

		var saved = new OrganizationServiceFakes();
		await Controller(saved).SetDnsSoaRecord(4, new DnsSoaRecordUi { SerialNumber = 7, ExpireLimit = 86400, RefreshInterval = 43200, TimeToLive = 90 });
		var record = (DnsSOARecord)saved.ArgsOf("SetDnsSOARecord")[1];
		Assert.Equal(("7", "1.00:00:00", "12:00:00", "00:01:30"), (record.SerialNumber, record.ExpireLimit, record.RefreshInterval, record.SoaTimeToLive));
	}
}
