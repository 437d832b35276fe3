/*
 * Loads the bot policy form for the current user, together with a dropdown of completion agent
 * models and the company name from the branding policy. Initialization fetches the model list,
 * then the bot settings, then the branding; a branding failure only leaves the company name null,
 * while any other failure shows a localized error toast. Submitting sends the edited Model to the
 * policies controller and replaces it with the settings it returns.
 */
#pragma warning disable 1591

using System.Net;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;

public partial class BotPolicy : ControlBase<BotPolicyUi>
{
    private string _brandingCompanyName;
    /// <summary>
    /// The first entry is a localized default option with id 0, followed by the controller's models
    /// in the order returned.
    /// </summary>
    private DropdownItem<int?>[] _aiModels;

    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }
    [Inject] protected IAgentModelsController AgentModelsController { get; set; }
    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
    [Inject] private IJSRuntime JS { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            _aiModels = await GetCompletionAgentModels();

            Model = await PoliciesController.GetBotPolicySettings(UserId);

            // Load branding for company name display (non-critical — silently fails)
            try
            {
                var branding = await PoliciesController.GetBrandingPolicySettings(UserId);
                _brandingCompanyName = branding?.BrandingAddress?.CompanyName;
            }
            catch (Exception)
            {
                _brandingCompanyName = null;
            }

            // Runs only after Model is assigned, and is skipped if an earlier load throws.
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, Loc["Message_SettingsLoadingFailed"].Value);
        }
        finally
        {
            // Set in finally so loading ends on both success and failure.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Model becomes the controller's response, not the locally edited object.
        Model = await PoliciesController.SaveBotPolicySettings(UserId, Model);
    }

    private async Task<DropdownItem<int?>[]> GetCompletionAgentModels()
    {
        var response = await AgentModelsController.GetCompletionAgentModels(UserId);
        var list = response.Select(x =>
        {
            // A null name decodes to null and is shown as an empty string.
            var name = WebUtility.HtmlDecode(x.Name) ?? string.Empty;

            return new DropdownItem<int?>(x.Id, name);
        }).ToList();
        list.Insert(0, new DropdownItem<int?>(0, LocalizationHelper.Localize(this, "DefaultAgentModel")));
        return list.ToArray();
    }
}

#pragma warning restore 1591
