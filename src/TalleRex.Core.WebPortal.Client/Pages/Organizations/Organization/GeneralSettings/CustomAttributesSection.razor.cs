/*
 * Saves an organization's custom attributes by collecting modified fields from the embedded
 * CustomFieldsEditor, reassigning some of them to this organization, and sending them to the
 * controller. Errors are toasted rather than rethrown, and the editor must have rendered first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.GeneralSettings;

public partial class CustomAttributesSection : ComponentBase
{
    private CustomFieldsEditor? _customFieldsEditor;

    [Parameter]
    public int OrgItemId { get; set; }
    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;
    [Inject]
    public ICustomFieldsController Controller { get; set; } = null!;
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    public async Task UpdateCustomAttributes()
    {
        try
        {
            var fields = await _customFieldsEditor!.GetModifiedCustomFields();
            // A field with Id 5 and no ItemId is sent with a null Id and ItemId set to OrgItemId,
            // so it reaches the controller as a new entry for this item.
            foreach (var field in fields.Where(c => c is { Id: not null, ItemId: null }))
            {
                field.Id = null;
                field.ItemId = OrgItemId;
            }

            await Controller.UpdateCustomFields(OrgItemId, fields);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
