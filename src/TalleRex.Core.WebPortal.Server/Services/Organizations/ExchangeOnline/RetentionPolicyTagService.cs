/*
 * Passes retention policy tag list, read, create, update and remove requests from the portal to
 * the Exchange Online proxy, converting between the portal's list and edit models and the
 * provider's tag type.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline
{
	public class RetentionPolicyTagService : IScopedService
	{
		/// <summary>
		/// Age value given to a tag whose retention is disabled, standing for no age limit.
		/// </summary>
		private const int UnlimitedAgeForRetention = -1;
		private readonly IProxyProvider _proxyProvider;

		public RetentionPolicyTagService(IProxyProvider proxyProvider)
		{
			_proxyProvider = proxyProvider;
		}

		/// <summary>
		/// Throws ArgumentNullException on a null filter, and InvalidOperationException from Value
		/// when OrgItemId is unset. The skip count is PageIndex times PageSize, so page 2 with size
		/// 20 starts at item 40. The sort text is upper-cased with the invariant culture.
		/// </summary>
		public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter)
		{
			if (filter == null) throw new ArgumentNullException(nameof(filter));

			var retentionPolicyTags = await _proxyProvider.ExchangeOnline.GetRetentionPolicyTagsAsync(filter.OrgItemId!.Value,
				filter.FilterColumn,
				filter.FilterValue,
				filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture),
				filter.PageIndex * filter.PageSize,
				filter.PageSize);
			return retentionPolicyTags.Items.ToList(WebMapper.ToExchangeOnlineRetentionPolicyTagUi);
		}

		public async Task<ExchangeOnlineRetentionPolicyTagEdit> GetRetentionPolicyTag(int itemId, string id)
		{
			var tag = await _proxyProvider.ExchangeOnline.GetRetentionPolicyTagAsync(itemId, id);
			// A disabled tag's age is replaced before mapping, so the edit form shows it as
			// unlimited whatever age was stored.
			if (!tag.RetentionEnabled)
			{
				tag.AgeLimitForRetention = UnlimitedAgeForRetention;
			}
			return tag.ToExchangeOnlineRetentionPolicyTagEdit();
		}

		public async Task Create(int itemId, ExchangeOnlineRetentionPolicyTagEdit newTag)
		{
			var tag = newTag.ToExchangeOnlineRetentionPolicyTag();
			await _proxyProvider.ExchangeOnline.CreateRetentionPolicyTagAsync(itemId, tag);
		}

		public async Task Update(int itemId, ExchangeOnlineRetentionPolicyTagEdit updatedTag)
		{
			var tag = updatedTag.ToExchangeOnlineRetentionPolicyTag();
			await _proxyProvider.ExchangeOnline.UpdateRetentionPolicyTagAsync(itemId, tag);
		}

		public async Task Remove(int itemId, string identity)
		{
			await _proxyProvider.ExchangeOnline.RemoveRetentionPolicyTagAsync(itemId, identity);
		}
	}
}
