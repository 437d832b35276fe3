/*
 * Shows and edits one user's agreement policy settings. On initialization the injected controller
 * fetches an AgreementPolicyUi into Model, with IsLoading raised around the call and any failure
 * shown as a toast. The render tree then passes Model, IsLoading, UserId and HandleSubmit to a
 * FormBase form, whose child content holds six labelled editors. Each editor writes its new value
 * straight back into a Model property. HandleSubmit, wired as the form's OnValidSubmit, sends the
 * edited Model back through the same controller. The static TypeInference helpers open each
 * generic component with its type argument taken from the call, then attach the named parameters
 * in order.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure
{
    /// <summary>
    /// Model, IsLoading and UserId used below come from ControlBase, and the generic argument makes
    /// Model an AgreementPolicyUi.
    /// </summary>
    public class AgreementPolicy : ControlBase<AgreementPolicyUi>
    {
        /// <summary>
        /// Used here only to pass to ErrorHelper.ToastError when loading the settings fails.
        /// </summary>
        [Inject] protected IJSRuntime Js { get; set; } = null!;
        /// <summary>
        /// Serves both the read in OnInitializedAsync and the write in HandleSubmit, keyed by the
        /// same UserId.
        /// </summary>
        [Inject] protected IAzureAgreementPolicyController AzureAgreementPolicyController { get; set; } = null!;

        /// <summary>
        /// The base initialization is awaited first, so whatever ControlBase prepares is in place
        /// before UserId is passed to the controller.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Set before the first await, so the render Blazor performs while the fetch is pending
            // already passes IsLoading = true to the form.
            IsLoading = true;

            try
            {
                // If the call throws, Model is not assigned and keeps whatever value it had
                // before.
                Model = await AzureAgreementPolicyController.GetAzureAgreementPolicySettings(UserId);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown: the user sees a toast and the component goes on
                // rendering with the old Model.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // The finally clears the flag on both success and failure; without it a failed
                // load would leave the form in its loading state.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Has no try/catch and does not touch IsLoading, so a failed save propagates out to
        /// whatever invoked the submit callback.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            await AzureAgreementPolicyController.SaveAzureAgreementPolicySettings(UserId, Model);
        }

        /// <summary>
        /// The integer arguments are sequence numbers that Blazor's diff uses to match frames
        /// between renders, so each must stay unique and fixed for its call site. The fields are
        /// laid out in this order: checkbox, two number inputs, date, and two HTML editors.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // HandleSubmit is wrapped in an EventCallback whose receiver is this, so the component
            // re-renders once the save completes. The EditContext handed to the child content is
            // not used by any of the editors.
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateFormBase_0<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AgreementPolicyUi>(__builder, 0, 1, Model, 2, IsLoading, 3, UserId, 4, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit), 5, (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
            // The For expression identifies the bound Model property to EditorWithLabelFor, and
            // the actual input goes in its ChildContent.
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_1<System.Boolean>(__builder2, 6, 7, (System.Linq.Expressions.Expression<System.Func<System.Boolean>>)(() => Model.SendAcceptanceToAdmin), 8, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(9);
                __builder3.AddComponentParameter(10, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(Model.SendAcceptanceToAdmin));
                // Two-way binding for the checkbox: the callback assigns the new value to
                // Model.SendAcceptanceToAdmin and, because its receiver is this, triggers a
                // re-render. The trailing current value only fixes the callback's type.
                __builder3.AddComponentParameter(11, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SendAcceptanceToAdmin = __value, Model.SendAcceptanceToAdmin))));
                __builder3.CloseComponent();
            }));
            // Literal whitespace between editors, kept as static markup with its own sequence
            // number.
            __builder2.AddMarkupContent(12, "\r\n    ");
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_2<System.Int32>(__builder2, 13, 14, (System.Linq.Expressions.Expression<System.Func<System.Int32>>)(() => Model.LimitOfShow), 15, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // Min 1 and Max 999999 are handed to NumberInput. For example, typing 5 sets
                // Model.LimitOfShow to 5 through the callback.
                global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateNumberInput_3<System.Int32>(__builder3, 16, 17, 1, 18, 999999, 19, Model.LimitOfShow, 20, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.LimitOfShow = __value, Model.LimitOfShow)));
            }));
            __builder2.AddMarkupContent(21, "\r\n    ");
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_4<System.Int32>(__builder2, 22, 23, (System.Linq.Expressions.Expression<System.Func<System.Int32>>)(() => Model.LimitOfShowTime), 24, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // Uses the same 1 to 999999 bounds as the field above, bound to LimitOfShowTime.
                global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateNumberInput_5<System.Int32>(__builder3, 25, 26, 1, 27, 999999, 28, Model.LimitOfShowTime, 29, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.LimitOfShowTime = __value, Model.LimitOfShowTime)));
            }));
            __builder2.AddMarkupContent(30, "\r\n    ");
            // The bound type is DateTime?, so a cleared date can be written back to
            // Model.MinimumSignaturesDate as null.
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_6<System.Nullable<System.DateTime>>(__builder2, 31, 32, (System.Linq.Expressions.Expression<System.Func<System.Nullable<System.DateTime>>>)(() => Model.MinimumSignaturesDate), 33, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(34);
                __builder3.AddComponentParameter(35, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(Model.MinimumSignaturesDate));
                // Assigns whatever DateInput reports, including null, with no further checking
                // here.
                __builder3.AddComponentParameter(36, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.MinimumSignaturesDate = __value, Model.MinimumSignaturesDate))));
                __builder3.CloseComponent();
            }));
            __builder2.AddMarkupContent(37, "\r\n    ");
            // The agreement text is edited as HTML in CustomizedHtmlEditor, and edits replace
            // Model.AgreementMessage as a whole string.
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_7<System.String>(__builder2, 38, 39, (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => Model.AgreementMessage), 40, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.CustomizedHtmlEditor>(41);
                __builder3.AddComponentParameter(42, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Model.AgreementMessage));
                __builder3.AddComponentParameter(43, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.AgreementMessage = __value, Model.AgreementMessage))));
                __builder3.CloseComponent();
            }));
            __builder2.AddMarkupContent(44, "\r\n    ");
            // Same binding pattern as the agreement message, applied to ThankYouMessage.
            global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy.TypeInference.CreateEditorWithLabelFor_8<System.String>(__builder2, 45, 46, (System.Linq.Expressions.Expression<System.Func<System.String>>)(() => Model.ThankYouMessage), 47, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.CustomizedHtmlEditor>(48);
                __builder3.AddComponentParameter(49, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Model.ThankYouMessage));
                __builder3.AddComponentParameter(50, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.ThankYouMessage = __value, Model.ThankYouMessage))));
                __builder3.CloseComponent();
            }));
            }));
        }
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.AgreementPolicy
{
    /// <summary>
    /// Each helper takes the builder and the component's own sequence number, followed by
    /// (sequence, value) pairs in parameter order. Values are typed object, so the matching to
    /// parameter names and types happens inside AddComponentParameter rather than at the call.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// TModel must derive from PolicyUiBase, and here it is AgreementPolicyUi. The argument
        /// order must stay Model, IsLoading, UserId, OnValidSubmit, ChildContent, matching the
        /// names attached below.
        /// </summary>
        public static void CreateFormBase_0<TModel>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3, int __seq4, global::System.Object __arg4) where TModel : global::TalleRex.Core.WebPortal.Dto.Settings.Policies.PolicyUiBase
        {
        // Every OpenComponent needs its CloseComponent, and parameters can only be attached
        // between the two.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.FormBase<TModel>>(seq);
        __builder.AddComponentParameter(__seq0, "Model", __arg0);
        __builder.AddComponentParameter(__seq1, "IsLoading", __arg1);
        __builder.AddComponentParameter(__seq2, "UserId", __arg2);
        __builder.AddComponentParameter(__seq3, "OnValidSubmit", __arg3);
        __builder.AddComponentParameter(__seq4, "ChildContent", __arg4);
        __builder.CloseComponent();
        }
        /// <summary>
        /// The EditorWithLabelFor helpers are identical apart from their suffix. TValue comes from
        /// the call: bool, int, DateTime? or string, matching the For expression.
        /// </summary>
        public static void CreateEditorWithLabelFor_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_6<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_7<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_8<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Both NumberInput helpers attach Min, Max, Value and ValueChanged in that order, with
        /// TValue set to int by the calls above.
        /// </summary>
        public static void CreateNumberInput_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.NumberInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Min", __arg0);
        __builder.AddComponentParameter(__seq1, "Max", __arg1);
        __builder.AddComponentParameter(__seq2, "Value", __arg2);
        __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
        __builder.CloseComponent();
        }
        public static void CreateNumberInput_5<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.NumberInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Min", __arg0);
        __builder.AddComponentParameter(__seq1, "Max", __arg1);
        __builder.AddComponentParameter(__seq2, "Value", __arg2);
        __builder.AddComponentParameter(__seq3, "ValueChanged", __arg3);
        __builder.CloseComponent();
        }
    }
}
