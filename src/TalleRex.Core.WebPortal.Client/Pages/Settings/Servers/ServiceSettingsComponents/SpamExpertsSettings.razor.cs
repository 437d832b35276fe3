/*
 * Edits the settings of an email-security service. On initialization it turns the model's stored
 * strings and integer into enum selections, with fallbacks for missing values. The form edits
 * those fields, and GetSettingsDictionary copies them back into the model before the base class
 * builds the dictionary. A connection test checks the URL and user, calls the service controller
 * and toasts the outcome, while a testing flag drives the UI.
 */
using System;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Models.Services.ServiceSettings.SpamExperts;
using System.Threading.Tasks;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Components.Helpers;
using static TalleRex.Core.WebPortal.Shared.Consts.ProvidersNames;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent(nameof(SpamExperts))]
public partial class SpamExpertsSettings : BaseServiceSettingsComponent<SpamExpertsSettingsUi> {
        
    /// <summary>
    /// These three are nullable so that a cleared selection leaves the model value untouched on
    /// save; the format field is not nullable and is always written.
    /// </summary>
    private SchemaType? _schemaType;
    private EmailProtectionReportFrequency? _emailProtectionReportFrequency;
    private DailyJournalLanguage? _dailyJournalLanguage;
    private DailyJournalReportFormat _dailyJournalReportFormat;
    private const string defaultPassword = "E0EBC312-A38";
    private bool _isTesting;

    protected override async Task OnInitializedAsync() {
        try {
            await base.OnInitializedAsync();
            // A null or unparsable schema, such as "ftp", falls back to https; TryParse here is
            // case-sensitive.
            _schemaType = Enum.TryParse(Model.Schema, out SchemaType st) ? st : SchemaType.https;
            // Zero is treated as unset and becomes Weekly; any other integer is cast as is, even
            // one the enum does not define.
            _emailProtectionReportFrequency = Model.Frequency == 0 ? EmailProtectionReportFrequency.Weekly : (EmailProtectionReportFrequency)Model.Frequency;
            _dailyJournalLanguage = Enum.TryParse(Model.Language, out DailyJournalLanguage dll) ? dll : DailyJournalLanguage.En;
            _dailyJournalReportFormat = Enum.TryParse(Model.Format, out DailyJournalReportFormat djrf) ? djrf : DailyJournalReportFormat.Pdf;
            // The default goes in only when no password secret is stored and the field is empty,
            // so a stored password is never replaced.
            if (!IsSecretStored(nameof(Model.Password)) && string.IsNullOrEmpty(Model.Password))
                Model.Password = defaultPassword;
        }
        catch (Exception ex) {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
    } 
    private async Task TestConnectionHandler() {
        // The flag is set and a render requested before any await, so the UI shows the test in
        // progress.
        _isTesting = true;
        StateHasChanged();
        try {
            if (string.IsNullOrWhiteSpace(Model.Url) || string.IsNullOrWhiteSpace(Model.User)) {
                await JsHelper.ToastWarning(JsRuntime, LocalizationHelper.Localize<SpamExpertsSettings>(this, "TestConnection_FieldsRequired"));
                return;
            }
            string schema = _schemaType?.ToString() ?? SchemaType.https.ToString();

            // A null password is sent as an empty string, together with the GetUseExisting result
            // for the password field.
            var ok = await ServiceController.TestEmailSecurityConnection(ServiceId, schema, Model.Url, Model.User, Model.Password ?? "", GetUseExisting(nameof(Model.Password)));
            if (ok) { 
                await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize<SpamExpertsSettings>(this, "TestConnection_Success"));
            } else { 
                await JsHelper.ToastError(JsRuntime, LocalizationHelper.Localize<SpamExpertsSettings>(this, "TestConnection_Failed"));
            }
        }
        catch (Exception ex) {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally {
            // This runs on the early return and on exceptions too, so the testing state is always
            // cleared.
            _isTesting = false;
            StateHasChanged();
        }
}
   
    /// <summary>
    /// The model must be updated before the base call, or the dictionary would hold the values
    /// loaded at startup.
    /// </summary>
    public override async Task<Dictionary<string, string>> GetSettingsDictionary() {
        if (_schemaType != null)
            Model.Schema = _schemaType.ToString();
        if(_emailProtectionReportFrequency != null)
            Model.Frequency = (int)_emailProtectionReportFrequency;
        if (_dailyJournalLanguage != null)
            Model.Language = _dailyJournalLanguage.ToString();
        Model.Format = _dailyJournalReportFormat.ToString();

        return await base.GetSettingsDictionary();
    }
}
