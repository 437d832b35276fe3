/*
 * Builds a Blazor address form in code, with one labelled editor for each field whose flag is set
 * in VisibleFields. The phone and fax fields are added only when Model is an AddressWithPhonesUi.
 * Every field goes through AddField, which takes a field-specific callback that emits the actual
 * input. In view mode (ViewModeHelper.GetIsVw) that input is emitted bare; otherwise it sits
 * inside a TrailingIconWrapper. Each input writes edits back into Model through a ValueChanged
 * callback created on this component.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Client.Shared.Address
{
    public class AddressEditor : ComponentBase
    {
        /// <summary>
        /// Edited in place: every ValueChanged callback assigns straight into this object or, for
        /// phone fields, into the same object cast to AddressWithPhonesUi.
        /// </summary>
        [Parameter] public AddressUi Model { get; set; }

        [Parameter] public bool Disabled { get; set; } = false;

        /// <summary>
        /// Flags value; each field is rendered only if its flag is present, so combining flags
        /// selects several fields.
        /// </summary>
        [Parameter] public AddressFields VisibleFields { get; set; } = AddressFields.ALL;

        /// <summary>
        /// Cascaded from an ancestor; AddField reads it on every render to choose between the bare
        /// input and the icon-wrapped input.
        /// </summary>
        [CascadingParameter] public ViewMode ViewMode { get; set; }

        [Inject] private IconsService Icons { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no flags or a null Model, nothing at all is rendered, not even empty labels.
            if (VisibleFields.Equals(AddressFields.None) || Model == null)
                return;

            // Each field gets its own base sequence, 20 apart, because AddField and the input
            // builders use offsets up to base + 18.
            if (VisibleFields.HasFlag(AddressFields.Address))
                AddField(builder, 0, () => Model.Address, "address", IconUi.MapMarker,
                    (b, s, withIcon) => AddTextArea(b, s, Model.Address, value => Model.Address = value));

            if (VisibleFields.HasFlag(AddressFields.Address2))
                AddField(builder, 20, () => Model.Address2, "address-2", IconUi.MapMarker,
                    (b, s, withIcon) => AddTextArea(b, s, Model.Address2, value => Model.Address2 = value));

            if (VisibleFields.HasFlag(AddressFields.City))
                AddField(builder, 40, () => Model.City, "city", IconUi.Building,
                    (b, s, withIcon) => AddTextInput(b, s, Model.City, value => Model.City = value));

            if (VisibleFields.HasFlag(AddressFields.Country))
                AddField(builder, 60, () => Model.Country, "country", IconUi.Globe, AddCountrySelector);

            if (VisibleFields.HasFlag(AddressFields.State))
                AddField(builder, 80, () => Model.State, "state", IconUi.Globe, AddStateSelector);

            if (VisibleFields.HasFlag(AddressFields.ZipCode))
                AddField(builder, 100, () => Model.ZipCode, "zip-code", IconUi.Mailbox,
                    (b, s, withIcon) => AddTextInput(b, s, Model.ZipCode, value => Model.ZipCode = value));

            // A plain AddressUi yields null here, so the phone flags are ignored rather than
            // causing a failure.
            var phones = Model as AddressWithPhonesUi;
            if (phones == null)
                return;

            if (VisibleFields.HasFlag(AddressFields.PhoneNumber))
                AddField(builder, 120, () => phones.PhoneNumber, "phone-number", IconUi.Phone,
                    (b, s, withIcon) => AddPhoneInput(b, s, withIcon, phones.PhoneNumber, value => phones.PhoneNumber = value));

            if (VisibleFields.HasFlag(AddressFields.PhoneNumber2))
                AddField(builder, 140, () => phones.PhoneNumber2, "phone-number-2", IconUi.Phone,
                    (b, s, withIcon) => AddPhoneInput(b, s, withIcon, phones.PhoneNumber2, value => phones.PhoneNumber2 = value));

            if (VisibleFields.HasFlag(AddressFields.SecondaryPhone))
                AddField(builder, 160, () => phones.SecondaryPhone, "secondary-phone", IconUi.Phone,
                    (b, s, withIcon) => AddPhoneInput(b, s, withIcon, phones.SecondaryPhone, value => phones.SecondaryPhone = value));

            if (VisibleFields.HasFlag(AddressFields.Fax))
                AddField(builder, 180, () => phones.Fax, "fax", IconUi.Phone,
                    (b, s, withIcon) => AddPhoneInput(b, s, withIcon, phones.Fax, value => phones.Fax = value));
        }

        /// <summary>
        /// Emits an EditorWithLabelFor bound to the field expression and label key. Worked example
        /// for City at base 40: component 40, For 41, ForAttr 42, ChildContent 43, then either the
        /// bare input at 44 or the wrapper at 50, icon 51, child content 52 and the input starting
        /// at 53.
        /// </summary>
        private void AddField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string label,
            IconUi icon, Action<RenderTreeBuilder, int, bool> addInput)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "ForAttr", label);
            builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(content =>
            {
                // In view mode the input is emitted without the icon wrapper, and withIcon is
                // false so the selectors take full width.
                if (ViewModeHelper.GetIsVw(ViewMode))
                {
                    addInput(content, sequence + 4, false);
                    return;
                }

                content.OpenComponent<TrailingIconWrapper>(sequence + 10);
                // The icon's CSS class is resolved through the injected IconsService, always at
                // the small size.
                content.AddComponentParameter(sequence + 11, "IconClass", Icons.Class(icon, IconSize.Small));
                content.AddComponentParameter(sequence + 12, "ChildContent",
                    (RenderFragment)(inner => addInput(inner, sequence + 13, true)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void AddTextArea(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
        {
            builder.OpenComponent<TextAreaInput>(sequence);
            builder.AddComponentParameter(sequence + 1, "Disabled", Disabled);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            // Passing this as the receiver makes the edit re-render this component, so dependent
            // fields such as the state list refresh.
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
        {
            builder.OpenComponent<TextInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Disabled", Disabled);
            builder.AddComponentParameter(sequence + 2, "Value", value);
            builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        private void AddCountrySelector(RenderTreeBuilder builder, int sequence, bool withIcon)
        {
            builder.OpenComponent<CountrySelector>(sequence);
            // With an icon the selector uses w-auto so it shares the row with the trailing icon;
            // without one it fills the width.
            builder.AddComponentParameter(sequence + 1, "Class", withIcon ? "w-auto flex-fill" : "w-100 flex-fill");
            builder.AddComponentParameter(sequence + 2, "Disabled", Disabled);
            builder.AddComponentParameter(sequence + 3, "SelectedValue", Model.Country);
            builder.AddComponentParameter(sequence + 4, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.Country = value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Receives Model.Country as CountryCode, so the state choices follow whatever country is
        /// currently selected.
        /// </summary>
        private void AddStateSelector(RenderTreeBuilder builder, int sequence, bool withIcon)
        {
            builder.OpenComponent<StateSelector>(sequence);
            // Country is read at render time; after a country change the re-render passes the new
            // code to this selector.
            builder.AddComponentParameter(sequence + 1, "CountryCode", Model.Country);
            builder.AddComponentParameter(sequence + 2, "Class", withIcon ? "w-auto flex-fill pr-0" : "w-100 flex-fill pr-0");
            builder.AddComponentParameter(sequence + 3, "Disabled", Disabled);
            builder.AddComponentParameter(sequence + 4, "SelectedValue", Model.State);
            builder.AddComponentParameter(sequence + 5, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => Model.State = value));
            builder.CloseComponent();
        }

        private void AddPhoneInput(RenderTreeBuilder builder, int sequence, bool withIcon, string value, Action<string> setValue)
        {
            builder.OpenComponent<PhoneInputExt>(sequence);
            // The selected country is forwarded so the phone input can interpret numbers for that
            // country.
            builder.AddComponentParameter(sequence + 1, "Country", Model.Country);
            // Squares the right-hand corners only when the icon sits beside the input; otherwise
            // sequence + 2 stays unused, which is allowed because sequence numbers need not be
            // contiguous.
            if (withIcon)
                builder.AddComponentParameter(sequence + 2, "class", "border-bottom-right-radius-0 border-top-right-radius-0");
            builder.AddComponentParameter(sequence + 3, "Disabled", Disabled);
            builder.AddComponentParameter(sequence + 4, "Value", value);
            builder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }
    }
}
