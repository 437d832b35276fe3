/*
 * Runs a page that processes a payment for one payment profile, chosen by the record id in the
 * query string, using another of the same user's profiles picked from a dropdown. On
 * initialization it loads the target profile for the page caption and the user's profile list for
 * the dropdown. It then builds the PaymentModel that the form edits, copying UserId and RecordId
 * into it. Save validates the form and sends the model to the controller. On success, Save returns
 * to the same profile edit page that Back opens.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles;

[Authorize]
[Route("/account/ecommerce/payment-profiles/payment")]
[Layout(typeof(MainLayout))]
public partial class Payment
{

    private string _caption;
    private DropdownItem<int>[] _paymentProfiles;
    private PaymentModel _model;
    private EditForm _form;
    private bool _isLoading;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }


    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int RecordId { get; set; }



    [Inject]
    protected IEcommerceController EcommerceController { get; set; }
    [Inject]
    public NavigationManager NavigationManager { get; set; }
    [Inject]
    protected IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        PaymentProfileModel profile = await EcommerceController.GetCustomerPaymentProfile(UserId, RecordId);
        // This is null when the profile has no credit account, and GetTitle then shows the control
        // name alone.
        _caption = profile.CreditAccount?.CreditAccountName;

        PaymentProfileRow[] rows = await EcommerceController.GetCustomerPaymentProfiles(UserId);

        // Only profiles without a credit account are offered, and a null name shows as empty text.
        _paymentProfiles = rows
            .Where(o => o.CreditAccount == null)
            .Select(o => new DropdownItem<int>(o.Id, o.Name ?? string.Empty))
            .ToArray();

        // The first offered profile is preselected, and when none are offered PaymentProfileId
        // stays 0.
        _model = new PaymentModel
        {
            Id = RecordId,
            UserId = UserId,
            PaymentProfileId = _paymentProfiles.FirstOrDefault()?.Key ?? 0
        };
    }


    private void Back()
    {
        RedirectToSubscription();
    }

    private void RedirectToSubscription()
    {
        // This goes to the edit page of this record, with the id formatted in the invariant
        // culture so that 42 becomes "42" in any locale.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(
                Control.Ecommerce_PaymentProfilesEdit,
                UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                }));
    }

    private async Task Save()
    {
        // Save stops without calling the controller when validation fails or no model was built.
        if (!await _form?.Validate() || _model == null)
        {
            return;
        }

        // The flag is set before the call and cleared in finally, so the busy state ends on both
        // success and failure.
        _isLoading = true;

        try
        {
            await EcommerceController.ProcessPaymentProfilePayment(_model);
            // The redirect is reached only when processing did not throw; otherwise the error is
            // toasted and the user stays on the page.
            RedirectToSubscription();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }
    /// <summary>
    /// With caption "Card 1", GetTitle("Payment") returns "Payment - Card 1", and without a caption
    /// it returns "Payment".
    /// </summary>
    private string GetTitle(string controlName)
    {
        if (_caption == null)
        {
            return controlName;
        }
        return $"{controlName} - {_caption}";
    }

}
