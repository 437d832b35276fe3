/*
 * Blazor code-behind for an address form section that adds a country-required check to a cascaded
 * EditContext. On initialization it creates a message store and subscribes to the context's
 * validation-requested and field-changed events. Validation adds a localized error when
 * IsAzureUser is true and the country is missing. Picking a country updates the model and notifies
 * the context, which clears that error, and disposal unsubscribes and clears the messages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class LocationAddress : IDisposable
    {
        [Parameter] public EventCallback<LocationAddressModel> ModelChanged { get; set; }
        [Parameter] public LocationAddressModel Model { get; set; } = new();
        [Parameter] public bool ExtensionPhoneVisible { get; set; } = true;
        [Parameter] public bool ExtensionPhone2Visible { get; set; } = true;
        [Parameter] public bool Address2Visible { get; set; } = false;
        [Parameter] public bool IsOnPremiseSyncEnabled { get; set; } = false;
        [Parameter] public bool IsAzureUser {  get; set; } = false;


        [CascadingParameter] public EditContext? CurrentEditContext { get; set; }
        private ValidationMessageStore? _messageStore;
        private EventHandler<ValidationRequestedEventArgs>? _validationRequestedHandler;
        private EventHandler<FieldChangedEventArgs>? _fieldChangedHandler;
        [Inject] private IStringLocalizer<OrgUserDetail> L { get; set; } = null!;
        [Inject] private IconsService I { get; set; } = null!;
        /// <summary>
        /// Reads messages from every store on the context for the Country field of Model, so errors
        /// added elsewhere for that field count as well.
        /// </summary>
        private bool IsCountryInvalid =>
            CurrentEditContext is not null && CurrentEditContext.GetValidationMessages(new FieldIdentifier(Model, nameof(LocationAddressModel.Country))).Any();
        protected override void OnInitialized()
        {
            if (CurrentEditContext is not null)
            {
                // Without a cascaded context no store is created, so Validate does nothing and
                // Dispose skips its cleanup.
                _messageStore = new ValidationMessageStore(CurrentEditContext);

                _validationRequestedHandler = (s, e) => Validate();
                // Only a Country change clears that field's messages, so the error disappears at
                // once instead of at the next submit; StateHasChanged re-renders so
                // IsCountryInvalid is read again.
                _fieldChangedHandler = (s, e) =>
                {
                    if (e.FieldIdentifier.FieldName == nameof(LocationAddressModel.Country))
                    {
                        _messageStore.Clear(e.FieldIdentifier);
                        StateHasChanged();
                    }
                };
                // The handlers are kept in fields so Dispose can remove the same delegate
                // instances, since a new lambda would not match and would leave the subscription
                // in place.
                CurrentEditContext.OnValidationRequested += _validationRequestedHandler;
                CurrentEditContext.OnFieldChanged += _fieldChangedHandler;
            }
        }
        private void Validate()
        {
            if (_messageStore is not null && IsAzureUser)
            {
                var id = new FieldIdentifier(Model, nameof(LocationAddressModel.Country));
                // Clearing before adding keeps repeated validation requests from stacking
                // duplicate messages.
                _messageStore.Clear(id);

                // A Country whose Code is "  " counts as missing, just like a null Country.
                if (Model.Country is null || string.IsNullOrWhiteSpace(Model.Country.Code))
                {
                    _messageStore.Add(id, L["CountryRequired"]);
                }
            }
        }
        private void OnCountryChanged(CountryUi country)
        {
            Model.Country = country;

            // Notificar validación si hay un context
            if (CurrentEditContext is not null)
            {
                // This raises the field-changed handler set up in OnInitialized, which removes the
                // country error.
                CurrentEditContext.NotifyFieldChanged(new FieldIdentifier(Model, nameof(LocationAddressModel.Country)));
            }
        }

        public void Dispose()
        {
            // importante para no dejar handlers colgados
            if (_messageStore is not null && CurrentEditContext is not null)
            {
                CurrentEditContext.OnValidationRequested -= _validationRequestedHandler;
                CurrentEditContext.OnFieldChanged -= _fieldChangedHandler;
                _messageStore.Clear();
                // Tells the form to re-render now that this component's messages are gone.
                CurrentEditContext.NotifyValidationStateChanged();
            }
        }

    }
}
