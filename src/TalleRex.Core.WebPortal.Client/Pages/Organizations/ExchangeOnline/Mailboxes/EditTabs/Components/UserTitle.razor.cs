/*
 * Renders a user heading for an Exchange account: the display name, a people icon for VIP
 * accounts, and, when present, a coloured service-level badge. On init it loads the account by
 * organization and account id. When the account has a positive LevelId, it then fetches the
 * service level, and any failure there is swallowed so the heading still appears without the
 * badge. A spinner is shown until the account has loaded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;

public class UserTitle : ComponentBase
{
    [Inject]
    public IconsService IconsService { get; set; }

    [Inject]
    public IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; }

    [Inject]
    public IOrganizationSharedController OrganizationSharedController { get; set; }

    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int AccountId { get; set; }

    private ExchangeAccountUi _account;
    private ServiceLevelUi _serviceLevel;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _account = await ExchangeOnlineMailboxController.GetAccountByIdWithOnlineTypes(OrgItemId, AccountId);

        // A LevelId of zero or less means no service-level lookup, so no badge is rendered.
        if (_account.LevelId > 0)
        {
            try
            {
                // If this call throws, _serviceLevel stays null and the badge section is skipped.
                _serviceLevel = await OrganizationSharedController.GetSupportServiceLevel(_account.LevelId);
            }
            catch
            {
                // ignored
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // _account is null until OnInitializedAsync completes, which is why the spinner branch
        // exists.
        if (_account != null)
        {
            builder.OpenElement(0, "h1");
            builder.AddAttribute(1, "class", "mb-3");

            if (_account.IsVip)
            {
                builder.OpenElement(2, "i");
                builder.AddAttribute(3, "class", IconsService.Class(IconUi.People, IconSize.Medium));
                builder.CloseElement();
            }

            builder.OpenElement(4, "strong");
            builder.AddContent(5, _account.DisplayName);
            builder.CloseElement();

            if (_serviceLevel != null)
            {
                // Added as markup rather than text, so &nbsp; renders as a non-breaking space
                // instead of literal characters.
                var spacer = "\r\n                &nbsp;\r\n                ";

                builder.OpenElement(6, "span");
                builder.AddMarkupContent(7, spacer);

                builder.OpenElement(8, "i");
                builder.AddAttribute(9, "class", IconsService.Class(IconUi.ServiceLevel, IconSize.Medium));
                // A hash is prefixed to Color, so a stored value of FF0000 becomes the style
                // "color: #FF0000".
                builder.AddAttribute(10, "style", "color: #" + _serviceLevel?.Color);
                builder.CloseElement();

                builder.AddMarkupContent(11, spacer);

                builder.OpenElement(12, "strong");
                builder.AddContent(13, _serviceLevel?.LevelName);
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<Spinner>(14);
            builder.CloseComponent();
        }
    }
}
