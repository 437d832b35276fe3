/*
 * Reads and writes custom field definitions through the Organizations proxy, mapping between
 * service CustomField objects and UI models. GetOrganizationCustomFields merges an organization's
 * fields with those returned for a null organization id. UpdateCustomFields splits one submitted
 * array into add, update and delete batches and sends them in that order.
 */
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.CustomFields;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.Policies;

public class CustomFieldsService : IScopedService
{
	private readonly IProxyProvider _proxyProvider;

	public CustomFieldsService(IProxyProvider proxyProvider)
	{
		_proxyProvider = proxyProvider;
	}

	public async Task<CustomFieldUi[]> GetCustomFields(int? orgItemId)
	{
		var customFields = await _proxyProvider.Organizations.GetCustomFieldsAsync(orgItemId);

		return WebMapper.ToArray<CustomField, CustomFieldUi>(customFields, WebMapper.ToCustomFieldUi);
	}

	public async Task<CustomFieldUi[]> GetOrganizationCustomFields(int orgItemId)
	{
		var organizationFields = await GetCustomFields(orgItemId);

		// Fields returned for a null id are dropped when their CustomFieldId already appears among
		// the organization's fields. Organization fields {1,2} and null-id fields {2,3} therefore
		// give 1 and 2 from the organization plus 3.
		var globalFields = (await GetCustomFields(null))
			.Where(g => Array.Find(organizationFields, f => f.CustomFieldId == g.CustomFieldId) == null);

		return organizationFields.Union(globalFields).ToArray();
	}

	public async Task UpdateCustomFields(int? orgItemId, CustomFieldUi[] customFields)
	{
		// A row with no Id has not been saved yet, so it goes to the add call.
		var customManaged = customFields.Where(c => c.Id == null);
		var cResponse = await _proxyProvider.Organizations.AddCustomFieldsAsync(orgItemId, customManaged.ToArray(WebMapper.ToCustomField));
		// Each call throws on an error response, so a failed update or delete leaves the earlier
		// batches already applied. Empty batches are still sent.
		ApiExceptionHelper.ThrowApiExceptionIfError(cResponse);

		// A saved row that keeps a display name is updated. A saved row whose display name was
		// cleared is deleted below.
		var update = customFields.Where(c => c.Id != null && !string.IsNullOrEmpty(c.DisplayName));
		var uResponse = await _proxyProvider.Organizations.UpdateCustomFieldsAsync(orgItemId, update.ToArray(WebMapper.ToCustomField));
		ApiExceptionHelper.ThrowApiExceptionIfError(uResponse);

		var delete = customFields.Where(c => c.Id != null && string.IsNullOrEmpty(c.DisplayName));
		// The int cast cannot throw here, because the filter kept only rows whose Id is set.
		var dResponse = await _proxyProvider.Organizations.DeleteCustomFieldsAsync(orgItemId, delete.Select(d => (int)d.Id).ToArray());
		ApiExceptionHelper.ThrowApiExceptionIfError(dResponse);
	}
}
