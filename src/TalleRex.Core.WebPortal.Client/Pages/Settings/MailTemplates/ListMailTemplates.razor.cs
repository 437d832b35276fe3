/*
 * Lists a user's mail templates on a settings page, and rewrites template markup around '#'
 * characters. TemplateHelper holds string extensions. One pair doubles and then collapses '#'
 * inside style blocks and style or color attributes. Another turns encoded quotes back into real
 * ones inside #iif...# spans, and another expands self-closing custom ad tags. Index resolves the
 * user from the query string or the menu defaults, loads the template groups plus global CSS and
 * footer entries whenever parameters are set, and renders them as cards and collapsible panels
 * with status badges. A reset button asks for confirmation, resets everything for the user, then
 * refetches the groups.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Users;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates;

public static class TemplateHelper
{
    /// <summary>
    /// The regexes below are built with TimeSpan.FromSeconds of this value, so it counts seconds: a
    /// single match may run up to 100 seconds before RegexMatchTimeoutException is thrown.
    /// </summary>
    private const Int32 TimeOutValue = 100;

    /// <summary>
    /// (.|\n) is needed because '.' does not match a newline without Singleline. The lazy *? stops
    /// at the first closing style tag, so each style block is matched on its own.
    /// </summary>
    private static readonly Regex RegexStyleTag = new Regex("<style((.|\n)*?)</style>", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));
    /// <summary>
    /// The value class excludes only double quotes, and the opening and closing quote groups are
    /// not tied to each other, so either quote character may open or close the match.
    /// </summary>
    private static readonly Regex RegexInlineStyleAttribute = new Regex("style=(\"|')([^\"]*)(\"|')", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));
    private static readonly Regex RegexInlineColorAttribute = new Regex("color=(\"|')([^\"]*)(\"|')", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));

    /// <summary>
    /// Doubles every '#' found inside style blocks, style attributes and color attributes, leaving
    /// '#' elsewhere untouched; e.g. &lt;font color="#fff"&gt; becomes &lt;font color="##fff"&gt;.
    /// Each pass runs over the output of the previous one.
    /// </summary>
    public static String? AddDoubleSSInStyle(this String? text)
    {
        text = RegexStyleTag.Replace(text, m => m.Value.Replace("#", "##", StringComparison.InvariantCultureIgnoreCase));
        text = RegexInlineStyleAttribute.Replace(text, m => m.Value.Replace("#", "##", StringComparison.InvariantCultureIgnoreCase));
        text = RegexInlineColorAttribute.Replace(text, m => m.Value.Replace("#", "##", StringComparison.InvariantCultureIgnoreCase));

        return text;
    }

    /// <summary>
    /// Collapses '##' back to '#'. Here the attribute patterns match the whole tag from '&lt;' to
    /// '&gt;' and accept double quotes only, so any '##' elsewhere in such a tag collapses too;
    /// e.g. &lt;font color="##fff"&gt; returns to &lt;font color="#fff"&gt;.
    /// </summary>
    public static String? RemoveDoubleSSInStyle(this String? text)
    {
        text = Regex.Replace(text, "<style((.|\n)*?)</style>", m => m.Value.Replace("##", "#", StringComparison.InvariantCultureIgnoreCase), RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));
        text = Regex.Replace(text, "<.*?style=\"((.|\n)*?)\".*?>", m => m.Value.Replace("##", "#", StringComparison.InvariantCultureIgnoreCase), RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));
        text = Regex.Replace(text, "<.*?color=\"(.*?)\".*?>", m => m.Value.Replace("##", "#", StringComparison.InvariantCultureIgnoreCase), RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));

        return text;
    }

    public static String? FixIffFunction(this String? text)
    {
        // Inside each span from '#iif' to the next '#', HTML-encoded quotes become real ones, e.g.
        // #iif(&quot;a&quot;)# becomes #iif("a")#. Text outside such spans keeps its &quot;
        // entities, and IgnoreCase lets #IIF match as well.
        text = Regex.Replace(text, "#iif((.|\n)*?)#", m => m.Value.Replace("&quot;", "\"", StringComparison.InvariantCultureIgnoreCase), RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));

        return text;
    }

    /// <summary>
    /// Collects the name of every &lt;ad:template name="..."&gt; tag, then turns each self-closing
    /// use of the custom tag with that name into an explicit open/close pair; e.g. with name="Foo",
    /// &lt;ad:Foo x="1" /&gt; becomes &lt;ad:Foo x="1"&gt;&lt;/ad:Foo&gt;.
    /// </summary>
    public static String? FixAdTemplate(this String? text)
    {
        var regexMatches = Regex.Matches(text, "<ad:template.*?name=\"(.*?)\".*?>", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));

        foreach (Match match in regexMatches)
        {
            var tag = "ad:" + match.Groups[1].Value;
            // Group 1 keeps the tag and its attributes. Group 2 is either '/>' with any leading
            // whitespace or the '>/&gt;' form, and it is replaced by '></ad:Name>'. A repeated
            // template name finds nothing left to rewrite, because the first pass already removed
            // every matching form.
            text = Regex.Replace(text, "(<" + tag + "[^>]*?)(\\s*/>|>/&gt;)", m => m.Groups[1]?.ToString() + "></" + tag + ">", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(TimeOutValue));
        }

        return text;
    }
}

[Authorize]
[Layout(typeof(Shared.MainLayout))]
[Route("/settings/mailtemplates")]
public class Index : ComponentBase
{
    #region Badge CSS styles

    /// <summary>Template part that still uses the built-in default content.</summary>
    private const String BadgeDefault    = "color:#fff;background-color:#449d44;";  // Bootstrap green
    /// <summary>Template part that has been customised.</summary>
    private const String BadgeModified   = "color:#fff;background-color:#286090;";  // Bootstrap primary (modified)
    /// <summary>Template with no SMS body.</summary>
    private const String BadgeNoSms      = "color:#fff;background-color:#777;";     // Bootstrap secondary (muted)
    /// <summary>Attached document is protected.</summary>
    private const String BadgeProtected  = "color:#fff;background-color:#449d44;";  // Bootstrap green
    /// <summary>Attached document is unprotected.</summary>
    private const String BadgeUnprotected = "color:#fff;background-color:#d9534f;"; // Bootstrap danger

    // Common prefix for the lock badge and its hidden placeholder, so that the
    // badge width does not depend on the icon and the columns line up across rows.
    private const String BadgeLockWidth = "min-width:2.2em;justify-content:center;"; // uniform column + equal left/right padding

    #endregion

    /// <summary>
    /// Read from the userId query string. Init replaces an absent value or 0 with the menu
    /// defaults, and the value stays null if no defaults exist.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public Int32? UserId { get; set; }

    /// <summary>
    /// Result of the user lookup. Every controller call receives its UserId, not the raw query
    /// value, so a null result sends null.
    /// </summary>
    protected UserUi? SelectedUser { get; set; }

    /// <summary>
    /// The whole page sits inside one Panel, whose body is the RenderPanelContent fragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", UserAccountMailTemplateSettings_Index.Title);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(UserAccountMailTemplateSettings_Index.Icon));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderPanelContent);
        builder.CloseComponent();
    }

    private void RenderPanelContent(RenderTreeBuilder builder)
    {
        // Until the template groups arrive, or if the user has none, the panel stays empty: the
        // reset button and the CSS and footer cards are skipped too.
        if (!_mailTemplates.Any()) return;

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "mb-3");
        builder.OpenComponent<Button>(7);
        builder.AddComponentParameter(8, "Style", ButtonStyle.Warning);
        builder.AddComponentParameter(9, "IconClass", "ni ni-refresh");
        builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, ResetAllTemplatesAsync));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, Localize("ResetAllTemplates"))));
        builder.CloseComponent();
        builder.CloseElement();

        // The CSS and footer entries are optional, and each gets a PanelCard only when the
        // controller returned one.
        var cssSettings = _mailTemplatesGlobalCssSettings;
        if (cssSettings is not null)
        {
            builder.OpenComponent<PanelCard>(13);
            builder.AddComponentParameter(14, "Url", cssSettings.Url);
            builder.AddComponentParameter(15, "Name", cssSettings.Name);
            builder.CloseComponent();
        }

        var footerSettings = _mailTemplatesGlobalFooterSettings;
        if (footerSettings is not null)
        {
            builder.OpenComponent<PanelCard>(16);
            builder.AddComponentParameter(17, "Url", footerSettings.Url);
            builder.AddComponentParameter(18, "Name", footerSettings.Name);
            builder.CloseComponent();
        }

        // Each group becomes one expanded CollapsedPanel, whose body lists the group's items as
        // rows.
        foreach (var mailTemplate in _mailTemplates)
        {
            builder.OpenComponent<CollapsedPanel>(19);
            builder.AddComponentParameter(20, "ThinLayout", true);
            builder.AddComponentParameter(21, "Collapsed", false);
            builder.AddComponentParameter(22, "BodyClass", "mr-auto");
            builder.AddAttribute(23, "Header", (RenderFragment)(header => header.AddContent(24, mailTemplate.Name)));
            builder.AddAttribute(25, "Body", (RenderFragment)(body =>
            {
                foreach (var item in mailTemplate.MailTemplateItems)
                {
                    RenderTemplateItem(body, item);
                }
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Lays out one row: the item name as a growing link, then a fixed-width lock slot, then the
    /// Subject, HTML, TXT and SMS badges, whose colour and tooltip show default versus customised
    /// state.
    /// </summary>
    private void RenderTemplateItem(RenderTreeBuilder builder, SettingsMailTemplateItemUi item)
    {
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "d-flex align-items-center py-1");

        builder.OpenComponent<LinkButton>(29);
        builder.AddComponentParameter(30, "Url", item.Url);
        builder.AddComponentParameter(31, "Class", "flex-grow-1 text-left");
        builder.AddAttribute(32, "ChildContent", (RenderFragment)(content => content.AddContent(33, item.Name)));
        builder.CloseComponent();

        // Only items that send an attachment get a clickable lock badge. It is green when the
        // document is protected and red when it is not, and it links to the same Url as the name.
        if (item.SendsAttachment)
        {
            builder.OpenComponent<LinkButton>(34);
            builder.AddComponentParameter(35, "Url", item.Url);
            builder.AddComponentParameter(36, "Class", "badge badge-pill ml-2");
            builder.AddComponentParameter(37, "Style", BadgeLockWidth + (item.IsDocumentProtected ? BadgeProtected : BadgeUnprotected));
            builder.AddComponentParameter(38, "Title", item.IsDocumentProtected ? Localize("Badge_Protected") : Localize("Badge_Unprotected"));
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(40, "i");
                content.AddAttribute(41, "class", "fas " + (item.IsDocumentProtected ? "fa-lock" : "fa-unlock"));
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
        else
        {
            // Invisible placeholder keeps the badge columns aligned.
            builder.OpenElement(43, "span");
            builder.AddAttribute(44, "class", "badge badge-pill ml-2");
            builder.AddAttribute(45, "style", BadgeLockWidth + "visibility:hidden;");
            builder.AddAttribute(46, "aria-hidden", "true");
            // The placeholder draws the same lock icon as the real badge, so the hidden span takes
            // exactly the same width.
            builder.AddMarkupContent(48, "<i class=\"fas fa-lock\"></i>");
            builder.CloseElement();
        }

        // Each badge gets its own outer sequence number, with gaps left for the spacer markup
        // between them.
        RenderBadge(builder, 49, "Subject",
            item.IsSubjectCustomised ? BadgeModified : BadgeDefault,
            item.IsSubjectCustomised ? Localize("Badge_SubjectModified") : Localize("Badge_SubjectDefault"));
        builder.AddMarkupContent(55, " ");
        RenderBadge(builder, 56, "HTML",
            item.IsHtmlCustomised ? BadgeModified : BadgeDefault,
            item.IsHtmlCustomised ? Localize("Badge_Modified") : Localize("Badge_Default"));
        builder.AddMarkupContent(62, " ");
        RenderBadge(builder, 63, "TXT",
            item.IsTextCustomised ? BadgeModified : BadgeDefault,
            item.IsTextCustomised ? Localize("Badge_Modified") : Localize("Badge_Default"));

        // Without an SMS body the SMS badge is still drawn, muted, so every row has the same
        // number of badges. The two branches use different sequence numbers, so Blazor treats them
        // as distinct frames.
        if (item.HasSmsBody)
        {
            RenderBadge(builder, 69, "SMS",
                item.IsSmsCustomised ? BadgeModified : BadgeDefault,
                item.IsSmsCustomised ? Localize("Badge_Modified") : Localize("Badge_Default"));
        }
        else
        {
            RenderBadge(builder, 75, "SMS", BadgeNoSms, Localize("Badge_NoSms"));
        }

        builder.CloseElement();
    }

    private static void RenderBadge(RenderTreeBuilder builder, Int32 sequence, String text, String style, String title)
    {
        // The region gives the badge a private sequence space, so the inner numbers 0 to 4 can
        // repeat on every call without clashing with the caller's numbers.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "badge badge-pill ml-1");
        builder.AddAttribute(2, "style", style);
        builder.AddAttribute(3, "title", title);
        builder.AddContent(4, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private String Localize(String key) => LocalizationHelper.Localize<Index>(this, key);

    /// <summary>
    /// Resolves the user once at start-up. The templates themselves are loaded in
    /// OnParametersSetAsync, which the framework runs after this method.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await Init();
        await GetUsersAsync();

        // Call base method to maintain lifecycle event propagation
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs on first render and again whenever parameters change. It re-resolves the user id,
    /// refetches the user only when the id differs from the one already held, then reloads all
    /// three data sets one after another.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await Init();
        if (SelectedUser?.UserId != UserId) await GetUsersAsync();

        _mailTemplates = await MailTemplatesController.GetMailTemplatesAll(SelectedUser?.UserId);
        _mailTemplatesGlobalCssSettings = await MailTemplatesController.GetMailTemplatesGlobalCssSettings(SelectedUser?.UserId);
        _mailTemplatesGlobalFooterSettings = await MailTemplatesController.GetMailTemplatesGlobalFooterSettings(SelectedUser?.UserId);
    }

    private IEnumerable<SettingsMailTemplateGroupUi> _mailTemplates = new List<SettingsMailTemplateGroupUi>();
    private SettingsMailTemplateItemUi? _mailTemplatesGlobalCssSettings;
    private SettingsMailTemplateItemUi? _mailTemplatesGlobalFooterSettings;

    [Inject]    private MenuSingleton                       Menu                           { get; set; } = null!;
    [Inject]    private IJSRuntime                          JS                             { get; set; } = null!;
    [Inject]    private IUsersController                    UsersController                { get; set; } = null!;
    [Inject]    private IMailTemplatesEditorController      MailTemplatesEditorController  { get; set; } = null!;
    [Inject]    private IMailTemplatesController            MailTemplatesController        { get; set; } = null!;

    private async Task GetUsersAsync() => SelectedUser = await UsersController.GetUserInfo(UserId);

    /// <summary>
    /// Falls back to the menu's default user when the query gives no id or 0; an explicit non-zero
    /// id is left as it is.
    /// </summary>
    private async Task Init()
    {
        if (UserId is null or 0)
        {
            var defaults = await Menu.Defaults.Value;
            UserId = defaults?.UserId;
        }
    }

    /// <summary>
    /// Asks for confirmation first and does nothing if it is declined. The spinner is disposed when
    /// the try block exits, before any error toast is shown. After the reset only the groups are
    /// refetched, so the CSS and footer entries keep their earlier values.
    /// </summary>
    private async Task ResetAllTemplatesAsync()
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Index>(this, "Confirm_ResetAll"))) return;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await MailTemplatesEditorController.ResetAllMailTemplateSettings(SelectedUser?.UserId);
            _mailTemplates = await MailTemplatesController.GetMailTemplatesAll(SelectedUser?.UserId);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "Success_ResetAll"), null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Error_ResetAll"), 5000);
        }
    }
}
