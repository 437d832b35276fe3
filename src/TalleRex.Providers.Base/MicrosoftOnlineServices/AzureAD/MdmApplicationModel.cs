using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The MDM and MAM user scopes of a mobility (MDM) application, with the groups each applies to
/// when the scope is Some.
/// </summary>
public class MdmApplicationModel
{
    public MdmApplicationUserScope MdmUserScope { get; set; }
    public List<UserAdInfoModel> MdmGroups { get; set; } = new();
    public MdmApplicationUserScope MamUserScope { get; set; }
    public List<UserAdInfoModel> MamGroups { get; set; } = new();
}
