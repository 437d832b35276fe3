/*
 * Edits one custom field per CustomFieldType, filled from the controller's stored values for
 * OrgItemId, and reports which entries need saving. GetModifiedCustomFields re-reads the stored
 * values to diff the edited list against them.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.CustomFields;

public partial class CustomFieldsEditor: ComponentBase
{
    private CustomFieldUi[]? _customFields;

    [Parameter]
    public int? OrgItemId { get; set; }

    [Inject]
    private ICustomFieldsController Controller { get; set; }=null!;

    [Inject]
    public IJSRuntime Js { get; set; }=null!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _customFields = await GetCustomFields();
        }
        catch (Exception e)
        {
            // On a load failure _customFields stays null, so GetModifiedCustomFields then treats
            // the edit list as empty.
            await ErrorHelper.ToastError(Js, e);
        }
        await base.OnInitializedAsync();
    }
    
    private async Task<CustomFieldUi[]> GetCustomFields()
    {
        var dbFields = await Controller.GetCustomFields(OrgItemId);
        return GetFields(dbFields).ToArray();
    }
    
    private IEnumerable<CustomFieldUi> GetFields(CustomFieldUi[] customFields)
    {
        // Output follows enum order; stored rows whose type is not an enum value are dropped.
        foreach (var fieldType in Enum.GetValues<CustomFieldType>())
        {
            var field = Array.Find(customFields, f => f.CustomFieldId == fieldType);
            var result = new CustomFieldUi
            {
                CustomFieldId = fieldType,
                ItemId = OrgItemId,
            };
            if (field != null)
            {
                result.Id = field.Id;
                result.DisplayName = field.DisplayName;
            }
            yield return result;
        }
    }
    
    public async Task<CustomFieldUi[]> GetModifiedCustomFields()
    {
        // Named entries are candidates for saving, while blank entries that already have an Id are
        // clearances; the two sets never overlap.
        var editable = (_customFields?
            .Where(c => !string.IsNullOrEmpty(c.DisplayName))
            .ToArray()) ?? [];
        var cleared = (_customFields?
            .Where(c => c.Id is not null && string.IsNullOrEmpty(c.DisplayName))
            .ToArray()) ?? [];
        var existing = await GetCustomFields();
        
        // Example: stored Id 5 named Cost; an entry still named Cost is dropped, one renamed Price
        // is kept, and a named entry with a null Id is always kept because no stored match is
        // found.
        return editable
            .Where(f => Array.Find(existing, i => 
                i.Id is not null 
                && !string.IsNullOrEmpty(f.DisplayName) 
                && i.Id == f.Id 
                && i.DisplayName == f.DisplayName) == null)
            .Union(cleared)
            .ToArray();
    }
}
