using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.MailTemplates;

public class MailTemplatesEditorProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IMailTemplatesEditorController>(httpClientFactory, navigationManager), IMailTemplatesEditorController
{

    /// <summary>
    /// This method and GetMailTemplateSettings below post the same body, { selectedUserId,
    /// settingsName }, and expect the same SettingMailTemplateItemEditUi type; only the route's
    /// last segment tells them apart. A null selectedUserId is placed in the body unchanged.
    /// </summary>
    public async Task<SettingMailTemplateItemEditUi> GetDefaultMailTemplateSettings(int? selectedUserId, string settingsName)
    {
        var returnValue1 =
            await Post<SettingMailTemplateItemEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetDefaultMailTemplateSettings", new { selectedUserId, settingsName });
        return returnValue1;
    }

    public async Task<SettingMailTemplateItemEditUi> GetDefaultMailTemplateSettings(int? selectedUserId, string settingsName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<SettingMailTemplateItemEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetDefaultMailTemplateSettings", new { selectedUserId, settingsName }, cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The CSS getter uses the same { selectedUserId, settingsName } body as the template getters
    /// but reads the result as SettingMailTemplateCssEditUi. That is the same type
    /// SetMailTemplateCssSettings later posts back.
    /// </summary>
    public async Task<SettingMailTemplateCssEditUi> GetMailTemplateCssSettings(int? selectedUserId, string settingsName)
    {
        var returnValue1 =
            await Post<SettingMailTemplateCssEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateCssSettings", new { selectedUserId, settingsName });
        return returnValue1;
    }

    public async Task<SettingMailTemplateCssEditUi> GetMailTemplateCssSettings(int? selectedUserId, string settingsName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<SettingMailTemplateCssEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateCssSettings", new { selectedUserId, settingsName }, cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The footer getter takes no settingsName. The nullable id alone is the body, because the
    /// parentheses only group it, so Post receives a null id directly as the body.
    /// </summary>
    public async Task<SettingMailTemplateFooterEditUi> GetMailTemplateFooterSettings(int? selectedUserId)
    {
        var returnValue1 =
            await Post<SettingMailTemplateFooterEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateFooterSettings", (selectedUserId));
        return returnValue1;
    }

    public async Task<SettingMailTemplateFooterEditUi> GetMailTemplateFooterSettings(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<SettingMailTemplateFooterEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateFooterSettings", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    public async Task<SettingMailTemplateItemEditUi> GetMailTemplateSettings(int? selectedUserId, string settingsName)
    {
        var returnValue1 =
            await Post<SettingMailTemplateItemEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateSettings", new { selectedUserId, settingsName });
        return returnValue1;
    }

    public async Task<SettingMailTemplateItemEditUi> GetMailTemplateSettings(int? selectedUserId, string settingsName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<SettingMailTemplateItemEditUi>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplateSettings", new { selectedUserId, settingsName }, cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The edit object is posted alongside both identifiers under the property name
    /// settingMailTemplateCssEdit. Anonymous property names come from the parameter names, so
    /// renaming this parameter changes the posted property name.
    /// </summary>
    public async Task SetMailTemplateCssSettings(int? selectedUserId, string settingsName, SettingMailTemplateCssEditUi settingMailTemplateCssEdit)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateCssSettings", new { selectedUserId, settingsName, settingMailTemplateCssEdit });
    }

    /// <summary>
    /// A caller passing only the first three arguments binds to the overload above, because C#
    /// prefers the candidate that needs no optional defaults. Supplying cancellationToken or
    /// timeout selects this overload.
    /// </summary>
    public async Task SetMailTemplateCssSettings(int? selectedUserId, string settingsName, SettingMailTemplateCssEditUi settingMailTemplateCssEdit, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateCssSettings", new { selectedUserId, settingsName, settingMailTemplateCssEdit }, cancellationToken: cancellationToken, timeout: timeout);
    }

    public async Task SetMailTemplateFooterSettings(int? selectedUserId, SettingMailTemplateFooterEditUi settingMailTemplateFooterEdit)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateFooterSettings", new { selectedUserId, settingMailTemplateFooterEdit });
    }

    public async Task SetMailTemplateFooterSettings(int? selectedUserId, SettingMailTemplateFooterEditUi settingMailTemplateFooterEdit, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateFooterSettings", new { selectedUserId, settingMailTemplateFooterEdit }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Unlike SetMailTemplateCssSettings, this setter has no settingsName parameter. Only
    /// selectedUserId and the SettingMailTemplateItemEditUi are posted.
    /// </summary>
    public async Task SetMailTemplateSettings(int? selectedUserId, SettingMailTemplateItemEditUi settingMailTemplateItemEdit)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateSettings", new { selectedUserId, settingMailTemplateItemEdit });
    }

    public async Task SetMailTemplateSettings(int? selectedUserId, SettingMailTemplateItemEditUi settingMailTemplateItemEdit, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/SetMailTemplateSettings", new { selectedUserId, settingMailTemplateItemEdit }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Resetting one template posts { selectedUserId, settingsName }. ResetAllMailTemplateSettings
    /// below posts the bare id and has no settingsName to narrow it.
    /// </summary>
    public async Task ResetMailTemplateSettings(int? selectedUserId, string settingsName)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/ResetMailTemplateSettings", new { selectedUserId, settingsName });
    }

    public async Task ResetMailTemplateSettings(int? selectedUserId, string settingsName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/ResetMailTemplateSettings", new { selectedUserId, settingsName }, cancellationToken: cancellationToken, timeout: timeout);
    }

    public async Task ResetAllMailTemplateSettings(int? selectedUserId)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/ResetAllMailTemplateSettings", (selectedUserId));
    }

    public async Task ResetAllMailTemplateSettings(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/MailTemplates/MailTemplatesEditor/ResetAllMailTemplateSettings", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The result is read as List&lt;MailTemplateCustomisationStatusUi&gt; through Post&lt;T&gt;.
    /// It is the only list-typed result in this class; every other getter returns a single edit
    /// object.
    /// </summary>
    public async Task<List<MailTemplateCustomisationStatusUi>> GetMailTemplatesCustomisationStatus(int? selectedUserId)
    {
        var returnValue1 =
            await Post<List<MailTemplateCustomisationStatusUi>>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplatesCustomisationStatus", (selectedUserId));
        return returnValue1;
    }

    public async Task<List<MailTemplateCustomisationStatusUi>> GetMailTemplatesCustomisationStatus(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<List<MailTemplateCustomisationStatusUi>>(
                $"Settings/MailTemplates/MailTemplatesEditor/GetMailTemplatesCustomisationStatus", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

}
