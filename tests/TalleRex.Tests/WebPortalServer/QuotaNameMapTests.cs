using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Server.Services.Package;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The portal's quota names and the database's: paired by name, underscores and case ignored, both ways.
/// </summary>
public class QuotaNameMapTests
{
	[Fact]
	public void Quotas_pair_with_their_database_names_by_name_and_unpaired_ones_are_refused()
	{
		// Paired whatever the underscores and the case of the two names.
		Assert.Equal("Web.Sites", QuotaUi.Web_Sites.ToDbName());
		Assert.Equal("FTP.Accounts", QuotaUi.FtpAccounts.ToDbName());
		Assert.Equal("OS.Diskspace", QuotaUi.OSDiskSpace.ToDbName());
		Assert.Equal(QuotaUi.Web_IPAddresses, QuotaNameMap.ToQuotaUi("Web.IPAddresses"));
		// The web site's home tab asks its start/stop and pool restart switches under other names.
		Assert.Equal("Web.StartStop", QuotaUi.WebsiteRestartEnabled.ToDbName());
		Assert.Equal("Web.AppPoolsRestart", QuotaUi.AppPoolsRestartEnabled.ToDbName());

		// A database name with no portal quota, or none at all, gives none.
		Assert.Null(QuotaNameMap.ToQuotaUi("Web.Unknown"));
		Assert.Null(QuotaNameMap.ToQuotaUi(""));

		// Every quota that the pages name has a database name; a value that names none can't be sent.
		Assert.Empty(QuotaNameMap.UnmappedQuotas);
		Assert.Throws<InvalidOperationException>(() => ((QuotaUi)(-1)).ToDbName());
	}
}
