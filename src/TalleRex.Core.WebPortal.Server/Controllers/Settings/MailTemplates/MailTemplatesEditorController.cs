/*
 * Serves the mail template editor: it resolves a target user, then hands each read or write to
 * MailTemplatesEditorService. When a template is read, its `<ad:name>` and `</ad:name>` tags are
 * turned into `{{ad:name}}` and `{{/ad:name}}` placeholders for the editor. When a template is
 * saved, the placeholders are turned back into tags. GetMailTemplateSettings also decides which
 * editor fields are visible: it clears every visibility flag, then sets some again from the
 * template name through the SettingsSetters table. CSS, footer, reset and status actions follow
 * the same user lookup without any tag conversion.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings.MailTemplates;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.MailTemplates;

[ApiController]
[Route("api/Settings/MailTemplates/[controller]/[action]")]
[Authorize]
public partial class MailTemplatesEditorController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        MailTemplatesEditorService mailTemplateEditorService)
    : ControllerBaseExt(proxies, authorizedUser), IMailTemplatesEditorController
{
    private readonly MailTemplatesEditorService _mailTemplatesEditorService = mailTemplateEditorService;

    /// <summary>
    /// Matches an opening placeholder and captures everything up to the first `}`;
    /// "{{ad:givenName}}" captures "givenName".
    /// </summary>
    [GeneratedRegex(@"\{\{ad:([^\}]+)\}\}")]
    private static partial Regex PatternOpenTagCurlyBrace();

    /// <summary>
    /// Matches a closing placeholder; the slash keeps it apart from the opening pattern, which
    /// needs "ad:" right after the braces.
    /// </summary>
    [GeneratedRegex(@"\{\{/ad:([^\}]+)\}\}")]
    private static partial Regex PatternCloseTagCurlyBrace();

    /// <summary>
    /// Matches an opening tag and captures up to the first `&gt;`; the closing form `&lt;/ad:` does
    /// not match because "ad:" must follow `&lt;` directly.
    /// </summary>
    [GeneratedRegex(@"<ad:([^\>]+)>")]
    private static partial Regex PatternOpenTagAngleBracket();

    [GeneratedRegex(@"<\/ad:([^\>]+)>")]
    private static partial Regex PatternCloseTagAngleBracket();

    /// <summary>
    /// Turns placeholders back into tags, for example "Hi {{ad:givenName}}{{/ad:givenName}}"
    /// becomes "Hi &lt;ad:givenName&gt;&lt;/ad:givenName&gt;". The two patterns never match the
    /// same text, so the order of the passes does not change the result.
    /// </summary>
    private static string DecodeAdTags(string encodedHtml)
    {
        string decodedHtml = PatternOpenTagCurlyBrace().Replace(encodedHtml, "<ad:$1>");

        decodedHtml = PatternCloseTagCurlyBrace().Replace(decodedHtml, "</ad:$1>");

        return decodedHtml;
    }

    /// <summary>
    /// Inverse of DecodeAdTags: "&lt;ad:x&gt;text&lt;/ad:x&gt;" becomes "{{ad:x}}text{{/ad:x}}".
    /// Text without ad tags comes back unchanged.
    /// </summary>
    private static string EncodeAdTags(string html)
    {
        string encodedHtml = PatternOpenTagAngleBracket().Replace(html, "{{ad:$1}}");

        encodedHtml = PatternCloseTagAngleBracket().Replace(encodedHtml, "{{/ad:$1}}");

        return encodedHtml;
    }

    /// <summary>
    /// Converts Subject, HtmlBody and TextBody in place; a null, empty or whitespace-only field is
    /// left exactly as it was.
    /// </summary>
    private static void EncodeAdTags(SettingMailTemplateItemEditUi mailTemplate)
    {
        if (!string.IsNullOrWhiteSpace(mailTemplate.HtmlBody))
        {
            mailTemplate.HtmlBody = EncodeAdTags(mailTemplate.HtmlBody);
        }

        if (!string.IsNullOrWhiteSpace(mailTemplate.Subject))
        {
            mailTemplate.Subject = EncodeAdTags(mailTemplate.Subject);
        }

        if (!string.IsNullOrWhiteSpace(mailTemplate.TextBody))
        {
            mailTemplate.TextBody = EncodeAdTags(mailTemplate.TextBody);
        }
    }

    private static void SetSmsBodyVisible(SettingMailTemplateItemEditUi mailTemplate)
    {
        mailTemplate.IsSmsBodyVisible = true;
    }

    /// <summary>
    /// Maps a template name to the flag it turns on after GetMailTemplateSettings has cleared all
    /// flags. Keys use the default case-sensitive comparer, so a name must match exactly;
    /// PeerPasswordExpirationLetter shows the notification-days field, and the other entries show
    /// the SMS body.
    /// </summary>
    private static readonly Dictionary<string, SettingsSet> SettingsSetters = new()
    {
        { "PasswordReminderLetter", SetSmsBodyVisible },
        { "PeerTwoFactorCodeLetter", SetSmsBodyVisible },
        { "OrganizationUserPasswordRequestLetter", SetSmsBodyVisible },
        { "UserPasswordResetLetter", SetSmsBodyVisible },
        { "UserPasswordResetPincodeLetter", SetSmsBodyVisible },
        { "UserPasswordResetReminderLetter", SetSmsBodyVisible },
        { "UserPeerPasswordResetLetter", SetSmsBodyVisible },
        { "PAMRequestCreationConfirmLetter", SetSmsBodyVisible },
        { "UserVerificationLetter", SetSmsBodyVisible },
        { "UserVerificationPinCodeLetter", SetSmsBodyVisible },
        { "PeerPasswordExpirationLetter", (mailTemplate) => mailTemplate.IsNotificationDaysVisible = true },
    };

    private delegate void SettingsSet(SettingMailTemplateItemEditUi mailTemplate);

    /// <summary>
    /// A template name missing from the table is a no-op, so its visibility flags stay as
    /// GetMailTemplateSettings last set them.
    /// </summary>
    private static void SetSettings(string settingsName, SettingMailTemplateItemEditUi mailTemplate)
    {
        if (SettingsSetters.TryGetValue(settingsName, out SettingsSet? setter))
        {
            setter(mailTemplate);
        }
    }

    [HttpPost]
    public async Task<SettingMailTemplateItemEditUi> GetMailTemplateSettings(int? selectedUserId, string settingsName)
    {
        // With a selected user id, that user is loaded; otherwise the request acts on the
        // signed-in user.
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        var mailTemplate = await _mailTemplatesEditorService.GetMailTemplateSettings(user.Id, settingsName);

        // Placeholders are produced before the flags are touched; the flags do not depend on the
        // text.
        EncodeAdTags(mailTemplate);

        // These four flags are cleared whatever the service returned, so only SetSettings below
        // can turn the SMS body or notification days back on; reseller and To stay hidden.
        mailTemplate.IsSmsBodyVisible = false;

        mailTemplate.IsResellerEnableVisible = false;

        mailTemplate.IsNotificationDaysVisible = false;

        mailTemplate.IsToVisible = false;

        // A non-blank AIP label id marks the template as protected.
        mailTemplate.IsDocumentProtected = !string.IsNullOrWhiteSpace(mailTemplate.AipLabelId);

        // The protection option is shown only for templates that MailTemplatesService reports as
        // sending an attachment.
        mailTemplate.IsDocumentProtectedVisible = MailTemplatesService.SendsAttachment(settingsName);

        // This must run after the resets above, or they would overwrite the flags it sets.
        SetSettings(settingsName, mailTemplate);

        return mailTemplate;
    }

    [HttpPost]
    public async Task<SettingMailTemplateCssEditUi> GetMailTemplateCssSettings(int? selectedUserId,
                                                                      string settingsName)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // The CSS lookup is keyed by the user's UserId, while the template item actions use Id.
        var mailTemplateCss = await _mailTemplatesEditorService.GetMailTemplateCssSettings(user.UserId, settingsName);

        return mailTemplateCss;
    }

    [HttpPost]
    public async Task<SettingMailTemplateFooterEditUi> GetMailTemplateFooterSettings(int? selectedUserId)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // Footer settings take only the user's UserId, with no template name.
        var mailTemplateFooter = await _mailTemplatesEditorService.GetMailTemplateFooterSettings(user.UserId);

        return mailTemplateFooter;
    }

    [HttpPost]
    public async Task SetMailTemplateCssSettings(int? selectedUserId,
                                                 string settingsName,
                                                 SettingMailTemplateCssEditUi settingMailTemplateCssEdit)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // The edited CSS is stored as given, with no placeholder conversion.
        await _mailTemplatesEditorService.SetMailTemplateCssSettings(user.UserId,
                                                                     settingsName,
                                                                     settingMailTemplateCssEdit);
    }

    [HttpPost]
    public async Task SetMailTemplateFooterSettings(int? selectedUserId,
                                   SettingMailTemplateFooterEditUi settingMailTemplateFooterEdit)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        await _mailTemplatesEditorService.SetMailTemplateFooterSettings(user.UserId, settingMailTemplateFooterEdit);
    }

    [HttpPost]
    public async Task<SettingMailTemplateItemEditUi> GetDefaultMailTemplateSettings(
        int? selectedUserId,
        string settingsName)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // Default templates get the same placeholder encoding, but their visibility flags are
        // returned exactly as the service set them.
        var mailTemplate = await _mailTemplatesEditorService.GetDefaultMailTemplateSettings(user.Id, settingsName);

        EncodeAdTags(mailTemplate);

        return mailTemplate;
    }

    [HttpPost]
    public async Task SetMailTemplateSettings(int? selectedUserId,
        SettingMailTemplateItemEditUi settingMailTemplateItemEdit)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // The null check comes after the user lookup, so a missing body still costs that lookup
        // before it throws.
        ArgumentNullException.ThrowIfNull(settingMailTemplateItemEdit, nameof(settingMailTemplateItemEdit));

        // Decoding mirrors EncodeAdTags field by field, and blank fields are left untouched.
        if (!string.IsNullOrWhiteSpace(settingMailTemplateItemEdit.HtmlBody))
        {
            settingMailTemplateItemEdit.HtmlBody = DecodeAdTags(settingMailTemplateItemEdit.HtmlBody);
        }

        if (!string.IsNullOrWhiteSpace(settingMailTemplateItemEdit.Subject))
        {
            settingMailTemplateItemEdit.Subject = DecodeAdTags(settingMailTemplateItemEdit.Subject);
        }

        if (!string.IsNullOrWhiteSpace(settingMailTemplateItemEdit.TextBody))
        {
            settingMailTemplateItemEdit.TextBody = DecodeAdTags(settingMailTemplateItemEdit.TextBody);
        }

        await _mailTemplatesEditorService.SetMailTemplateSettings(user.Id, settingMailTemplateItemEdit);
    }

    [HttpPost]
    public async Task ResetMailTemplateSettings(int? selectedUserId, string settingsName)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // Resets the named template for the resolved user through the service.
        await _mailTemplatesEditorService.ResetMailTemplateSettings(user.Id, settingsName);
    }

    [HttpPost]
    public async Task ResetAllMailTemplateSettings(int? selectedUserId)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // Resets every template for the resolved user in one service call.
        await _mailTemplatesEditorService.ResetAllMailTemplateSettings(user.Id);
    }

    [HttpPost]
    public async Task<List<MailTemplateCustomisationStatusUi>> GetMailTemplatesCustomisationStatus(
        int? selectedUserId)
    {
        var user = selectedUserId.HasValue
            ? await Proxies.Users.GetUserByIdAsync(selectedUserId.Value)
            : await AuthorizedUser.GetUser();

        // The per-template customisation status list is returned in the service's order.
        var retList = await _mailTemplatesEditorService.GetMailTemplatesCustomisationStatus(user.Id);

        return retList;
    }

}
