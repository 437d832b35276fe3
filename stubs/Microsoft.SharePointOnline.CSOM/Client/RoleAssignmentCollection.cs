// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

public class RoleAssignmentCollection : ClientObjectCollection<RoleAssignment>
{
    public RoleAssignmentCollection(ClientRuntimeContext context = null) : base(context)
    {
    }

    /// <summary>Gives the principal the permission levels of the bindings.</summary>
    public RoleAssignment Add(Principal principal, RoleDefinitionBindingCollection roleBindings)
    {
        var assignment = new RoleAssignment(Context) { Member = principal, RoleDefinitionBindings = roleBindings };
        Items.Add(assignment);
        return assignment;
    }

    public void Remove(RoleAssignment assignment)
    {
        Items.Remove(assignment);
    }

    internal void Clear()
    {
        Items.Clear();
    }
}
