/*
 * Renders a collapsible credit settings panel for the user given by SelectedUserId and saves the
 * edited credit limit policy through the policies controller. On initialization it loads the
 * current user and decides whether the form is editable. It then builds the invoice term dropdown
 * items, fetches the policy and the user's current invoice term, and copies that term id into the
 * policy. The form appears only once the policy is loaded, and every input writes straight into
 * the shared _policy object, which Save sends as a whole. _isSaving drives the save button's
 * disabled and loading state while a save is running.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
#pragma warning disable CS0618
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
#pragma warning restore CS0618
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce
{
    public class CreditTab : ComponentBase
    {
        [Parameter] public int SelectedUserId { get; set; }
        [Inject] protected IEcommercePoliciesController EcommercePoliciesController { get; set; }
        [Inject] protected IEcommerceController EcommerceController { get; set; }
        [Inject] public AuthStateProvider AuthStateProvider { get; set; }
        [Inject] protected Microsoft.JSInterop.IJSRuntime Js { get; set; }
        
        /// <summary>
        /// Stays null until OnInitializedAsync loads it; while null, Save returns at once and the
        /// panel body renders nothing.
        /// </summary>
        private CreditLimitPolicyUi _policy;
        /// <summary>
        /// Kept for the read-only view, which shows this term's name when the dropdown is not
        /// offered.
        /// </summary>
        private InvoiceTermUi _term;
        private Select2Item[] _invoiceTerms;
        /// <summary>
        /// Worked out once during initialization, so a later role or permission change only takes
        /// effect when the component is initialized again.
        /// </summary>
        private bool _isFormEditable;
        private AuthUser _user;
        /// <summary>
        /// Set for the duration of Save and passed to the submit panel so the save button is
        /// disabled and shows loading meanwhile.
        /// </summary>
        private bool _isSaving;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The user's Role is read right after this call and again in the render tree, so
            // everything after this line needs a non-null user here.
            _user = await AuthStateProvider.GetCurrentUser();
            
            // The permission is a flags value, and HasFlag below tests only the Write bit, so a
            // value that also carries other bits still passes.
            var permission = AuthHelper.GetPermission(_user, PeerPerm.Ecommerce_CreditManagement);
            // Editing needs both an Administrator or Support role and Write on the credit tab
            // permission; any other role gets a read-only form even with the permission.
            _isFormEditable = (_user.Role == UserRoleUi.Administrator || _user.Role == UserRoleUi.Support) && 
                             permission.HasFlag(RoleAccessTypeUi.Write);
            
            // Get invoice terms for dropdown
            var terms = await EcommerceController.GetEcInvoiceTerms();
            // Each term becomes a dropdown item keyed by its id as invariant-culture text, so the
            // key does not depend on the browser culture; a term with id 30 gives the key "30"
            // plus its name.
            _invoiceTerms = terms.Select(x => new Select2Item(x.TermId.ToString(System.Globalization.CultureInfo.InvariantCulture), x.TermName)).ToArray();
            
            // Get credit limit policy
            _policy = await EcommercePoliciesController.GetCreditLimitPolicySettings(SelectedUserId);
            
            // Get current invoice term for display
            _term = await EcommerceController.GetEcUserInvoiceTerm(SelectedUserId);
            // Replaces whatever InvoiceTerms the policy came back with by the user's current term
            // id, so the dropdown starts on that term and a save sends it back unless the user
            // picks another.
            _policy.InvoiceTerms = _term.TermId;
        }

        /// <summary>
        /// Decides between the dropdown and plain text for the invoice term: it needs a loaded user
        /// whose invoice terms dropdown permission includes the Read bit.
        /// </summary>
        private bool IsInvoiceTermsChangeAllowed()
        {
            return _user != null &&
                   AuthHelper.GetPermission(_user, PeerPerm.EcommerceDdlInvoiceTerms)
                       .HasFlag(RoleAccessTypeUi.Read);
        }

        /// <summary>
        /// Runs as the form's valid-submit handler and sends the whole _policy, including
        /// InvoiceTerms and the test flags, for SelectedUserId. Success shows a toast, and an
        /// exception is shown as an error toast instead of being rethrown.
        /// </summary>
        private async Task Save()
        {
            if (_policy == null) return;
            // Set before the first await, so the re-render that Blazor runs when the handler first
            // yields already shows the button disabled.
            _isSaving = true;
            try
            {
                // await using disposes the spinner when the try block ends, so it is gone before
                // the error toast or the finally step runs.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await EcommercePoliciesController.SaveCreditLimitPolicySettings(SelectedUserId, _policy);
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Cleared in finally so the save button is enabled again after a failed save as
                // well as a successful one.
                _isSaving = false;
            }
        }

        /// <summary>
        /// The fixed numbers passed to each builder call are sequence ids that Blazor's diffing
        /// uses to match frames between renders, so each must stay unique and unchanged for its
        /// call.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CollapsedPanel>(0);
            __builder.AddComponentParameter(1, "Class", "mb-2");
            __builder.AddAttribute(2, "Header", (RenderFragment)((__builder2) => {
                __builder2.AddContent(3, LocalizationHelper.Localize<CreditTab>(this, "CreditSettings"));
            }));
            __builder.AddAttribute(4, "Body", (RenderFragment)((__builder2) => {
                // Until initialization has loaded the policy, only the panel header shows.
                if (_policy != null)
                {
                    __builder2.OpenComponent<EditForm>(5);
                    __builder2.AddComponentParameter(6, "Model", _policy);
                    __builder2.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, Save));
                    __builder2.AddAttribute(8, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                        __builder3.OpenComponent<CheckBoxFor<bool>>(9);
                        __builder3.AddComponentParameter(10, "For", (Expression<Func<bool>>)(() => _policy.Enabled));
                        // The main policy inputs are disabled whenever the user lacks edit rights
                        // as worked out in OnInitializedAsync.
                        __builder3.AddComponentParameter(11, "Disabled", !_isFormEditable);
                        __builder3.AddComponentParameter(12, "Value", _policy.Enabled);
                        __builder3.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _policy.Enabled = value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(14, "\r\n                ");
                        __builder3.OpenComponent<CheckBoxFor<bool>>(15);
                        __builder3.AddComponentParameter(16, "For", (Expression<Func<bool>>)(() => _policy.UseTestEnvironment));
                        // The test environment flag uses its own rule: only an Administrator may
                        // change it, whatever _isFormEditable says.
                        __builder3.AddComponentParameter(17, "Disabled", _user.Role != UserRoleUi.Administrator);
                        __builder3.AddComponentParameter(18, "Value", _policy.UseTestEnvironment);
                        __builder3.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _policy.UseTestEnvironment = value));
                        __builder3.CloseComponent();
                        // Credit limit and automatic suspension appear only while the policy is
                        // enabled; unticking hides them but leaves their values in _policy, so
                        // they are still sent on save.
                        if (_policy.Enabled)
                        {
                            __builder3.OpenComponent<EditorWithLabelFor<decimal>>(20);
                            __builder3.AddComponentParameter(21, "For", (Expression<Func<decimal>>)(() => _policy.CreditLimit));
                            __builder3.AddAttribute(22, "ChildContent", (RenderFragment)((__builder4) => {
                                __builder4.OpenComponent<NumberInput<decimal>>(23);
                                __builder4.AddComponentParameter(24, "Disabled", !_isFormEditable);
                                __builder4.AddComponentParameter(25, "Value", _policy.CreditLimit);
                                __builder4.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => _policy.CreditLimit = value));
                                __builder4.CloseComponent();
                            }));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(27, "\r\n                    ");
                            __builder3.OpenComponent<CheckBoxFor<bool>>(28);
                            __builder3.AddComponentParameter(29, "For", (Expression<Func<bool>>)(() => _policy.AutomaticallySuspendSubscriptions));
                            __builder3.AddComponentParameter(30, "Disabled", !_isFormEditable);
                            __builder3.AddComponentParameter(31, "Value", _policy.AutomaticallySuspendSubscriptions);
                            __builder3.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _policy.AutomaticallySuspendSubscriptions = value));
                            __builder3.CloseComponent();
                        }
                        __builder3.OpenComponent<EditorWithLabelFor<int>>(33);
                        __builder3.AddComponentParameter(34, "For", (Expression<Func<int>>)(() => _policy.InvoiceTerms));
                        __builder3.AddAttribute(35, "ChildContent", (RenderFragment)((__builder4) => {
                            // Re-evaluated on every render, so the choice between dropdown and
                            // text follows the current _user.
                            if (IsInvoiceTermsChangeAllowed())
                            {
                                __builder4.OpenComponent<Select2<Select2Item, int>>(36);
                                __builder4.AddComponentParameter(37, "AllowClear", false);
                                __builder4.AddComponentParameter(38, "Items", _invoiceTerms);
                                __builder4.AddComponentParameter(39, "SelectedValue", _policy.InvoiceTerms);
                                __builder4.AddComponentParameter(40, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _policy.InvoiceTerms = value));
                                __builder4.CloseComponent();
                            }
                            else
                            {
                                // Falls back to the loaded term's name as plain text; the
                                // null-conditional renders nothing if _term is null.
                                __builder4.AddContent(41, _term?.TermName);
                            }
                        }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(42, "\r\n                ");
                        __builder3.OpenComponent<CheckBoxFor<bool>>(43);
                        __builder3.AddComponentParameter(44, "For", (Expression<Func<bool>>)(() => _policy.DomainRegistrarInTestMode));
                        __builder3.AddComponentParameter(45, "Value", _policy.DomainRegistrarInTestMode);
                        __builder3.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _policy.DomainRegistrarInTestMode = value));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(47, "\r\n                \r\n                ");
                        __builder3.OpenComponent<SubmitButtonsPanel>(48);
                        __builder3.AddComponentParameter(49, "SaveButtonText", LocalizationHelper.Localize<CreditTab>(this, "SaveChanges"));
                        __builder3.AddComponentParameter(50, "ShowSaveButton", true);
                        // Both the disabled and the loading state follow _isSaving, which blocks a
                        // second submit while a save is running.
                        __builder3.AddComponentParameter(51, "IsSaveButtonDisabled", _isSaving);
                        __builder3.AddComponentParameter(52, "IsSaveLoading", _isSaving);
                        __builder3.AddComponentParameter(53, "ClearContainerStyle", true);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
    }
}
