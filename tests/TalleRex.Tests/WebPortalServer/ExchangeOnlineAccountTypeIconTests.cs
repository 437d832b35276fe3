using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The icon next to a mailbox name: only cloud accounts of the four mailbox kinds get one.
/// </summary>
public class ExchangeOnlineAccountTypeIconTests
{
	[Fact]
	public void Only_cloud_mailboxes_get_the_icon_of_their_kind()
	{
		// Cloud accounts: each mailbox kind has its own icon, other kinds none.
		Assert.Equal(ExchangeOnlineIconKind.SharedMailbox, ExchangeOnlineAccountTypeIcon.Resolve(true, ExchangeAccountType.SharedMailbox));
		Assert.Equal(ExchangeOnlineIconKind.RoomMailbox, ExchangeOnlineAccountTypeIcon.Resolve(true, ExchangeAccountType.RoomMailbox));
		Assert.Equal(ExchangeOnlineIconKind.EquipmentMailbox, ExchangeOnlineAccountTypeIcon.Resolve(true, ExchangeAccountType.EquipmentMailbox));
		Assert.Equal(ExchangeOnlineIconKind.UserMailbox, ExchangeOnlineAccountTypeIcon.Resolve(true, ExchangeAccountType.User));
		Assert.Equal(ExchangeOnlineIconKind.None, ExchangeOnlineAccountTypeIcon.Resolve(true, ExchangeAccountType.DistributionList));

		// On-premises accounts: no icon, whatever the kind.
		Assert.Equal(ExchangeOnlineIconKind.None, ExchangeOnlineAccountTypeIcon.Resolve(false, ExchangeAccountType.SharedMailbox));
	}
}
