/*
 * Pairs a SharePoint site list with the permission to grant and the user principal name it applies
 * to.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class SiteListPermissionUi
{
    public SiteListOfSiteUi SiteList { get; set; }

    /// <summary>
    /// Permission is nullable, so an entry can name a list without granting a role.
    /// </summary>
    public RoleDefinitionUi? Permission { get; set; }

    public string UserPrincipalName { get; set; }
}

public class SiteListOfSiteUi
{
    /// <summary>
    /// The list is identified by a Guid; its name, site URL and site title are held for display.
    /// </summary>
    public Guid Id { get; set; }

    public string Name { get; set; }

    public string SiteUrl { get; set; }

    public string SiteTitle { get; set; }
}
