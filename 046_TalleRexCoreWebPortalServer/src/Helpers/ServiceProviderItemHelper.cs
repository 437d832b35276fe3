using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class ServiceProviderItemHelper
{
	static readonly Dictionary<ServiceProviderItemType, Type> types = new()
	{
		{ ServiceProviderItemType.List, typeof(MailList) },
		{ ServiceProviderItemType.Group, typeof(MailGroup) },
		{ ServiceProviderItemType.Account, typeof(MailAccount) },
		{ ServiceProviderItemType.Alias, typeof(MailAlias) },
	};

	public static Type GetType(ServiceProviderItemType type)
	{
		if (!types.TryGetValue(type, out var val))
			return null;
		return val;
	}
}
