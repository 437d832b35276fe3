/*
 * Pairs two login-settings objects, for CorePortal and WebDav, each created up front so neither
 * starts null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class ExternalLoginSettingsUi : PolicyUiBase
{
    public MsAccountLoginSettingsUi CorePortal { get; set; } = new MsAccountLoginSettingsUi();
    public MsAccountLoginSettingsUi WebDav { get; set; } = new MsAccountLoginSettingsUi();
}
