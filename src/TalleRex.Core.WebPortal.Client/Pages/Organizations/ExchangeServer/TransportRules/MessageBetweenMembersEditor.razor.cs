/*
 * Renders two labelled account lists, one bound to AccountsOrigin and one to AccountsDest, each
 * with its own Changed callback for two-way binding. Both lists share one option set and the same
 * OrgItemId. They differ only in their label keys and in the handler that writes the selection
 * back. An edit in either list is copied into a new array, stored locally and then passed to the
 * parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class MessageBetweenMembersEditor : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    /// <summary>
    /// This stays null until a parent supplies it, and the render maps null to an empty list.
    /// </summary>
    [Parameter] public ExchangeAccountUi[] AccountsOrigin { get; set; } = null!;
    [Parameter] public EventCallback<ExchangeAccountUi[]> AccountsOriginChanged { get; set; }
    /// <summary>
    /// Storing the copy before invoking the callback lets this component re-render with the new
    /// origin accounts even if the parent binds nothing.
    /// </summary>
    private async Task OriginAccountsChanged(List<ExchangeAccountUi> accounts)
    {
        AccountsOrigin = accounts.ToArray();
        await AccountsOriginChanged.InvokeAsync(AccountsOrigin);
    }

    [Parameter] public ExchangeAccountUi[] AccountsDest { get; set; } = null!;
    [Parameter] public EventCallback<ExchangeAccountUi[]> AccountsDestChanged { get; set; }
    private async Task DestAccountsChanged(List<ExchangeAccountUi> accounts)
    {
        AccountsDest = accounts.ToArray();
        await AccountsDestChanged.InvokeAsync(AccountsDest);
    }

    /// <summary>
    /// Every account kind is enabled, and one instance serves both lists.
    /// </summary>
    private readonly ExchangeAccountOptions _options = new()
    {
        Contacts = true,
        DistributionLists = true,
        Mailboxes = true,
        SharedMailboxs = true,
        Rooms = true,
        Equipments = true
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.People1", null));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.OpenComponent<AccountsList>(3);
            // A null AccountsOrigin becomes a new empty list, so AccountsList always receives a
            // list, and a non-null array is copied so the child works on its own list.
            labelBuilder.AddComponentParameter(4, "Accounts", AccountsOrigin?.ToList() ?? new List<ExchangeAccountUi>());
            labelBuilder.AddComponentParameter(5, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, OriginAccountsChanged));
            labelBuilder.AddComponentParameter(6, "Options", _options);
            labelBuilder.AddComponentParameter(7, "HideIfGridEmpty", true);
            labelBuilder.AddComponentParameter(8, "OrgItemId", OrgItemId);
            labelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n");
        builder.OpenComponent<EditorWithLabel>(10);
        builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize(this, "Label.People2", null));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.OpenComponent<AccountsList>(13);
            // Null is handled the same way as for the origin list, and sequence numbers 14 to 18
            // mirror 4 to 8 while staying distinct from them.
            labelBuilder.AddComponentParameter(14, "Accounts", AccountsDest?.ToList() ?? new List<ExchangeAccountUi>());
            labelBuilder.AddComponentParameter(15, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, DestAccountsChanged));
            labelBuilder.AddComponentParameter(16, "Options", _options);
            labelBuilder.AddComponentParameter(17, "HideIfGridEmpty", true);
            labelBuilder.AddComponentParameter(18, "OrgItemId", OrgItemId);
            labelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
