namespace TalleRex.EnterpriseServer.Base.Documentation.Tags
{
    /// <summary>
    /// What a documentation tag points at. The first members keep the numbering of the portal's
    /// DocTagType, which maps to this enum by name; the stored TaggedItems.TagType is this value.
    /// </summary>
    public enum TagType
    {
        Location = 1,
        Device,
        OrgUser,
        Peer,
        Note = 6,
        Password,
        Assets,
        Documents,
        Users,
        Devices,
        GlobalAdmin,
        Remote,
        Operation,
        Application,
        HardwareType,
        ProductKey,
        Manufacturer,
        Warranty,
        Environment,
        SiteLabel
    }
}
