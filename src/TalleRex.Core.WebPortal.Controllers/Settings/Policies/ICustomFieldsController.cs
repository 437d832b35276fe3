namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;

    /// <summary>
    /// Actions of the WebPortal server's CustomFieldsController, called by the client through its proxy.
    /// </summary>
    public interface ICustomFieldsController
    {
        Task<CustomFieldUi[]> GetCustomFields(int? orgItemId);

        Task<CustomFieldUi[]> GetOrganizationCustomFields(int orgItemId);

        Task UpdateCustomFields(int? orgItemId, CustomFieldUi[] customFields);
    }
}
