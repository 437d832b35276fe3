namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Which users an MDM/MAM application applies to (the mdmAppliesTo / mamAppliesTo values of the API).
/// </summary>
public enum MdmApplicationUserScope
{
    None = 0,
    All = 1,
    Some = 2
}
