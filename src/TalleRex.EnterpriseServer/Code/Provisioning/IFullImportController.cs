using System.Threading.Tasks;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Provisioning;

/// <summary>
/// Service that esImportController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IFullImportController
{
    List<ServiceProviderItemType> GetImportableItemTypes(int packageId);

    List<string> GetImportableItems(int packageId, int itemTypeId);

    int ImportItems(bool async, string taskId, int packageId, string[] items);
}
