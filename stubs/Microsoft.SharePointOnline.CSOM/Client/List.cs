// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>A list or library of a site, with its own permissions.</summary>
public class List : ClientObject
{
    public List(ClientRuntimeContext context = null) : base(context)
    {
        RoleAssignments = new RoleAssignmentCollection(context);
    }

    public Guid Id { get; set; }
    public string Title { get; set; }
    public bool Hidden { get; set; }
    public BaseType BaseType { get; set; }
    public int ItemCount { get; set; }
    public DateTime LastItemModifiedDate { get; set; }
    public string DefaultViewUrl { get; set; }
    public RoleAssignmentCollection RoleAssignments { get; }

    /// <summary>The items the query selects; the list holds no items here, so the collection is empty.</summary>
    public ListItemCollection GetItems(CamlQuery query)
    {
        Context?.AddRequest("GetItems " + Title + " (row limit " + query.RowLimit + ")");
        return new ListItemCollection(Context);
    }

    /// <summary>Gives the list its own permissions: a copy of the inherited ones, or none when copyRoleAssignments is false.</summary>
    public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
    {
        void Apply()
        {
            if (!copyRoleAssignments)
                RoleAssignments.Clear();
        }

        if (Context == null)
            Apply();
        else
            Context.AddRequest($"BreakRoleInheritance {Title} ({copyRoleAssignments}, {clearSubscopes})", Apply);
    }
}
