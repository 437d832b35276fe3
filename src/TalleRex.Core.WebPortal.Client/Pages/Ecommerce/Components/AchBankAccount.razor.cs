/*
 * Renders a labelled editor for a payment profile's ACHBankAccount: an account-type dropdown, then
 * text inputs for Name, BankId and BankAccountNumber. If the model or its ACHBankAccount is null,
 * only a spinner is shown. Each input reads the model while the tree is built and writes back
 * through a ValueChanged callback tied to this component, so an edit updates the model and
 * re-renders the form.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

public class AchBankAccount : ComponentBase
{
    [Parameter]
    public TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles.PaymentProfileModel? Model { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Sequence numbers stay fixed per source position so the renderer can diff successive trees.
    /// The spinner's 31 lies past the 0 to 30 used by the full form.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model?.ACHBankAccount == null)
        {
            builder.OpenComponent<Spinner>(31);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditorWithLabelFor<BankAccountType?>>(0);
        // For receives an expression tree over the property, not its value, so the editor gets the
        // member path itself.
        builder.AddComponentParameter(1, "For", (Expression<Func<BankAccountType?>>)(() => Model!.ACHBankAccount.BankAccountType));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<DropdownEnum<BankAccountType>>(3);
            inner.AddComponentParameter(4, "Style", ButtonStyle.Secondary);
            inner.AddComponentParameter(5, "Value", Model!.ACHBankAccount.BankAccountType);
            // With this component as receiver, the callback stores the chosen value in the model
            // and then re-renders this component.
            inner.AddComponentParameter(6, "ValueChanged",
                EventCallback.Factory.Create<BankAccountType?>(this, value => Model!.ACHBankAccount.BankAccountType = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n    ");

        // Text fields start eight numbers apart: a field at base 8 uses 8 through 14, and the
        // separator after it takes 15.
        AddTextField(builder, 8,
            () => Model!.ACHBankAccount.Name,
            () => Model!.ACHBankAccount.Name,
            value => Model!.ACHBankAccount.Name = value);
        builder.AddMarkupContent(15, "\r\n    ");

        AddTextField(builder, 16,
            () => Model!.ACHBankAccount.BankId,
            () => Model!.ACHBankAccount.BankId,
            value => Model!.ACHBankAccount.BankId = value);
        builder.AddMarkupContent(23, "\r\n    ");

        AddTextField(builder, 24,
            () => Model!.ACHBankAccount.BankAccountNumber,
            () => Model!.ACHBankAccount.BankAccountNumber,
            value => Model!.ACHBankAccount.BankAccountNumber = value);
    }

    /// <summary>
    /// The field expression and getValue name the same property. The first goes to the editor as a
    /// member path, and the second is invoked while building to supply the current value.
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
