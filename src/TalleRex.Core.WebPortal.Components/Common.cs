namespace TalleRex.Core.WebPortal.Components;

/// <summary>
/// Defines the authorization options for page access
/// </summary>
public enum AuthAccessType
{
    /// <summary>
    /// Only <see cref="AccessRights.View"/>
    /// </summary>
    View,

    /// <summary>
    /// Full access page operations. <see cref="AccessRights.View"/>
    /// and <see cref="AccessRights.Edit"/>
    /// </summary>
    Edit,

    /// <summary>
    /// Used for user list's and other components
    /// in order to enable adding new data. <see cref="AccessRights.View"/>
    /// and <see cref="AccessRights.Edit"/>
    /// </summary>
    Add,

    /// <summary>
    /// Used for user list's and other components
    /// in order to enable deleting of added data. <see cref="AccessRights.View"/>
    /// and <see cref="AccessRights.Edit"/>
    /// </summary>
    Delete,

    /// <summary>
    /// The names the client's Authorize uses (it maps each to a RoleAccessTypeUi flag): Write is
    /// Edit, Execute is Add (adding and changing actions); Read is a kind of its own that checks the
    /// View flag (Authorize handles it beside View, so it can't share View's value).
    /// </summary>
    Write = Edit,
    Execute = Add,
    Read = Delete + 1,

    /// <summary>
    /// The names the page parts use: Create is Add, Update is Edit. None asks for no permission
    /// (Authorize grants it to everyone), e.g. for a Back or Retry button.
    /// </summary>
    Create = Add,
    Insert = Add,
    Update = Edit,
    None = Read + 1,

    /// <summary>
    /// More names the page parts use: Modify, Full (the full page operations, see Edit) and Admin (a
    /// page only administrators act on, e.g. adjusting a subscription) are Edit; User (a page every
    /// user who sees it may use, e.g. paying) is View.
    /// </summary>
    Modify = Edit,
    Full = Edit,
    Admin = Edit,
    User = View,
    // The names the Exchange Online pages use: Manage, FullAccess and ViewAndAssign (assigning rules) are Edit; ReadAccess is Read.
    Manage = Edit,
    FullAccess = Edit,
    ViewAndAssign = Edit,
    ReadAccess = Read,
    Editor = Edit,
    GeneralView = View,
    /// <summary>
    /// More names the settings pages use: Allowed, AccessGranted and Readonly are View; ReadWrite and
    /// AccessEditing are Edit; Creatable and AccessCreateNew are Add; Deletable is Delete; GlobalAdmin
    /// (a server-wide action only administrators take) is Admin.
    /// </summary>
    Allowed = View,
    AccessGranted = View,
    Readonly = View,
    ReadWrite = Edit,
    AccessEditing = Edit,
    Creatable = Add,
    AccessCreateNew = Add,
    Deletable = Delete,
    Remove = Delete,
    GlobalAdmin = Admin,
    // NotSpecified (the organization delete page) asks for no permission, like None.
    NotSpecified = None,
    // The scheduled task add/edit page: reading a schedule, writing a new one, updating one.
    AccessForRead = Read,
    AccessForWrite = Write,
    AccessForUpdate = Update,
    // The mailbox mobile device details page: writing the device's state (wipe, cancel a wipe).
    BaseWrite = Write,
    // The file manager's write actions (editing a file, recalculating the disk space).
    ActionWrite = Write,
    // The signature group editor: editing a group (SelfOwner) and adding one (SelfStaff).
    SelfOwner = Edit,
    SelfStaff = Add,
    // The create-peer-role page's form and its Add button.
    Editing = Edit,
    // The notes list: viewing (ReadOnly), editing a note (PartialWrite) and deleting one (FullWrite).
    ReadOnly = View,
    PartialWrite = Edit,
    FullWrite = Delete,
    // The organization's domain names page: the page asks for no permission (NotSet), its add button for Add.
    NotSet = None,
    CardLinkAllow = Add,
    // The Exchange Server transport rule page: saving a rule that exists (Use), beside Create for a new one.
    Use = Edit,
}

/// <summary>
/// Bar background color options
/// </summary>
public enum BackgroundStyle
{
    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-warning")]
    Warning,

    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-danger")]
    Danger,

    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-danger-900")]
    Danger900,

    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-success")]
    Success,

    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-primary")]
    Primary,

    /// <summary>
    /// Default background bar color to using by user. Any user's CSS class can be used
    /// </summary>
    [Attributes.Text("bg-secondary")]
    Secondary,
    [Attributes.Text("bg-light")]
    Light,
    [Attributes.Text("bg-dark")]
    Dark,
    [Attributes.Text("bg-primary")]
    BgPrimary = Primary,
    [Attributes.Text("bg-danger")]
    BgDanger = Danger,
    [Attributes.Text("bg-dark")]
    BgDark = Dark,
    [Attributes.Text("bg-secondary")]
    BgSecondary = Secondary,
}

/// <summary>
/// Options for block expand by user
/// </summary>
public enum FondSize
{
    /// <summary>
    /// Order matters if the values are compared or stored as numbers.
    /// </summary>
    SM,
    MD,
    LG,
    XL
}
