// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>A SharePoint site (web): its lists, users, groups and permissions.</summary>
public class Web : ClientObject
{
    public Web(ClientRuntimeContext context = null) : base(context)
    {
        Lists = new ListCollection(context);
        SiteUsers = new UserCollection(context);
        SiteGroups = new GroupCollection(context);
        RoleAssignments = new RoleAssignmentCollection(context);
    }

    public Guid Id { get; set; }
    public DateTime LastItemModifiedDate { get; set; }
    public IEnumerable<int> SupportedUILanguageIds { get; set; } = new List<int>();
    public string TitleResource { get; set; }
    public ListCollection Lists { get; }
    public UserCollection SiteUsers { get; }
    public GroupCollection SiteGroups { get; }
    public RoleAssignmentCollection RoleAssignments { get; }

    /// <summary>The site user with this login name; a login the site does not know yet is added to the site users.</summary>
    public User EnsureUser(string logonName)
    {
        Context?.AddRequest("EnsureUser " + logonName);
        var user = SiteUsers.FirstOrDefault(u => string.Equals(u.LoginName, logonName, StringComparison.OrdinalIgnoreCase));
        if (user == null)
        {
            user = new User(Context) { LoginName = logonName };
            SiteUsers.AddUser(user);
        }
        return user;
    }
}
