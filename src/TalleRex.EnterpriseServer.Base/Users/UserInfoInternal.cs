using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A user as the services hold it internally: the user's data plus the login, parent, packages,
/// servers and execution state that never leave the server.
/// </summary>
public class UserInfoInternal : UserInfo
{
    public bool UserIdSpecified { get; set; }
    public bool IsCommunityUser { get; set; }
    public string LoginEncrypted { get; set; }
    public bool RecursiveItemDistribution { get; set; }
    public List<PackageInfo> Packages { get; set; }
    public UserInfo Parent { get; set; }
    public bool IsAdmin { get; set; }
    public int ActualUserId { get; set; }
    public string GroupName { get; set; }
    public List<ServerInfo> Servers { get; set; }
    public int ServerId { get; set; }
    public List<int> CustomerItems { get; set; }
    public List<HostingPlanCustomer> PackagesCustomers { get; set; }
    public ExecutionLog Execution { get; set; }
}
