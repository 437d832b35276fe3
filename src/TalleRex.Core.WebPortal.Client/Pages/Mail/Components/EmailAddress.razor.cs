using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

/// <summary>
/// The address of a mail item (account, forwarding, group, list): a name and one of the package's
/// mail domains, edited in place on the item's PrincipalName; fixed once the item exists.
/// </summary>
public partial class EmailAddress : ComponentBase
{
    [Inject] private IDomainController DomainController { get; set; } = null!;

    [Parameter] public string? Class { get; set; }

    [Parameter, EditorRequired] public ServiceProviderItemUi ServiceProviderItem { get; set; } = null!;

    /// <summary>The bound PrincipalName, which gives the label and the validation messages.</summary>
    [Parameter] public Expression<Func<PrincipalName>>? For { get; set; }

    [Parameter] public bool HideInstantAlias { get; set; }

    [Parameter] public bool HideDomainPointers { get; set; }

    /// <summary>Leaves out the pointers that serve a mail domain.</summary>
    [Parameter] public bool HideMailDomainPointers { get; set; }

    [Parameter] public bool HideIdnDomains { get; set; }

    /// <summary>
    /// The package's domains, less the kinds the Hide flags name: a domain gets its mail domain with its first
    /// address (no page makes one on its own; the mail domains page has no create button).
    /// </summary>
    private async Task<string[]> GetDomainsAsync()
    {
        var domains = await DomainController.GetMyDomains(ServiceProviderItem.PackageId);
        return domains
            .Where(d => !string.IsNullOrEmpty(d.Name))
            .Where(d => !(HideInstantAlias && d.IsInstantAlias))
            .Where(d => !(d.IsDomainPointer && (HideDomainPointers || HideMailDomainPointers && d.MailDomainId > 0)))
            .Where(d => !(HideIdnDomains && MailHelper.IsIdnDomain(d.Name!)))
            .Select(d => d.Name!)
            .OrderBy(name => name)
            .ToArray();
    }
}
