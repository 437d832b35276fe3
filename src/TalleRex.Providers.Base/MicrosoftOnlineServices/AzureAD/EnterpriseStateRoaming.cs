using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's Enterprise State Roaming setting with the users selected for it (when SyncSetting
/// is Selected).
/// </summary>
public class EnterpriseStateRoaming
{
    public EnterpriseStateRoamingSyncSettingEnum SyncSetting { get; set; }
    public bool IsAdminConfigurable { get; set; }
    public bool IsRoamingSettingChanged { get; set; }
    public List<UserAdInfoModel> SyncSelectedUsers { get; set; } = new();
}
