using ExchangeOrganizationAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Picks the fluent icon shown next to a name in the organization mailbox
/// components (#3388). Cloud (Exchange Online) accounts only: on-premises
/// accounts keep the long-standing "no icon" rendering.
/// </summary>
public static class ExchangeOnlineAccountTypeIcon
{
	public static ExchangeOnlineIconKind Resolve(bool isO365Account, ExchangeOrganizationAccountType accountType)
	{
		// On-premises accounts always get no icon, whatever their type.
		if (!isO365Account)
		{
			return ExchangeOnlineIconKind.None;
		}

		// Account types not listed, such as groups or contacts, get no icon.
		return accountType switch
		{
			ExchangeOrganizationAccountType.SharedMailbox => ExchangeOnlineIconKind.SharedMailbox,
			ExchangeOrganizationAccountType.RoomMailbox => ExchangeOnlineIconKind.RoomMailbox,
			ExchangeOrganizationAccountType.EquipmentMailbox => ExchangeOnlineIconKind.EquipmentMailbox,
			ExchangeOrganizationAccountType.User => ExchangeOnlineIconKind.UserMailbox,
			_ => ExchangeOnlineIconKind.None
		};
	}
}
