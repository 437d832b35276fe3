namespace TalleRex.EnterpriseServer.Base.Documentation.Tags;

/// <summary>
/// What a documentation tag points at.
/// </summary>
public enum TagType
{
    Location = 1,
    Device = 2,
    OrgUser = 3,
    Peer = 4,
    Note = 6,
    Password = 7,
    Asset = 8,
    Assets = Asset,
    Documents = 9,
    Users,
    Devices,
    GlobalAdmin,
    Customer,
    Contact,
    Reseller,
    User,
    ITAsset,
    ShareTag,
    Unique,
    Operation,
    Application,
    HardwareType,
    ProductKey,
    Manufacturer,
    Warranty,
    Environment,
    SiteLabel,
    Remote,
}
