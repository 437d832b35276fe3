/*
 * Translates between the portal's mail-template edit models and calls made through the injected
 * proxy's Users client. Reads either fetch a template item and map it, or pick named keys out of a
 * per-user settings collection. Settings writes first read that collection, overwrite only the
 * keys being edited, and send the whole collection back. Every write passes the returned result to
 * ApiExceptionHelper and throws the exception it builds when an error is reported, so callers see
 * failures as exceptions rather than as status values.
 */
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.MailTemplates;

public class MailTemplatesEditorService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public MailTemplatesEditorService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<SettingMailTemplateItemEditUi> GetMailTemplateSettings(int userId, string settingsName)
    {
        // A missing template becomes an ApiException that names the settings name. The variables
        // call below runs only after the item is found.
        var mailTemplateItem = await _proxyProvider.Users.GetMailTemplateAsync(userId, settingsName);

        if (mailTemplateItem == null)
        {
            throw new ApiException($"Mail Template '{settingsName}' not found");
        }

        var result = mailTemplateItem.ToSettingMailTemplateItemEditUi();
        // A second proxy call supplies the variables usable in this template, which are copied
        // into a list on the edit model.
        result.AvailableVariables = (await _proxyProvider.Users.GetMailTemplateVariablesAsync(userId, settingsName)).ToList();

        return result;
    }

    public async Task<SettingMailTemplateCssEditUi> GetMailTemplateCssSettings(int userId, string settingsName)
    {
        var userSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, settingsName);

        // Only the CSS key is read from the settings collection named by settingsName.
        var css = userSettings["CSS"];

        return new SettingMailTemplateCssEditUi()
        {
            CSS = css
        };
    }

    public async Task<SettingMailTemplateFooterEditUi> GetMailTemplateFooterSettings(int userId)
    {
        var userSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, "GlobalMailTemplateFooter");

        var htmlBody = userSettings["HtmlBody"];
        var textBody = userSettings["TextBody"];

        // If custom is empty then get default
        if (string.IsNullOrWhiteSpace(htmlBody) && string.IsNullOrWhiteSpace(textBody))
        {
            // The default is used only when both bodies are blank. For example, an HTML body of
            // "<p>x</p>" with an empty text body is returned as is, without filling in the text
            // body. If no default item comes back, both bodies become null.
            var defaultMailTemplateItem = await _proxyProvider.Users.GetDefaultMailTemplateAsync(userId, "GlobalMailTemplateFooter");

            htmlBody = defaultMailTemplateItem?.HtmlBody;
            textBody = defaultMailTemplateItem?.TextBody;
        }

        return new SettingMailTemplateFooterEditUi()
        {
            HtmlBody = htmlBody,
            TextBody = textBody
        };
    }

    public async Task SetMailTemplateCssSettings(int userId, string settingsName, SettingMailTemplateCssEditUi settingMailTemplateCSSEdit)
    {
        var userSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, settingsName);

        // Because the collection was just read, keys other than CSS are sent back with the values
        // that were read.
        userSettings["CSS"] = settingMailTemplateCSSEdit.CSS;

        var result = await _proxyProvider.Users.UpdateUserSettingsAsync(userId, userSettings);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task SetMailTemplateFooterSettings(int userId, SettingMailTemplateFooterEditUi settingMailTemplateFooterEdit)
    {
        var userSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, "GlobalMailTemplateFooter");

        // Both bodies are written even when blank. Blank values make GetMailTemplateFooterSettings
        // fall back to the default footer on the next read.
        userSettings["HtmlBody"] = settingMailTemplateFooterEdit.HtmlBody;
        userSettings["TextBody"] = settingMailTemplateFooterEdit.TextBody;

        var result = await _proxyProvider.Users.UpdateUserSettingsAsync(userId, userSettings);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task SetMailTemplateSettings(int userId, SettingMailTemplateItemEditUi mailTemplateItemEdit)
    {
        // AipLabelId is derived from the protection flag and overwrites whatever the caller set:
        // true gives "Protect" and false gives the empty string. This happens before mapping, so
        // the mapped item carries the derived value.
        mailTemplateItemEdit.AipLabelId = mailTemplateItemEdit.IsDocumentProtected ? "Protect" : "";
        var mailTemplateItem = mailTemplateItemEdit.ToMailTemplateItem();

        var result = await _proxyProvider.Users.SetMailTemplateAsync(userId, mailTemplateItem);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task<SettingMailTemplateItemEditUi> GetDefaultMailTemplateSettings(int userId, string settingsName)
    {
        var mailTemplateItem = await _proxyProvider.Users.GetDefaultMailTemplateAsync(userId, settingsName);

        // Unlike GetMailTemplateSettings, this method has no not-found check and does not fill
        // AvailableVariables.
        return mailTemplateItem.ToSettingMailTemplateItemEditUi();
    }

    public async Task ResetMailTemplateSettings(int userId, string settingsName)
    {
        var result = await _proxyProvider.Users.ResetMailTemplateAsync(userId, settingsName);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task ResetAllMailTemplateSettings(int userId)
    {
        var result = await _proxyProvider.Users.ResetAllMailTemplatesAsync(userId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task<List<MailTemplateCustomisationStatusUi>?> GetMailTemplatesCustomisationStatus(int userId)
    {
        var mailTemplateCustomisationStatusItems = await _proxyProvider.Users.GetMailTemplatesCustomisationStatusAsync(userId);

        // A null result from the proxy yields an empty list, so this method never returns null
        // despite its nullable return type. Each status item is copied field by field.
        return mailTemplateCustomisationStatusItems?.Select(s => new MailTemplateCustomisationStatusUi()
        {
            Name = s.Name,
            IsHtmlCustomised = s.IsHtmlCustomised,
            IsTextCustomised = s.IsTextCustomised,
            IsSmsCustomised = s.IsSmsCustomised,
        })?.ToList() ?? new List<MailTemplateCustomisationStatusUi>();
    }

}
