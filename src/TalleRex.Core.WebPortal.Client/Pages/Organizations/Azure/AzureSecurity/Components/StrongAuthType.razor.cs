/*
 * Loads the list of MFA method types from the settings controller when the component starts and
 * turns it into dropdown items. The selection is written back into the shared settings model. The
 * parent is told that loading has finished whether or not the fetch succeeded.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using Controllers.Organizations.Azure.AzureSecurity;
using Dto.Organizations.Azure.AzureSecurity;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

public partial class StrongAuthType : ComponentBase
{
    /// <summary>
    /// Starts empty so the dropdown has a valid list to render before the fetch completes; each
    /// item pairs the type's Id, as a string, with its Name as the label.
    /// </summary>
    private DropdownSelectorItem<string>[] _strongAuthTypeItems = [];

    private bool _isLoaded;

    [Inject]
    private IAzureSecuritySettingsController AzureSecuritySettingsController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<StrongAuthType> L { get; set; } = null!;

    [Parameter, EditorRequired]
    public required AzureSecuritySettingsUi Model { get; set; }

    [Parameter]
    public EventCallback<bool> OnLoaded { get; set; }

    /// <summary>
    /// If the controller call throws, the finally block still marks the component loaded and
    /// notifies the parent, and then the exception propagates, so the base initializer is skipped.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var strongAuthTypes = await AzureSecuritySettingsController.GetSecurityComplianceMfaMethodTypes();

            _strongAuthTypeItems = strongAuthTypes.Select(item => new DropdownSelectorItem<string>(item.Id.ToString(), item.Name)).ToArray();
        }
        finally
        {
            _isLoaded = true;
            if (OnLoaded.HasDelegate)
            {
                // The parameterless overload invokes the callback with the default bool value,
                // false.
                await OnLoaded.InvokeAsync();
            }
        }

        await base.OnInitializedAsync();
    }

    private void OnStrongAuthTypesChanged(IReadOnlyList<string> values)
    {
        // Replaces the model's array with a copy of the current selection, which holds the string
        // Ids from the dropdown items.
        Model.EmsSettingsEnforceStrongAuthTypes = values.ToArray();
    }
}
