using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
}
