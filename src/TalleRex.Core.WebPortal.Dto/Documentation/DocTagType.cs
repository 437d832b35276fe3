namespace TalleRex.Core.WebPortal.Dto.Documentation;

/// <summary>
/// Explicit values with a gap at 5.
/// </summary>
public enum DocTagType
{
    Location = 1,
    Device,
    OrgUser,
    Peer,
    Note = 6,
    Password,
    Assets,
    Documents,
    /// <summary>Link tags to knowledge base articles and folders; the tags input passes them through.</summary>
    Article,
    Folder,
    Contact,
    Customer,
    Group,
    Topic,
    Count,
    Total,
    Experience_Level,
    Duration,
    Disposed,
    User,
    Reseller,
    Operation,
    Application,
    HardwareType,
    ProductKey,
    Manufacturer,
    Warranty,
    Environment,
    SiteLabel,
    /// <summary>Server and connection tags, which a password's view does not count as visible tags.</summary>
    Server,
    Connection,
    /// <summary>The password-request-type tag, which a certificate's view does not count as a visible tag.</summary>
    PasswordRequestType,
    /// <summary>
    /// The linked items' tags that the device details page colours (customer, mailbox, public folder,
    /// domain, login, file storage item, account user); numbered after the Enterprise Server's own
    /// TagType names (Users to Remote, 32-38), which they are not.
    /// </summary>
    Client = 39,
    Mailbox,
    PublicFolder,
    Domain,
    Login,
    SpaceFileStorageItem,
    AccountUser,
    /// <summary>The notes list's peer filter: the peers it tags notes with (a peer tag).</summary>
    Entity = Peer,
}
