/*
 * Three routed pages for Exchange Online disclaimers read ids from the query string and each
 * render one shared disclaimer-management component. Each page passes that component the Exchange
 * Online control constants and sets ExchangeOnline to true. Only the Users page injects the
 * mailbox controller, and it hands DisclaimerUsers a callback that sends the edited user set to
 * that controller. The pages share no state and forward their query values unchanged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Disclaimer;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/disclaimers/users")]
public class Users : ComponentBase
{
    #region Query Strings

    /// <summary>
    /// Bound from the "id" query value; when the query omits it, the property keeps the int default
    /// of 0 and that 0 is forwarded as DisclaimerId.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DisclaimerId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    #endregion

    #region Injections

    [Inject]
    private IExchangeOnlineMailboxController Controller { get; set; }

    #endregion

    /// <summary>
    /// Has no try/catch, so any exception from UpdateDisclaimerUsers surfaces through the returned
    /// task to whichever code in DisclaimerUsers awaits SubmitAction.
    /// </summary>
    private async Task SubmitUsers(ExchangeDisclaimerUsersUi users)
    {
        await Controller.UpdateDisclaimerUsers(users);
    }

    /// <summary>
    /// The sequence numbers are fixed literals so Blazor's diff can match frames across renders.
    /// Parameter names are plain strings matched to DisclaimerUsers properties at runtime, so
    /// renaming a property there breaks this page without a compile error.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DisclaimerUsers>(0);
        builder.AddComponentParameter(1, "UsersControl", Control.SpaceExchangeOnline_DisclaimerUsers);
        builder.AddComponentParameter(2, "SettingsControl", Control.SpaceExchangeOnline_DisclaimerEdit);
        builder.AddComponentParameter(3, "RedirectControl", Control.SpaceExchangeOnline_Disclaimers);
        builder.AddComponentParameter(4, "DisclaimerId", DisclaimerId);
        builder.AddComponentParameter(5, "ExchangeOnline", true);
        // AddComponentParameter takes an object, and a method group cannot convert to object, so
        // the cast is needed to produce a delegate of the type SubmitAction expects.
        builder.AddComponentParameter(6, "SubmitAction", (Func<ExchangeDisclaimerUsersUi, Task>)SubmitUsers);
        builder.AddComponentParameter(7, "PackageId", PackageId);
        builder.AddComponentParameter(8, "OrgItemId", OrgItemId);
        builder.CloseComponent();
    }
}

/// <summary>
/// Unlike Users and Edit, this page takes no "id" query value but does forward UserId, and it gives
/// AddDisclaimer a single Control instead of separate settings, users and redirect controls.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/disclaimers/add")]
public class Add : ComponentBase
{
    #region Query Strings

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AddDisclaimer>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeOnline_Disclaimers);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "UserId", UserId);
        builder.AddComponentParameter(5, "ExchangeOnline", true);
        builder.CloseComponent();
    }
}

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/disclaimers/settings")]
public class Edit : ComponentBase
{
    #region Query Strings
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DisclaimerId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }
    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Receives both the users and the redirect control constants, plus every query value this
        // page reads, including DisclaimerId.
        builder.OpenComponent<Pages.Organizations.Shared.DisclaimerManagement.Settings>(0);
        builder.AddComponentParameter(1, "SettingsControl", Control.SpaceExchangeOnline_DisclaimerEdit);
        builder.AddComponentParameter(2, "RedirectControl", Control.SpaceExchangeOnline_Disclaimers);
        builder.AddComponentParameter(3, "ExchangeOnline", true);
        builder.AddComponentParameter(4, "UsersControl", Control.SpaceExchangeOnline_DisclaimerUsers);
        builder.AddComponentParameter(5, "UserId", UserId);
        builder.AddComponentParameter(6, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(7, "PackageId", PackageId);
        builder.AddComponentParameter(8, "DisclaimerId", DisclaimerId);
        builder.CloseComponent();
    }
}
