/*
 * Shows a spinner until a mail domain is bound, then shows a MailAccountDropdown for that domain
 * and keeps a reference to it. The page calls BindDomain to supply the domain and re-render. It
 * later calls SaveDomain, which lets the dropdown write its selection into the given domain
 * object.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;

public class HMailServer : ComponentBase, IMailDomainEditControl
{
    /// <summary>
    /// The reference capture sets this when the dropdown renders. SaveDomain needs BindDomain and a
    /// render to have happened first.
    /// </summary>
    private MailAccountDropdown _mailAccountRef = null!;
    private MailDomainUi? _mailDomain;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_mailDomain != null)
        {
            builder.OpenComponent<MailAccountDropdown>(0);
            builder.AddComponentParameter(1, "MailDomain", _mailDomain);
            builder.AddComponentReferenceCapture(2, value => _mailAccountRef = (MailAccountDropdown)value);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<Spinner>(3);
        builder.AddComponentParameter(4, "DisplayLabel", true);
        builder.CloseComponent();
    }

    public async Task BindDomain(MailDomainUi mailDomain)
    {
        _mailDomain = mailDomain;
        StateHasChanged();
        await Task.CompletedTask;
    }

    public async Task SaveDomain(MailDomainUi mailDomain)
    {
        _mailAccountRef.SaveDomain(mailDomain);
        await Task.CompletedTask;
    }
}
