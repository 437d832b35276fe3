using TalleRex.Providers.Base.Intune.Base;

namespace TalleRex.Providers.Base.Intune;

/// <summary>
/// An Intune app as the store lists it: AppId is its Intune id, Name its display name (unique in
/// the tenant), ODataType its Graph type, from which Os and Type are derived.
/// </summary>
public class IntuneAppInfo
{
    public Guid AppId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Publisher { get; set; }
    public bool IsFeatured { get; set; }
    public string InformationUrl { get; set; }
    public string PrivacyInformationUrl { get; set; }
    public string Developer { get; set; }
    public string Owner { get; set; }
    public string Notes { get; set; }
    public byte[] Logo { get; set; }
    public string ODataType { get; set; }
    public IntuneAppOs Os { get; set; }
    public IntuneAppType Type { get; set; }
}
