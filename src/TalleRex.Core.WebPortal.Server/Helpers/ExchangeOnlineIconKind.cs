namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// The fluent icon that ExchangeOnlineAccountTypeIcon picks for an Exchange Online account.
/// </summary>
public enum ExchangeOnlineIconKind
{
	None,
	SharedMailbox,
	RoomMailbox,
	EquipmentMailbox,
	UserMailbox
}
