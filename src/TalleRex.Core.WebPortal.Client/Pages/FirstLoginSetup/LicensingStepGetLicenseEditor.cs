/*
 * A first-login setup step that loads the current license and machine SID, then shows a form for
 * requesting a free license when none exists yet. OnInitializedAsync runs LoadData once. LoadData
 * fetches the license and checks for a master key, sends the user home when both exist, and
 * otherwise enables or disables the parent StepPanel's next button. It passes the fetched license
 * to OnLicenseUpdated. A valid form submit runs GetFreeLicense, which requests the license, reads
 * it back, notifies the parent and enables the next button. The render tree is built by hand
 * through RenderTreeBuilder rather than markup.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup;

public class LicensingStepGetLicenseEditor : ComponentBase
{
    [Inject] public IJSRuntime Js { get; set; }

    [Inject] public ISystemController SystemController { get; set; }

    [Inject] public IFirstSetupController FirstStepController { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// A loaded model whose Id is 0 counts as having no license, so the step stays blocked.
    /// </summary>
    private bool LicenseExists => _model is not null && _model.Id != 0;
    private const string PricingUrl = "https://licensing.example/pricing/";
    private bool _isLoading;
    /// <summary>
    /// Stays null until LoadData assigns it, and stays null if GetCurrentLicense throws, in which
    /// case only the spinner branch can render.
    /// </summary>
    private LicenseFileUi? _model;
    /// <summary>
    /// Fetched last in LoadData, so any earlier failure leaves it unset and the read-only SID box
    /// empty.
    /// </summary>
    private string _machineSID;
    /// <summary>
    /// Drives the submit button's IsLoading state while a free-license request is in flight.
    /// </summary>
    private bool _isGettingLicense;

    [Parameter] public EventCallback<LicenseFileUi?> OnLicenseUpdated { get; set; }
    /// <summary>
    /// Optional; every call through it is null-conditional, so without a panel the next-button
    /// toggling is silently skipped.
    /// </summary>
    [Parameter] public StepPanel<string>? StepPanelRef { get; set; }
    [Parameter] public bool Collapsed { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadData();
    }

    private async Task LoadData()
    {
        try
        {
            _isLoading = true;
            var license = await SystemController.GetCurrentLicense(true, false);
            // A missing license is replaced by an empty model so the form has something to bind
            // to, while the callback below still receives the original, possibly null, value.
            _model = license ?? new LicenseFileUi();
            var exists = await FirstStepController.MasterKeyExists();
            // A license plus an existing master key means setup is already done, so the user is
            // sent to the home page; the rest of the method still runs after NavigateTo.
            if (LicenseExists && exists)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index));
            }

            if (LicenseExists)
            {
                StepPanelRef?.EnableNextButton();
            }
            else
            {
                StepPanelRef?.DisableNextButton();
            }

            if (OnLicenseUpdated.HasDelegate)
            {
                await OnLicenseUpdated.InvokeAsync(license);
            }

            // Read after the parent is notified, so a failure in the callback also skips fetching
            // the SID.
            _machineSID = await SystemController.GetMachineSid();

        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the spinner is removed whether loading succeeded or failed.
            _isLoading = false;
        }
    }

    private async Task GetFreeLicense()
    {
        // Declared outside both try blocks so the outer finally can dispose it; it stays null if
        // ShowSpinner itself fails.
        GlobalSpinner? spinner = null;
        try
        {
            _isGettingLicense = true;
            spinner = await JsHelper.ShowSpinner(Js);
            // The inner try turns failures from the request, the re-read or the parent callback
            // into one localized error toast. The outer finally only handles the spinner.
            try
            {
                if (_model != null)
                {
                    await SystemController.RequestFreeLicense(_model);
                    // The license is re-read from the server after the request so the parent gets
                    // the stored result rather than the form data; _model itself is not replaced.
                    var license = await SystemController.GetCurrentLicense(true,false);
                    if (OnLicenseUpdated.HasDelegate)
                    {
                        await OnLicenseUpdated.InvokeAsync(license);
                    }
                    await JsHelper.ToastSuccess(Js,LocalizationHelper.Localize(this, "GetLicenseSuccess"),timeout:5000);
                    // Reached only when every step above succeeded, so a failed request leaves the
                    // next button as it was.
                    StepPanelRef?.EnableNextButton();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "GetLicenseError"),timeoutMs:5000);
            }
            finally
            {
                _isGettingLicense = false;
            }
          
        }
        finally
        {
            if (spinner is not null) await spinner.DisposeAsync();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // There is no return here, so the spinner and the panel render together when _model is
        // already set.
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
        }

        // On the first render, before LoadData finishes, nothing but the spinner is emitted.
        if (_model is null)
        {
            return;
        }

        builder.OpenComponent<CollapsedPanel>(1);
        builder.AddComponentParameter(2, "Collapsed", Collapsed);
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
            header.AddContent(0, LocalizationHelper.Localize(this, "GetLicenseHeader"))));
        builder.AddAttribute(4, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddContent(1, LocalizationHelper.Localize(this, "locGetLicenseForm"));
        builder.CloseElement();

        // The EditForm runs its validation first and calls GetFreeLicense only when the model is
        // valid.
        builder.OpenComponent<EditForm>(2);
        builder.AddComponentParameter(3, "Model", _model);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, GetFreeLicense));
        // The EditContext passed to the child content is ignored; fields bind straight to _model.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormFields));
        builder.CloseComponent();
    }

    private void BuildFormFields(RenderTreeBuilder builder)
    {
        // BuildRenderTree returns early when _model is null, so the null-forgiving operator holds
        // here.
        var model = _model!;

        // Each field gets a unique region sequence (0 to 9). The lambda expression lets the
        // labelled wrapper resolve the field's label and validation, and the setter writes edits
        // back into the model.
        AddEditor(builder, 0, () => model.Name, TextInputFor(model.Name, value => model.Name = value));
        AddEditor(builder, 1, () => model.CompanyName, TextInputFor(model.CompanyName, value => model.CompanyName = value));
        AddEditor(builder, 2, () => model.Email, TextInputFor(model.Email, value => model.Email = value));
        AddEditor(builder, 3, () => model.Address, TextInputFor(model.Address, value => model.Address = value));
        // Country uses a selector that emits a CountryUi instead of text; NameIsKey is passed as
        // true.
        AddEditor(builder, 4, () => model.Country, (RenderFragment)(editor =>
        {
            editor.OpenComponent<CountrySelector>(0);
            editor.AddComponentParameter(1, "NameIsKey", true);
            editor.AddComponentParameter(2, "Country", model.Country);
            editor.AddComponentParameter(3, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => model.Country = value));
            editor.CloseComponent();
        }));
        AddEditor(builder, 5, () => model.City, TextInputFor(model.City, value => model.City = value));
        AddEditor(builder, 6, () => model.State, TextInputFor(model.State, value => model.State = value));
        AddEditor(builder, 7, () => model.Phone, TextInputFor(model.Phone, value => model.Phone = value));
        AddEditor(builder, 8, () => model.Fax, TextInputFor(model.Fax, value => model.Fax = value));
        AddEditor(builder, 9, () => model.Website, TextInputFor(model.Website, value => model.Website = value));

        // The SID editor has no For expression or ValueChanged, so it shows the value without
        // binding it to the model.
        builder.OpenComponent<EditorWithLabel>(10);
        builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize(this, "YourMachineSID"));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            editor.AddComponentParameter(1, "Value", _machineSID);
            editor.AddComponentParameter(2, "ReadOnly", true);
            editor.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex");
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "d-flex flex-column mr-2");

        // As a Submit button it triggers the surrounding EditForm, and it shows a loading state
        // while _isGettingLicense is true.
        builder.OpenComponent<Button>(17);
        builder.AddComponentParameter(18, "Type", ButtonType.Submit);
        builder.AddComponentParameter(19, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(20, "IsLoading", _isGettingLicense);
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize(this, "GetFreeLicense"))));
        builder.CloseComponent();

        // Opens the pricing page in a new tab, so the user keeps the setup form.
        builder.OpenComponent<LinkButton>(22);
        builder.AddComponentParameter(23, "Url", PricingUrl);
        builder.AddComponentParameter(24, "Target", "_blank");
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize(this, "SeeFreeLicenseLimits"))));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each editor its own sequence space, so the fixed inner numbers 0 to 2 never
    /// collide across calls. Only the outer sequence must be unique in the caller.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is captured when the fragment is built, and each render rebuilds it. The
    /// EventCallback is bound to this component, so a change re-renders it with the updated model
    /// value.
    /// </summary>
    private RenderFragment TextInputFor(string value, Action<string> setValue) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };
}
