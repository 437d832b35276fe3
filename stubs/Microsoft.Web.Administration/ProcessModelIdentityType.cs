// Stand-in for Microsoft.Web.Administration.ProcessModelIdentityType.
namespace Microsoft.Web.Administration;

public enum ProcessModelIdentityType
{
    LocalSystem = 0,
    LocalService = 1,
    NetworkService = 2,
    SpecificUser = 3,
    ApplicationPoolIdentity = 4
}
