using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Base.Extensions;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class MosHelper
{
	public static bool IsO365SettingsSetUp(this IProxyProvider provider, int itemId)
	{
		var o365Settings = provider.Organizations.GetOrganizationO365SettingsAsync(itemId).Result;

        return o365Settings.TenantId.HasValue && !o365Settings.TenantApplicationClientId.IsNullOrEmpty();
    }

	/// <summary>
	/// Checks if MS settings set up correctly and also check if organization has any subscription purchased
	/// </summary>
	/// <param name="isSubscriptionExists">Could be used to check either organization has any subscription purchased or not</param>
    public static bool IsO365SettingsSetUp(this IProxyProvider provider, int itemId, out bool isSubscriptionExists)
    {
        var o365Settings = provider.Organizations.GetOrganizationO365SettingsAsync(itemId).Result;
        isSubscriptionExists = !string.IsNullOrEmpty(o365Settings.OrganizationAzureSettings?.AzurePlanId);

        return o365Settings.TenantId.HasValue && !o365Settings.TenantApplicationClientId.IsNullOrEmpty();
    }

	public static int IsO365Domain(this IProxyProvider provider, int itemId, int domainId)
	{
		var domain = provider.Organizations.GetOrganizationDomainAsync(itemId, domainId).Result;
		if (domain.MosDomainType == MosDomainTypes.Unknown)
			return -3110;
		if (!domain.MosIsVerified)
			return -3111;

		return 0;
	}
}
