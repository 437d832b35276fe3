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
    /// The package's domains that have mail (MailDomainId set), less the kinds the Hide flags name.
    /// </summary>
    private async Task<string[]> GetDomainsAsync()
    {
        var domains = await DomainController.GetMyDomains(ServiceProviderItem.PackageId);
        return domains
            .Where(d => d.MailDomainId is > 0 && !string.IsNullOrEmpty(d.Name))
            .Where(d => !(HideInstantAlias && d.IsInstantAlias))
            .Where(d => !(d.IsDomainPointer && (HideDomainPointers || HideMailDomainPointers)))
            .Where(d => !(HideIdnDomains && MailHelper.IsIdnDomain(d.Name!)))
            .Select(d => d.Name!)
            .OrderBy(name => name)
            .ToArray();
    }
}
