/*
 * Exposes package import operations as awaitable methods. It wraps one esImportController, built
 * from the supplied IFullImportController, and runs each of its synchronous calls on the thread
 * pool with Task.Run.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Provisioning;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esImport
    {
        private readonly esImportController _base;

        public esImport(IFullImportController importController)
        {
            _base = new esImportController(importController);
        }

        public async Task<ServiceProviderItemType[]> GetImportableItemTypesAsync(int packageId)
        {
            // The controller's collection is turned into an array only after the background call
            // finishes.
            return (await Task.Run(() => _base.GetImportableItemTypes(packageId))).ToArray();
        }

        public async Task<string[]> GetImportableItemsAsync(int packageId, int itemTypeId)
        {
            return (await Task.Run(() => _base.GetImportableItems(packageId, itemTypeId))).ToArray();
        }

        public async Task<int> ImportItemsAsync(bool async, string taskId, int packageId, string[] items)
        {
            // The bool named async, the task id, the package id and the item names pass through
            // unchanged, and the int the controller returns is handed back as is.
            return await Task.Run(() => _base.ImportItems(async, taskId, packageId, items));
        }
    }
}
