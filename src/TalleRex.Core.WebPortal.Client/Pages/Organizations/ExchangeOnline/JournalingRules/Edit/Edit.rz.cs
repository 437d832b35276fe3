/*
 * Builds the edit page's markup as a render tree: an authorized route in the main layout, wrapped
 * in a page container whose spinner follows IsLoading and whose access check uses the rules-list
 * control with full access. Inside, a form bound to _model calls Update once it is valid, and it
 * shows a read-only name, a TLS checkbox, a TLS level radio group, the smart host editor and the
 * submit panel. Each render reads the current _model and IsLoading, so the code-behind's
 * StateHasChanged calls are what refresh the disabled states and the spinner.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules.Edit
{
    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/organizations/exchange-online/journaling-rules/edit")]
    public partial class Index : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// The integer arguments are fixed sequence numbers that let the renderer diff frames
        /// between renders; they must stay constant and in source order, so new elements need new
        /// numbers rather than reused ones.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EoJournalingRuleEdit);
            __builder.AddComponentParameter(2, "ShowSpinner", IsLoading);
            // Access is checked against the rules-list control, while Control names this edit page
            // itself.
            __builder.AddComponentParameter(3, "AccessControl", global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EoJournalingRules);
            __builder.AddComponentParameter(4, "Access", (global::TalleRex.Core.WebPortal.Components.AuthAccessType?)global::TalleRex.Core.WebPortal.Components.AuthAccessType.Full);
            __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(6);
                __builder2.AddComponentParameter(7, "Model", _model);
                __builder2.AddComponentParameter(8, "ValidationType", global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.FormValidationType.FormWithOneElementAtTime);
                // Update runs only after validation passes; the EditContext argument is dropped
                // because Update takes none.
                __builder2.AddComponentParameter(9, "OnValidSubmit", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.EditContext>(this, Update));
                __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(11);
                    // The For expression lets the label and the validation find the metadata for
                    // _model.Name.
                    __builder3.AddComponentParameter(12, "For", (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => _model.Name));
                    __builder3.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)(__builder4 => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TrailingIconWrapper>(14);
                        __builder4.AddComponentParameter(15, "IconClass", Icon.Class(global::TalleRex.Core.WebPortal.Dto.Common.IconUi.Required, global::TalleRex.Core.WebPortal.Dto.Common.IconSize.Lg));
                        __builder4.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(17);
                            // Read-only because the name is the key the rule was fetched by and is
                            // sent back with the update.
                            __builder5.AddComponentParameter(18, "ReadOnly", true);
                            __builder5.AddComponentParameter(19, "Value", _model.Name);
                            __builder5.AddComponentParameter(20, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.String>(this,
                                __value => _model.Name = __value, _model.Name)));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(21, "\r\n        ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(22);
                    __builder3.AddComponentParameter(23, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => _model.TlsAuthEnabled));
                    // Checked is read on every render; toggling writes TlsAuthEnabled, and the
                    // re-render after the event updates the disabled state of the radios below.
                    __builder3.AddComponentParameter(24, "Checked", _model.TlsAuthEnabled);
                    __builder3.AddComponentParameter(25, "CheckedChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::System.Boolean>(this,
                        __value => _model.TlsAuthEnabled = __value, _model.TlsAuthEnabled)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(26, "\r\n        ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(27);
                    __builder3.AddAttribute(28, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputRadioGroup<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>>(29);
                        __builder4.AddComponentParameter(30, "Value", _model.TlsAuthLevel);
                        __builder4.AddComponentParameter(31, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>(this,
                            __value => _model.TlsAuthLevel = __value, _model.TlsAuthLevel)));
                        // ValueExpression tells InputRadioGroup which field it edits in the form's
                        // EditContext; the input base class requires it when Value and
                        // ValueChanged are passed separately.
                        __builder4.AddComponentParameter(32, "ValueExpression", (global::System.Linq.Expressions.Expression<global::System.Func<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>>)(() => _model.TlsAuthLevel));
                        __builder4.AddAttribute(33, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputRadio<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>>(34);
                            __builder5.AddComponentParameter(35, "Value", global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi.EncryptionOnly);
                            __builder5.AddAttribute(36, "class", "mr-3 w-auto");
                            // Both radios are disabled whenever TLS auth is off, but TlsAuthLevel
                            // keeps its value and still goes to the controller as part of _model.
                            __builder5.AddAttribute(37, "disabled", !_model.TlsAuthEnabled);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(38, "\r\n                ");
                            __builder5.AddContent(39,
                                Loc["EncryptionOnly"]
                            );
                            __builder5.AddMarkupContent(40, "\r\n                <br>\r\n                ");
                            __builder5.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputRadio<global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi>>(41);
                            __builder5.AddComponentParameter(42, "Value", global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule.TlsAuthLevelUi.CertificateValidation);
                            __builder5.AddAttribute(43, "class", "mr-3 w-auto");
                            __builder5.AddAttribute(44, "disabled", !_model.TlsAuthEnabled);
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(45, "\r\n                ");
                            __builder5.AddContent(46,
                                Loc["CertificateValidation"]
                            );
                            __builder5.AddMarkupContent(47, "\r\n                <br>");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(48, "\r\n        ");
                    // The editor receives the same model instance, so its smart host edits land in
                    // _model directly; OnChange calls back to re-render and re-evaluate the save
                    // button.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.JournalingRules.SmartHostEditor>(49);
                    __builder3.AddComponentParameter(50, "Model", _model);
                    __builder3.AddComponentParameter(51, "OnChange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnSmartHostChanged));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(52, "\r\n        ");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel>(53);
                    __builder3.AddComponentParameter(54, "SaveAccess", (global::TalleRex.Core.WebPortal.Components.AuthAccessType?)global::TalleRex.Core.WebPortal.Components.AuthAccessType.Full);
                    // Only the save-and-exit and cancel-and-exit buttons are shown.
                    __builder3.AddComponentParameter(55, "ShowSaveButton", false);
                    // IsSaveButtonDisabled feeds the loading flag, so the button appears busy both
                    // while saving and when the list is empty, e.g. zero smart hosts makes it true
                    // even when IsLoading is false.
                    __builder3.AddComponentParameter(56, "IsSaveAndExitLoading", IsSaveButtonDisabled());
                    __builder3.AddComponentParameter(57, "ShowSaveAndExitButton", true);
                    __builder3.AddComponentParameter(58, "ShowCancelAndExitButton", true);
                    __builder3.AddComponentParameter(59, "ClearContainerStyle", true);
                    __builder3.AddComponentParameter(60, "OnCancelAndExitClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Cancel));
                    // The reference is set after the panel renders, and UpdateAsync reads
                    // IsSaveAndExitSubmit through it, which only works once this capture has run.
                    __builder3.AddComponentReferenceCapture(61, (__value) => {
                        _submitButtonsPanel = (global::TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel)__value;
                    }
                    );
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
