// Stand-in for PnP Framework (package PnP.Framework), the helpers over the SharePoint Online client object model: the real
// one talks to SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the
// project's own code (SharePointOnlineApiClient, ConvertCentre) so that this code runs, over the stand-in of the client
// object model (stubs/Microsoft.SharePointOnline.CSOM): no connection is made and nothing is answered but what the objects hold.
namespace Microsoft.SharePoint.Client;

public static class SecurityExtensions
{
    /// <summary>
    /// Gives the user (by login name) the named permission level on the list, keeping the levels the user holds unless
    /// removeExistingPermissionLevels.
    /// </summary>
    public static void AddPermissionLevelToUser(this List list, string loginName, string roleDefinitionName,
        bool removeExistingPermissionLevels)
    {
        var assignment = FindAssignment(list, loginName)
                         ?? list.RoleAssignments.Add(new User(list.Context) { LoginName = loginName },
                             new RoleDefinitionBindingCollection(list.Context));
        if (removeExistingPermissionLevels)
            foreach (var binding in assignment.RoleDefinitionBindings.ToList())
                assignment.RoleDefinitionBindings.Remove(binding);
        if (!assignment.RoleDefinitionBindings.Any(r => NameIs(r, roleDefinitionName)))
            assignment.RoleDefinitionBindings.Add(new RoleDefinition(list.Context) { Name = roleDefinitionName });
    }

    /// <summary>Takes the named permission level from the user; a user left with no level loses its assignment.</summary>
    public static void RemovePermissionLevelFromUser(this List list, string loginName, string roleDefinitionName)
    {
        var assignment = FindAssignment(list, loginName);
        if (assignment == null)
            return;
        foreach (var binding in assignment.RoleDefinitionBindings.Where(r => NameIs(r, roleDefinitionName)).ToList())
            assignment.RoleDefinitionBindings.Remove(binding);
        if (assignment.RoleDefinitionBindings.Count == 0)
            list.RoleAssignments.Remove(assignment);
    }

    private static RoleAssignment FindAssignment(List list, string loginName)
    {
        return list.RoleAssignments.FirstOrDefault(a =>
            string.Equals(a.Member?.LoginName, loginName, StringComparison.OrdinalIgnoreCase));
    }

    private static bool NameIs(RoleDefinition roleDefinition, string name)
    {
        return string.Equals(roleDefinition.Name, name, StringComparison.OrdinalIgnoreCase);
    }
}
