/*
 * Renders a labelled dropdown for picking an ExchangeTransportRuleManagerForEvaluatedUserEnumUi
 * value and a labelled account list for choosing managers. Each value parameter is paired with a
 * Changed callback in Blazor's two-way binding pattern, so a parent can use @bind-UserType and
 * @bind-Accounts. A child edit first updates the local parameter and then notifies the parent.
 * Accounts is held as an array but handed to AccountsList as a list, so it is converted in each
 * direction.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class ManagerEditor : EditorComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    [Parameter] public ExchangeTransportRuleManagerForEvaluatedUserEnumUi? UserType { get; set; }
    [Parameter] public EventCallback<ExchangeTransportRuleManagerForEvaluatedUserEnumUi?> UserTypeChanged { get; set; }
    /// <summary>
    /// Storing the selection before invoking the callback lets this component re-render with the
    /// new value even when no parent handler is bound, because an empty EventCallback does nothing
    /// when invoked.
    /// </summary>
    private async Task OnUserTypeChanged(ExchangeTransportRuleManagerForEvaluatedUserEnumUi? userType)
    {
        UserType = userType;
        await UserTypeChanged.InvokeAsync(UserType);
    }

    [Parameter] public ExchangeAccountUi[] Accounts { get; set; } = [];
    [Parameter] public EventCallback<ExchangeAccountUi[]> AccountsChanged { get; set; }
    /// <summary>
    /// AccountsList reports its selection as a List, which is copied into a new array so that
    /// Accounts keeps its array type for the parent.
    /// </summary>
    private async Task OnAccountsChanged(List<ExchangeAccountUi> accounts)
    {
        Accounts = accounts.ToArray();
        await AccountsChanged.InvokeAsync(Accounts);
    }

    /// <summary>
    /// Every account kind is enabled, and this one readonly instance is passed on every render.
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

    /// <summary>
    /// Sequence numbers are literal constants so the renderer can match frames between renders, and
    /// a new frame needs its own new fixed number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.UserType", null));
        builder.AddComponentParameter(2, "Class", "mb-0");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.OpenComponent<FormGroup>(4);
            labelBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<DropdownEnum<ExchangeTransportRuleManagerForEvaluatedUserEnumUi>>(6);
                groupBuilder.AddComponentParameter(7, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                groupBuilder.AddComponentParameter(8, "Value", UserType);
                groupBuilder.AddComponentParameter(9, "ValueChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleManagerForEvaluatedUserEnumUi?>(this, OnUserTypeChanged));
                groupBuilder.CloseComponent();
            }));
            labelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n");
        builder.OpenComponent<EditorWithLabel>(11);
        builder.AddComponentParameter(12, "Label", LocalizationHelper.Localize(this, "Label.Managers", null));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(labelBuilder =>
        {
            labelBuilder.OpenComponent<AccountsList>(14);
            // ToList builds a fresh list on every render, so changes made to it inside
            // AccountsList reach Accounts only after OnAccountsChanged copies them back.
            labelBuilder.AddComponentParameter(15, "Accounts", Accounts.ToList());
            labelBuilder.AddComponentParameter(16, "AccountsChanged",
                EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, OnAccountsChanged));
            labelBuilder.AddComponentParameter(17, "Options", _options);
            labelBuilder.AddComponentParameter(18, "HideIfGridEmpty", true);
            labelBuilder.AddComponentParameter(19, "OrgItemId", OrgItemId);
            labelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
