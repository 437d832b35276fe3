/*
 * A single switch for showing account data in the account information widget.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class AccountInformationSettingsUi
{
    public bool ShowAccountData { get; set; }
}
