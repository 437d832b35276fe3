/*
 * Maps mail-related ServiceProviderItemType values to their provider classes through a fixed
 * static dictionary.
 */
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class ServiceProviderItemHelper
{
	static readonly Dictionary<ServiceProviderItemType, Type> types = new()
	{
		{ ServiceProviderItemType.MailList, typeof(MailList) },
		{ ServiceProviderItemType.MailGroup, typeof(MailGroup) },
		{ ServiceProviderItemType.MailAccount, typeof(MailAccount) },
		{ ServiceProviderItemType.MailAlias, typeof(MailAlias) },
	};

	/// <summary>
	/// Returns null for any type that is not among the four mapped entries.
	/// </summary>
	public static Type GetType(ServiceProviderItemType type)
	{
		if (!types.TryGetValue(type, out var val))
			return null;
		return val;
	}
}
