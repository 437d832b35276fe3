/*
 * Renders an address and phone section of a Blazor form for an OrgUserCreationModel, and lets a
 * parent fill that model from a location or an existing organization user. BuildRenderTree draws
 * one labelled, icon-wrapped editor per field through AddEditor, while TextInputFor and
 * PhoneInputFor supply the inner inputs. Each input writes back into Model through an
 * EventCallback bound to this component. ApplyLocation and ApplyOrganizationUser change the same
 * Model instance and then call StateHasChanged, so the editors re-render with the new values.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public class AddressSection : ComponentBase
{
    /// <summary>
    /// Passed to each phone input as its lowercase "class" attribute in PhoneInputFor.
    /// </summary>
    private const string PhoneInputClass = "border-bottom-right-radius-0 border-top-right-radius-0";

    [Parameter, EditorRequired]
    public OrgUserCreationModel Model { get; set; } = default!;

    /// <summary>
    /// Merges rather than overwrites: a field takes the location's value only when that value is
    /// not blank, and otherwise keeps what the model already holds. A null or blank location is
    /// ignored as a whole.
    /// </summary>
    public void ApplyLocation(OrganizationLocationUi? location)
    {
        if (Model is null || location is null)
        {
            return;
        }

        Model.Address = GetAddressValue(Model.Address, location.Address);
        Model.Zip = GetAddressValue(Model.Zip, location.Zip);
        Model.City = GetAddressValue(Model.City, location.City);
        Model.State = GetAddressValue(Model.State, location.State);
        Model.Country = GetAddressValue(Model.Country, location.Country);
        // Unlike the other fields, the fallback here is string.Empty, so a location with no phone
        // number clears an existing business phone instead of keeping it.
        Model.BusinessPhone = GetAddressValue(string.Empty, location.PhoneNumber);
        Model.MobilePhone = GetAddressValue(Model.MobilePhone, location.SecondaryPhone);
        Model.FaxPhone = GetAddressValue(Model.FaxPhone, location.Fax);
        StateHasChanged();
    }

    /// <summary>
    /// Copies every field as given, nulls and blanks included. It also sets Extension1, Extension2
    /// and DirectPhone, which ApplyLocation never touches.
    /// </summary>
    public void ApplyOrganizationUser(OrganizationUserUi? user)
    {
        if (Model is null || user is null)
        {
            return;
        }

        Model.Address = user.Address;
        Model.City = user.City;
        Model.Extension1 = user.Extension1;
        Model.Country = user.Country;
        Model.Zip = user.Zip;
        Model.BusinessPhone = user.BusinessPhone;
        Model.State = user.State;
        Model.DirectPhone = user.DirectPhone;
        Model.MobilePhone = user.MobilePhone;
        Model.Extension2 = user.Extension2;
        Model.FaxPhone = user.Fax;
        StateHasChanged();
    }

    /// <summary>
    /// For example, a model value of "Oslo" with a location value of "  " returns "Oslo". A
    /// location value of "Bergen" returns "Bergen". Null for both returns "".
    /// </summary>
    private static string GetAddressValue(string? modelValue, string? locationValue)
    {
        if (!string.IsNullOrWhiteSpace(locationValue))
        {
            return locationValue!;
        }

        return modelValue ?? string.Empty;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Until the parent supplies Model, only a Spinner is rendered and no editor runs.
        if (Model is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Each sequence number from 1 to 11 opens its own region in AddEditor, so the inner
        // sequences can restart at 0 without clashing. A new field needs its own unique number.
        // The field expression becomes the editor's For parameter.
        AddEditor(builder, 1, () => Model.Address, "fas fa-comment", input =>
        {
            input.OpenComponent<TextAreaInput>(0);
            input.AddComponentParameter(1, "Value", Model.Address);
            input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Address = value));
            input.CloseComponent();
        });

        AddEditor(builder, 2, () => Model.City, "fas fa-home", TextInputFor(Model.City, value => Model.City = value));

        AddEditor(builder, 3, () => Model.Country, "fas fa-globe", input =>
        {
            input.OpenComponent<CountrySelector>(0);
            input.AddComponentParameter(1, "Class", "w-auto flex-fill");
            input.AddComponentParameter(2, "SelectedValue", Model.Country);
            input.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Country = value));
            input.CloseComponent();
        });

        // The state list is keyed by the current Model.Country, so a country change that triggers
        // a re-render also passes the new code here.
        AddEditor(builder, 4, () => Model.State, "fas fa-globe", input =>
        {
            input.OpenComponent<StateSelector>(0);
            input.AddComponentParameter(1, "CountryCode", Model.Country);
            input.AddComponentParameter(2, "Class", "w-auto flex-fill pr-0");
            input.AddComponentParameter(3, "SelectedValue", Model.State);
            input.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
            input.CloseComponent();
        });

        AddEditor(builder, 5, () => Model.Zip, "fas fa-info-circle", TextInputFor(Model.Zip, value => Model.Zip = value));

        // Each phone input also gets Model.Country, read when the fragment runs, through
        // PhoneInputFor.
        AddEditor(builder, 6, () => Model.BusinessPhone, "fas fa-phone", PhoneInputFor(Model.BusinessPhone, value => Model.BusinessPhone = value));

        AddEditor(builder, 7, () => Model.Extension1, "fas fa-phone", TextInputFor(Model.Extension1, value => Model.Extension1 = value));

        AddEditor(builder, 8, () => Model.DirectPhone, "fas fa-phone", PhoneInputFor(Model.DirectPhone, value => Model.DirectPhone = value));

        AddEditor(builder, 9, () => Model.Extension2, "fas fa-phone", TextInputFor(Model.Extension2, value => Model.Extension2 = value));

        AddEditor(builder, 10, () => Model.MobilePhone, "fas fa-phone", PhoneInputFor(Model.MobilePhone, value => Model.MobilePhone = value));

        AddEditor(builder, 11, () => Model.FaxPhone, "fas fa-phone", PhoneInputFor(Model.FaxPhone, value => Model.FaxPhone = value));
    }

    /// <summary>
    /// Nests three layers: EditorWithLabelFor&lt;string&gt; bound to the field, a
    /// TrailingIconWrapper showing the icon, and the given input fragment inside it.
    /// </summary>
    private static void AddEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string iconClass, RenderFragment input)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(wrapper =>
        {
            wrapper.OpenComponent<TrailingIconWrapper>(0);
            wrapper.AddComponentParameter(1, "IconClass", iconClass);
            wrapper.AddComponentParameter(2, "ChildContent", input);
            wrapper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is captured when the fragment is created during BuildRenderTree. The callback uses
    /// this component as its receiver, so a ComponentBase receiver re-renders after the setter runs
    /// and the next render captures the new value.
    /// </summary>
    private RenderFragment TextInputFor(string value, Action<string> setter) => input =>
    {
        input.OpenComponent<TextInput<string>>(0);
        input.AddComponentParameter(1, "Value", value);
        input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
        input.CloseComponent();
    };

    private RenderFragment PhoneInputFor(string value, Action<string> setter) => input =>
    {
        input.OpenComponent<PhoneInputExt>(0);
        input.AddComponentParameter(1, "Country", Model.Country);
        input.AddComponentParameter(2, "class", PhoneInputClass);
        input.AddComponentParameter(3, "Value", value);
        input.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
        input.CloseComponent();
    };
}
