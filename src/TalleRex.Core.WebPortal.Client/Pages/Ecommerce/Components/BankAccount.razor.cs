/*
 * Renders a labelled editor for a payment profile's BankAccount: NameOnAccount, an account-type
 * dropdown, BankName, AbaRoutingNumber and AccountNumber, in that order. While the model or its
 * BankAccount is null, the form is replaced by a spinner. Every control takes its value from the
 * model at build time and writes edits back through a ValueChanged callback bound to this
 * component, which triggers a re-render. A helper emits each text field from a base sequence
 * number, consuming that number and the six after it.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

public class BankAccount : ComponentBase
{
    [Parameter]
    public TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles.PaymentProfileModel? Model { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Sequence numbers must stay constant for each source position so successive render trees diff
    /// correctly. The full form uses 0 to 38, so the spinner takes 39.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model?.BankAccount == null)
        {
            builder.OpenComponent<Spinner>(39);
            builder.CloseComponent();
            return;
        }

        // Whitespace markup sits at base+7 after each field, e.g. 7 after the field at 0, so the
        // next block can start at a multiple of eight.
        AddTextField(builder, 0,
            () => Model!.BankAccount.NameOnAccount,
            () => Model!.BankAccount.NameOnAccount,
            value => Model!.BankAccount.NameOnAccount = value);
        builder.AddMarkupContent(7, "\r\n    ");

        // The dropdown fills the 8 to 14 slot a text field would otherwise use, so the numbering
        // of the later fields is unchanged.
        builder.OpenComponent<EditorWithLabelFor<CustomerPaymentProfileBankAccountTypeUi?>>(8);
        builder.AddComponentParameter(9, "For", (Expression<Func<CustomerPaymentProfileBankAccountTypeUi?>>)(() => Model!.BankAccount.AccountType));
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<DropdownEnum<CustomerPaymentProfileBankAccountTypeUi>>(11);
            inner.AddComponentParameter(12, "Style", ButtonStyle.Secondary);
            inner.AddComponentParameter(13, "Value", Model!.BankAccount.AccountType);
            // The handler assigns the selected value to AccountType. Because the receiver is this
            // component, a re-render follows.
            inner.AddComponentParameter(14, "ValueChanged",
                EventCallback.Factory.Create<CustomerPaymentProfileBankAccountTypeUi?>(this, value => Model!.BankAccount.AccountType = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\r\n    ");

        AddTextField(builder, 16,
            () => Model!.BankAccount.BankName,
            () => Model!.BankAccount.BankName,
            value => Model!.BankAccount.BankName = value);
        builder.AddMarkupContent(23, "\r\n    ");

        AddTextField(builder, 24,
            () => Model!.BankAccount.AbaRoutingNumber,
            () => Model!.BankAccount.AbaRoutingNumber,
            value => Model!.BankAccount.AbaRoutingNumber = value);
        builder.AddMarkupContent(31, "\r\n    ");

        AddTextField(builder, 32,
            () => Model!.BankAccount.AccountNumber,
            () => Model!.BankAccount.AccountNumber,
            value => Model!.BankAccount.AccountNumber = value);
    }

    /// <summary>
    /// The same property is passed twice: once as an expression for the editor's For parameter, and
    /// once as a delegate invoked now to read its current value. setValue becomes the ValueChanged
    /// callback.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, Func<string> getValue, Action<string> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(sequence + 3);
            inner.AddComponentParameter(sequence + 4, "Disabled", Disabled);
            inner.AddComponentParameter(sequence + 5, "Value", getValue());
            inner.AddComponentParameter(sequence + 6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
