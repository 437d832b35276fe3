using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.MailTemplates;

public class MailTemplatesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IMailTemplatesController>(httpClientFactory, navigationManager), IMailTemplatesController
{

    /// <summary>
    /// The bare selectedUserId is the body, because the parentheses only group it. The groups come
    /// back typed as IEnumerable through Post&lt;T&gt;.
    /// </summary>
    public async Task<IEnumerable<SettingsMailTemplateGroupUi>> GetMailTemplatesAll(int? selectedUserId)
    {
        var returnValue1 =
            await Post<IEnumerable<SettingsMailTemplateGroupUi>>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesAll", (selectedUserId));
        return returnValue1;
    }

    public async Task<IEnumerable<SettingsMailTemplateGroupUi>> GetMailTemplatesAll(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<IEnumerable<SettingsMailTemplateGroupUi>>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesAll", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The two global reads go through PostNullable rather than Post, unlike GetMailTemplatesAll.
    /// Both return SettingsMailTemplateItemUi from the same id-only body, and the CSS and footer
    /// variants differ only in their route.
    /// </summary>
    public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalCssSettings(int? selectedUserId)
    {
        var returnValue1 =
            await PostNullable<SettingsMailTemplateItemUi>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesGlobalCssSettings", (selectedUserId));
        return returnValue1;
    }

    public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalCssSettings(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await PostNullable<SettingsMailTemplateItemUi>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesGlobalCssSettings", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalFooterSettings(int? selectedUserId)
    {
        var returnValue1 =
            await PostNullable<SettingsMailTemplateItemUi>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesGlobalFooterSettings", (selectedUserId));
        return returnValue1;
    }

    public async Task<SettingsMailTemplateItemUi> GetMailTemplatesGlobalFooterSettings(int? selectedUserId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await PostNullable<SettingsMailTemplateItemUi>(
                $"Settings/MailTemplates/MailTemplates/GetMailTemplatesGlobalFooterSettings", (selectedUserId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

}
