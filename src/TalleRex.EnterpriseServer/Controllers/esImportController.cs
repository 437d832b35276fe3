using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Provisioning;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esImport: holds the services that esImport hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esImportController
{
    private readonly IFullImportController _importController;

    public esImportController(IFullImportController importController)
    {
        _importController = importController;
    }

    public List<ServiceProviderItemType> GetImportableItemTypes(int packageId) => _importController.GetImportableItemTypes(packageId);

    public List<string> GetImportableItems(int packageId, int itemTypeId) => _importController.GetImportableItems(packageId, itemTypeId);

    public int ImportItems(bool async, string taskId, int packageId, string[] items) => _importController.ImportItems(async, taskId, packageId, items);
}
