/*
 * Edits a mail domain's account choice and, for administrators, its size, user and sending limits.
 * BindDomain checks the current user's role, stores the domain and re-renders. The render shows a
 * spinner until a domain is bound, then the account dropdown and, when allowed, a Limits section
 * whose number inputs write straight into the stored domain object. SaveDomain lets the dropdown
 * write its selection, then copies the eight limit values onto the target domain.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;

public class IceWarp : ComponentBase, IMailDomainEditControl
{
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;

    private MailAccountDropdown _mailAccountRef = null!;
    private MailDomainUi? _mailDomain;
    /// <summary>
    /// BindDomain sets this to true only for administrators. When it is false the Limits section is
    /// not rendered, but SaveDomain still copies the limit values.
    /// </summary>
    private bool _advancedSettingsVisible;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var mailDomain = _mailDomain;

        if (mailDomain == null)
        {
            // Sequence numbers 89 and 90 sit above the 9–88 range used by the limit editors, so
            // every frame built here has its own number.
            builder.OpenComponent<Spinner>(89);
            builder.AddComponentParameter(90, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MailAccountDropdown>(0);
        builder.AddComponentParameter(1, "MailDomain", mailDomain);
        builder.AddComponentParameter(2, "IncludeMailForwardings", false);
        builder.AddComponentParameter(3, "CatchAllNotSelectedText", Text("CatchAllAccountNotSelected"));
        builder.AddComponentParameter(4, "IncludePostmaster", true);
        builder.AddComponentReferenceCapture(5, value => _mailAccountRef = (MailAccountDropdown)value);
        builder.CloseComponent();

        if (!_advancedSettingsVisible)
        {
            return;
        }

        builder.OpenComponent<MailFormSection>(6);
        builder.AddComponentParameter(7, "Title", Text("Limits"));
        // Each editor appears only when the domain's matching Use flag is set. The setter lambdas
        // close over mailDomain, so edits change the bound _mailDomain object itself.
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(section =>
        {
            if (mailDomain.UseDomainDiskQuota)
            {
                // The editors start 10 apart because AddLimitEditor uses sequence through sequence
                // + 9. For example, 19 covers 19–28 and 79 covers 79–88.
                AddLimitEditor(section, 9, "MaxDomainSizeInMB", mailDomain.MaxDomainSizeInMB, value => mailDomain.MaxDomainSizeInMB = value);
            }

            AddLimitEditor(section, 19, "MaxDomainUsers", mailDomain.MaxDomainUsers, value => mailDomain.MaxDomainUsers = value);

            if (mailDomain.UseDomainLimits)
            {
                AddLimitEditor(section, 29, "MegaByteSendLimit", mailDomain.MegaByteSendLimit, value => mailDomain.MegaByteSendLimit = value);
                AddLimitEditor(section, 39, "NumberSendLimit", mailDomain.NumberSendLimit, value => mailDomain.NumberSendLimit = value);
            }

            if (mailDomain.UseUserLimits)
            {
                AddLimitEditor(section, 49, "DefaultUserQuotaInMB", mailDomain.DefaultUserQuotaInMB, value => mailDomain.DefaultUserQuotaInMB = value);
                AddLimitEditor(section, 59, "DefaultUserMaxMessageSizeMegaByte", mailDomain.DefaultUserMaxMessageSizeMegaByte, value => mailDomain.DefaultUserMaxMessageSizeMegaByte = value);
                AddLimitEditor(section, 69, "DefaultUserMegaByteSendLimit", mailDomain.DefaultUserMegaByteSendLimit, value => mailDomain.DefaultUserMegaByteSendLimit = value);
                AddLimitEditor(section, 79, "DefaultUserNumberSendLimit", mailDomain.DefaultUserNumberSendLimit, value => mailDomain.DefaultUserNumberSendLimit = value);
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a labelled NumberInput&lt;int&gt; followed by a hint span, using ten consecutive
    /// sequence numbers starting at sequence. The input shows value, and on change it calls
    /// setValue through an EventCallback tied to this component, which re-renders it afterwards.
    /// </summary>
    private void AddLimitEditor(RenderTreeBuilder builder, int sequence, string labelKey, int value, Action<int> setValue)
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", Text(labelKey));
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(sequence + 3);
            content.AddComponentParameter(sequence + 4, "Value", value);
            content.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            content.CloseComponent();
            content.AddMarkupContent(sequence + 6, "\r\n");
            content.OpenElement(sequence + 7, "span");
            content.AddAttribute(sequence + 8, "class", "mail-form-hint");
            content.AddContent(sequence + 9, Text("Note"));
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Resolves the localized text for key through LocalizationHelper, passing this component as
    /// the context.
    /// </summary>
    private string Text(string key) => LocalizationHelper.Localize(this, key, null);

    public async Task BindDomain(MailDomainUi mailDomain)
    {
        // The role is read before _mailDomain is set, so the first render that shows the domain
        // already knows whether to include the Limits section.
        var authUser = await AuthStateProvider.GetCurrentUser();

        _advancedSettingsVisible = authUser.Role == UserRoleUi.Administrator;
        _mailDomain = mailDomain;
        await Task.CompletedTask;

        StateHasChanged();
    }

    public async Task SaveDomain(MailDomainUi mailDomain)
    {
        // Returns without saving if no domain has been bound yet or no target is given. This means
        // the dropdown reference is used only after a bind.
        if (_mailDomain == null || mailDomain == null)
        {
            return;
        }

        _mailAccountRef.SaveDomain(mailDomain);

        // Copies every limit from the bound domain onto the target, including limits whose editors
        // were hidden by the Use flags.
        mailDomain.MaxDomainSizeInMB = _mailDomain.MaxDomainSizeInMB;
        mailDomain.MaxDomainUsers = _mailDomain.MaxDomainUsers;
        mailDomain.MegaByteSendLimit = _mailDomain.MegaByteSendLimit;
        mailDomain.NumberSendLimit = _mailDomain.NumberSendLimit;
        mailDomain.DefaultUserQuotaInMB = _mailDomain.DefaultUserQuotaInMB;
        mailDomain.DefaultUserMaxMessageSizeMegaByte = _mailDomain.DefaultUserMaxMessageSizeMegaByte;
        mailDomain.DefaultUserMegaByteSendLimit = _mailDomain.DefaultUserMegaByteSendLimit;
        mailDomain.DefaultUserNumberSendLimit = _mailDomain.DefaultUserNumberSendLimit;

        await Task.CompletedTask;
    }
}
