using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.EnterpriseServer.Code.SharePoint;

/// <summary>The SharePoint sites that a space keeps as its service items.</summary>
public class SharePointServerController(EnterpriseServerContext db, SecurityContext security) : ISharePointServerController
{
    public SharePointSite[] GetSharePointSites(int packageId, bool recursive)
    {
        OperatingSystemController.DemandPackage(db, security, packageId);
        var typeId = SpaceItems.TypeId(db, typeof(SharePointSite), ResourceGroups.SharePoint);
        return SpaceItems.InSpace(db, packageId, typeId, recursive).Select(i => SpaceItems.Fill(new SharePointSite(), i, ResourceGroups.SharePoint)).ToArray();
    }
}
