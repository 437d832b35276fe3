/*
 * Supplies Azure security tabs for a package and organization item; it builds no tabs and always
 * returns an empty array.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSecurity;

public class AzureSecurityTabsService : IScopedService
{
	public async Task<TabItemUi[]> GetAzureSecurityTabs(int packageId, int orgItemId)
	{
		var tabs = new List<TabItemUi>();

		var res = await Task.FromResult(tabs.ToArray());
		return res;
	}
}
