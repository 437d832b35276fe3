// The connector and ConnectWise entities of part 036 import this namespace
// (using TalleRex.EnterpriseServer.Code.Data.Entity.Common); none of the types they use live in it.
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Common
{
}
