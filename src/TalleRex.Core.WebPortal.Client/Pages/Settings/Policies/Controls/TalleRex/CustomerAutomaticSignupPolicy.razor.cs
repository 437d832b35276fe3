/*
 * Edits the customer automatic signup policy. On initialization it fetches the policy settings and
 * then the list of hosting plans, renders them in a form inside a collapsible panel, and saves on
 * valid submit, replacing Model with the returned value. The panel body holds an enable checkbox
 * with a note that names the self-create endpoint, a clearable hosting plan dropdown fed from the
 * fetched list, and two HTML editors. Each control writes straight into Model through its change
 * callback, so the submitted object is the same one the controls edit.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class CustomerAutomaticSignupPolicy : ControlBase<CustomerAutomaticSignupPolicyUi>
    {
        /// <summary>
        /// Relative endpoint path that is inserted into the localized note under the enable
        /// checkbox; this component only displays it and never calls it.
        /// </summary>
        private const string _customerSelfCreateUrl = "/api/Customers/Create";
        
        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }
        [Inject] protected IConfiguration Configuration { get; set; }
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        
        private string CustomerSelfCreateUrl => _customerSelfCreateUrl;

        /// <summary>
        /// Starts as an empty list, so the dropdown renders with no items before loading finishes
        /// or if loading fails.
        /// </summary>
        private IEnumerable<KeyValueUi> _hostingPlans = new List<KeyValueUi>();

        private Select2Item[] HostingPlans
        {
            // Builds a new array on every access, which happens on each render of the dropdown;
            // each key/value pair becomes one Select2Item, with Key and Value passed in that
            // order.
            get => _hostingPlans.Select(x => new Select2Item(x.Key, x.Value)).ToArray();
        }

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            
            try
            {
                // The two fetches run one after the other; if the settings call throws, the
                // hosting plans are never requested and the list stays empty.
                Model = await PoliciesController.GetCustomerAutomaticSignupPolicySettings(UserId);
                _hostingPlans = await PoliciesController.GetHostingPlans(UserId, false);
            
                // Reached only when both fetches succeed.
                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                // Cleared in finally, so a failed load also leaves the loading state.
                IsLoading = false;
            }
        }
        
        protected override async Task HandleSubmit()
        {
            // The saved result replaces Model; exceptions are not caught here and propagate to the
            // OnValidSubmit caller.
            Model = await PoliciesController.SaveCustomerAutomaticSignupPolicySettings(UserId, Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<CustomerAutomaticSignupPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is ignored; RenderForm produces the same content on every
            // render.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(6);
            builder.AddAttribute(7, "Header", (RenderFragment)(header =>
                header.AddContent(8, LocalizationHelper.Localize(this, "Section_Header"))));
            // The body is passed as a method group, and RenderBody reads the current Model each
            // time the panel renders it.
            builder.AddAttribute(9, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenComponent<FormGroup>(10);
            body.AddAttribute(11, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<CheckBox>(12);
                group.AddComponentParameter(13, "Label", LocalizationHelper.Localize<CustomerAutomaticSignupPolicyUi>("PolicyEnabled"));
                // Checked is read from Model and CheckedChanged writes the new value back, which
                // gives two-way binding without @bind.
                group.AddComponentParameter(14, "Checked", Model.PolicyEnabled);
                group.AddComponentParameter(15, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.PolicyEnabled = value));
                group.CloseComponent();

                group.OpenElement(17, "small");
                group.AddAttribute(18, "class", "row col-auto");
                group.OpenElement(19, "label");
                // The localized note is used as a format string, with the URL as argument {0}; a
                // note without a placeholder simply omits the URL, while a higher format index
                // such as {1} would make string.Format throw.
                group.AddContent(20, string.Format(LocalizationHelper.Localize(this, "Note_PolicyEnabled"), CustomerSelfCreateUrl));
                group.CloseElement();
                group.CloseElement();
            }));
            body.CloseComponent();

            body.OpenComponent<EditorWithLabelFor<string>>(22);
            // The For expression identifies Model.DefaultHostingPlan as the property this labelled
            // wrapper belongs to.
            body.AddComponentParameter(23, "For", (Expression<Func<string>>)(() => Model.DefaultHostingPlan));
            body.AddComponentParameter(24, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<Select2<Select2Item, string>>(25);
                editor.AddComponentParameter(26, "Items", HostingPlans);
                // AllowClear together with the placeholder lets the user remove the selection;
                // whatever value the dropdown then emits is stored in DefaultHostingPlan by the
                // callback below.
                editor.AddComponentParameter(27, "AllowClear", true);
                editor.AddComponentParameter(28, "PlaceHolder", LocalizationHelper.Localize(this, "Placeholder_NoDefaultPlan"));
                editor.AddComponentParameter(29, "SelectedValue", Model.DefaultHostingPlan);
                editor.AddComponentParameter(30, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.DefaultHostingPlan = value));
                editor.CloseComponent();
            }));
            body.CloseComponent();

            body.OpenComponent<EditorWithLabelFor<string>>(32);
            body.AddComponentParameter(33, "For", (Expression<Func<string>>)(() => Model.ThankYouMessage));
            body.AddComponentParameter(34, "ChildContent", (RenderFragment)(editor =>
            {
                // ThankYouMessage and CreateCustomerTitle are both edited as HTML content with the
                // same Value/ValueChanged pairing used by the other controls.
                editor.OpenComponent<CustomizedHtmlEditor>(35);
                editor.AddComponentParameter(36, "Value", Model.ThankYouMessage);
                editor.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ThankYouMessage = value));
                editor.CloseComponent();
            }));
            body.CloseComponent();

            // Sequence numbers within RenderBody are distinct fixed literals; gaps between them
            // are allowed, but reusing one for a different frame would disturb render diffing.
            body.OpenComponent<EditorWithLabelFor<string>>(39);
            body.AddComponentParameter(40, "For", (Expression<Func<string>>)(() => Model.CreateCustomerTitle));
            body.AddComponentParameter(41, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<CustomizedHtmlEditor>(42);
                editor.AddComponentParameter(43, "Value", Model.CreateCustomerTitle);
                editor.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.CreateCustomerTitle = value));
                editor.CloseComponent();
            }));
            body.CloseComponent();
        }
    }
}
