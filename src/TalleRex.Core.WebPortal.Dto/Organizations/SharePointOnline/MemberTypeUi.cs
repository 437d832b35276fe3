namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
public enum MemberTypeUi
{
    /// <summary>
    /// Users is 0, so an unset member type reads as Users.
    /// </summary>
    Users = 0,
    Group = 1,
    Microsoft365Group = 2,
    // The names the SharePoint Online mappers use.
    User = Users,
    SecurityGroup = Group,
    // The names the site permissions page uses: a SharePoint (site or security) group and an
    // Entra ID (Microsoft 365) group.
    SharePointGroup = Group,
    AzureADGroup = Microsoft365Group
}
