/*
 * A Blazor form section for creating a user: it picks an Exchange Online mailbox type and sets the
 * disclaimer, signature and mailbox delegation options. On initialization it loads the mailbox
 * types allowed for the package and the organization's signature settings, and shows a spinner
 * until both have arrived. The chosen radio value stays in SelectedOnlineMailboxType and reaches
 * the shared Model only when a caller invokes PopulateModel. The other controls write straight
 * into Model through their change callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public class SectionExchangeOnline : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public OrgUserCreationModel Model { get; set; }

    [Parameter]
    public bool Visible { get; set; }

    [Inject]
    protected IExchangeOnlineMailboxController MailboxController { get; set; }

    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; }

    /// <summary>
    /// Stays null until OnInitializedAsync finishes, and BuildRenderTree treats null as still
    /// loading.
    /// </summary>
    private ExchangeAccountType[] _availableTypes;
    private EmailSignatureSettingsUi _signatureSettings;

    [Parameter]
    public EventCallback OnMailboxTypeChanged { get; set; }

    /// <summary>
    /// Starts as UserMailbox even when GetOnlineMailboxTypes leaves that type out of the radio list
    /// because no offers are selected.
    /// </summary>
    public ExchangeAccountType SelectedOnlineMailboxType = ExchangeAccountType.UserMailbox;

    protected override async Task OnInitializedAsync()
    {
        // The two requests run one after the other, so the signature settings are requested only
        // after the mailbox types have returned.
        _availableTypes = await MailboxController.GetExchangeOnlineMailboxTypes(PackageId);
        _signatureSettings = await SignatureController.GetEmailSignatureSettings(OrgItemId);
        // This acts as a logical OR. A true already on Model is never cleared, and a true from the
        // organization settings turns the flag on. For example, model false and settings true
        // gives true, while model true and settings false stays true.
        if (_signatureSettings != null && !Model.BlockLocalSignatures)
        {
            Model.BlockLocalSignatures = _signatureSettings.BlockLocalSignatures;
        }
        await base.OnInitializedAsync();
    }

    public void PopulateModel()
    {
        // When the section is hidden, the enum's zero value is written instead of the selection,
        // so a choice made earlier is discarded.
        Model.ExchangeOnlineAccountType = Visible ? SelectedOnlineMailboxType : 0;
    }

    private async Task OnMailboxTypeSelected(ExchangeAccountType type)
    {
        // The local field is set before the parent is notified. The callback carries no argument,
        // so the parent must read SelectedOnlineMailboxType to see the new value.
        SelectedOnlineMailboxType = type;
        await OnMailboxTypeChanged.InvokeAsync();
    }

    private Dictionary<ExchangeAccountType, string> GetOnlineMailboxTypes()
    {
        // This gives an empty list before loading. BuildRenderTree only calls this after
        // _availableTypes is set.
        if (_availableTypes == null)
        {
            return new Dictionary<ExchangeAccountType, string>();
        }

        // With at least one offer, every returned type is offered. With no offers, UserMailbox is
        // removed. For example, three returned types that include UserMailbox produce two radio
        // items when OfferIds is empty.
        if (Model.OfferIds != null && Model.OfferIds.Any())
        {
            return GetOnlineMailboxTypes(_availableTypes);
        }

        return GetOnlineMailboxTypes(_availableTypes.Where(t => t != ExchangeAccountType.UserMailbox));
    }

    /// <summary>
    /// Each type maps to its localized label. ToDictionary throws if the controller returns the
    /// same type twice.
    /// </summary>
    private static Dictionary<ExchangeAccountType, string> GetOnlineMailboxTypes(IEnumerable<ExchangeAccountType> accountTypes)
        => accountTypes.ToDictionary(x => x, y => LocalizationHelper.Localize(y));

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both loads must have completed because SectionSignatures needs _signatureSettings. If
        // either call returns null, the spinner stays.
        if (_availableTypes == null || _signatureSettings == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Sequence numbers are fixed literals per call site so the renderer's diff can match
        // frames between renders. New frames need their own unused numbers.
        builder.OpenComponent<Radio<ExchangeAccountType>>(1);
        builder.AddComponentParameter(2, "Items", (IDictionary<ExchangeAccountType, string>)GetOnlineMailboxTypes());
        builder.AddComponentParameter(3, "SelectedItem", SelectedOnlineMailboxType);
        builder.AddComponentParameter(4, "SelectedItemChanged", EventCallback.Factory.Create<ExchangeAccountType>(this, OnMailboxTypeSelected));
        builder.AddComponentParameter(5, "Inline", false);
        builder.AddComponentParameter(6, "Class", "mb-0");
        builder.AddComponentParameter(7, "ItemClass", "my-2");
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenComponent<SectionDisclaimer>(9);
        builder.AddComponentParameter(10, "Model", Model);
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n    ");

        builder.OpenComponent<SectionSignatures>(13);
        builder.AddComponentParameter(14, "Model", Model);
        builder.AddComponentParameter(15, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(16, "SignatureSettings", _signatureSettings);
        builder.CloseComponent();
        builder.AddMarkupContent(17, "\r\n    ");

        builder.OpenComponent<CheckBoxFor<bool>>(18);
        // The expression names the bound model property for the control. Value and ValueChanged
        // carry the actual two-way binding.
        builder.AddComponentParameter(19, "For", (Expression<Func<bool>>)(() => Model.BlockLocalSignatures));
        builder.AddComponentParameter(20, "Value", Model.BlockLocalSignatures);
        builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.BlockLocalSignatures = value));
        builder.CloseComponent();

        // The three delegation pickers render only when an Exchange Online license is selected.
        // Hiding them leaves any values already stored in Model unchanged.
        if (Model.IsExchangeOnlineLicenseSelected)
        {
            builder.OpenComponent<EditorWithLabelFor<string[]>>(22);
            builder.AddComponentParameter(23, "For", (Expression<Func<string[]>>)(() => Model.FullAccessUsers));
            // Each picker is supplied as a child fragment of the labeled editor, with its own
            // nested builder and sequence numbers.
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<ExchangeOnlineAccountSelector>(25);
                selectorBuilder.AddComponentParameter(26, "OrgItemId", OrgItemId);
                selectorBuilder.AddComponentParameter(27, "Options", (ExchangeOnlineAccountOptions?)ExchangeOnlineAccountOptions.None);
                selectorBuilder.AddComponentParameter(28, "Multiple", true);
                selectorBuilder.AddComponentParameter(29, "SelectedValues", Model.FullAccessUsers);
                // The callback replaces the whole array on Model rather than merging into the
                // previous selection.
                selectorBuilder.AddComponentParameter(30, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => Model.FullAccessUsers = value));
                selectorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\r\n        ");

            builder.OpenComponent<EditorWithLabelFor<string[]>>(32);
            builder.AddComponentParameter(33, "For", (Expression<Func<string[]>>)(() => Model.SendAsUsers));
            builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<ExchangeOnlineAccountSelector>(35);
                selectorBuilder.AddComponentParameter(36, "OrgItemId", OrgItemId);
                selectorBuilder.AddComponentParameter(37, "Options", (ExchangeOnlineAccountOptions?)ExchangeOnlineAccountOptions.None);
                selectorBuilder.AddComponentParameter(38, "Multiple", true);
                selectorBuilder.AddComponentParameter(39, "SelectedValues", Model.SendAsUsers);
                // The Send As list is kept in its own Model property, separate from full access,
                // and is updated the same way.
                selectorBuilder.AddComponentParameter(40, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => Model.SendAsUsers = value));
                selectorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(41, "\r\n        ");

            builder.OpenComponent<EditorWithLabelFor<string[]>>(42);
            builder.AddComponentParameter(43, "For", (Expression<Func<string[]>>)(() => Model.SendOnBehalfUsers));
            builder.AddComponentParameter(44, "ChildContent", (RenderFragment)(selectorBuilder =>
            {
                selectorBuilder.OpenComponent<ExchangeOnlineAccountSelector>(45);
                selectorBuilder.AddComponentParameter(46, "OrgItemId", OrgItemId);
                selectorBuilder.AddComponentParameter(47, "Options", (ExchangeOnlineAccountOptions?)ExchangeOnlineAccountOptions.None);
                selectorBuilder.AddComponentParameter(48, "Multiple", true);
                selectorBuilder.AddComponentParameter(49, "SelectedValues", Model.SendOnBehalfUsers);
                // Send on behalf follows the same pattern. All three selectors are scoped to
                // OrgItemId and allow multiple selection.
                selectorBuilder.AddComponentParameter(50, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => Model.SendOnBehalfUsers = value));
                selectorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
