/*
 * Keeps a card-expiration text field and the bound model's month and year in step. When parameters
 * are set, the model's month and year are written into the text. When the user edits the field,
 * valid text is split back into the model fields, and anything else clears them.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components
{
    public partial class CreditCard
    {
        private string _expiration;
        [Parameter] public CustomerPaymentProfileCreditCardUi Model { get; set; }
        [Parameter] public EventCallback<CustomerPaymentProfileCreditCardUi> ModelChanged { get; set; }
        [Parameter] public bool Disabled { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Rebuilds the text only when a month is set, using the enum's underlying number
            // without zero padding, so a value of 3 with year 2027 shows as "3/2027".
            if (Model?.ExpirationDateMonth != null)
                _expiration = $"{(int)Model.ExpirationDateMonth.Value}/{Model.ExpirationDateYear}";
        }

        private void ExpirationChanged(string newVal)
        {
            // The raw text is kept first, so the field shows what was typed even when there is no
            // model.
            _expiration = newVal;

            if (Model == null)
                return;

            // The pattern is anchored, so the whole text must match; both parts are then read by
            // splitting on '/'.
            if (!string.IsNullOrEmpty(newVal) && Regex.IsMatch(newVal, "^(0[1-9]|1[0-2])/([0-9]{4})$"))
            {
                // Enum.TryParse also accepts numeric text, so "07/2027" gives the month whose
                // underlying value is 7 and the year 2027.
                Model.ExpirationDateMonth = Enum.TryParse<MonthCodeUi>(_expiration?.Split('/', StringSplitOptions.TrimEntries)[0], out var month) ? month : null;
                Model.ExpirationDateYear = int.TryParse(_expiration?.Split('/', StringSplitOptions.TrimEntries)[1], CultureInfo.InvariantCulture, out var year) ? year : 0;
            }
            else
            {
                // Rejected or empty text also blanks the field itself.
                Model.ExpirationDateMonth = null;
                Model.ExpirationDateYear = 0;
                _expiration = string.Empty;
            }
        }
    }
}
