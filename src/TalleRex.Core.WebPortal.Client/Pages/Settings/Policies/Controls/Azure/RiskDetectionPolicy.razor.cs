/*
 * Loads the risk-detection policy settings for UserId when the component initializes, shows them
 * in a FormBase form split into two collapsible panels, and saves them on a valid submit. Both
 * panels, RiskDetection and RiskSignin, receive the same Model and may replace it through
 * ModelChanged, so whatever Model holds at submit time is what gets saved. IsLoading is raised for
 * the fetch and lowered in a finally block. Load failures are not caught here, while save failures
 * are shown as a toast.
 */
#nullable disable
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure
{
    public class RiskDetectionPolicy : global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.ControlBase<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>
    {
        #region Methods

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // FormBase is handed Model, IsLoading and UserId from the base class, plus
            // HandleSubmit as OnValidSubmit. The factory fits the parameterless HandleSubmit into
            // the EventCallback<EditContext> slot by ignoring the EditContext, and the context
            // given to the child fragment is never read inside it.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.RiskDetectionPolicy.TypeInference.CreateFormBase_0(__builder, 0, 1, Model, 2, IsLoading, 3, UserId, 4, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit), 5, context =>
            (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(6);
                __builder2.AddComponentParameter(7, "BodyClass", "w-card-body ml-auto mr-auto");
                __builder2.AddAttribute(8, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The header text comes from the localizer by key; the standard
                    // IStringLocalizer returns the key itself when no translation is found, so the
                    // header would then read RiskDetectionPolicy.
                    __builder3.AddContent(9, L["RiskDetectionPolicy"]);
                }
                ));
                __builder2.AddAttribute(10, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.RiskDetection>(11);
                    __builder3.AddComponentParameter(12, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>(Model));
                    // ModelChanged assigns the child's value back to this.Model. With this
                    // component as receiver, Blazor re-renders it afterwards, so both panels get
                    // the new instance. TypeCheck only pins the argument's static type.
                    __builder3.AddComponentParameter(13, "ModelChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model = __value, Model))));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(15);
                __builder2.AddComponentParameter(16, "BodyClass", "w-card-body ml-auto mr-auto");
                __builder2.AddAttribute(17, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(18, L["RiskSigninPolicy"]);
                }
                ));
                __builder2.AddAttribute(19, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Gets the same Model and the same ModelChanged as the first panel, so the two
                    // panels edit one object and a single save covers both.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.RiskSignin>(20);
                    __builder3.AddComponentParameter(21, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>(Model));
                    __builder3.AddComponentParameter(22, "ModelChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model = __value, Model))));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            )
            );
        }

        protected async override System.Threading.Tasks.Task OnInitializedAsync()
        {
            // Set before the first await, so the render Blazor performs while OnInitializedAsync
            // is still pending sees the loading state.
            base.IsLoading = true;

            try
            {
                // Parameters, UserId included, are already assigned when OnInitializedAsync runs.
                // If this call throws, the finally block still clears IsLoading, but the exception
                // escapes and base.OnInitializedAsync is skipped.
                Model = await PolicyController.GetRiskDetectionPolicySettings(UserId);
            }
            finally
            {
                base.IsLoading = false;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs through OnValidSubmit. Any exception is turned into a toast through Js and not
        /// rethrown, so the form sees the submit complete, and Model is not reloaded after a
        /// successful save.
        /// </summary>
        protected async override System.Threading.Tasks.Task HandleSubmit()
        {
            try
            {
                await PolicyController.SaveRiskDetectionPolicySettings(UserId, Model);
            }
            catch (System.Exception e)
            {
                await global::TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, e);
            }
        }

        #endregion

        #region Properties

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private Microsoft.Extensions.Localization.IStringLocalizer<RiskDetectionPolicy> L { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private Microsoft.JSInterop.IJSRuntime Js { get; set; }
        /// <summary>
        /// Supplies both the load and the save call; both take UserId, so the same user's settings
        /// are read and written.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private global::TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure.IRiskDetectionPolicyController PolicyController { get; set; }
        #endregion
    }
}

namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure.RiskDetectionPolicy
{
    internal static class TypeInference
    {
        public static void CreateFormBase_0<TModel>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TModel __arg0, int __seq1, System.Boolean __arg1, int __seq2, global::System.Int32 __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Forms.EditContext> __arg3, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext> __arg4) where TModel : global::TalleRex.Core.WebPortal.Dto.Settings.Policies.PolicyUiBase
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.FormBase<TModel>>(seq);
        __builder.AddComponentParameter(__seq0, "Model", __arg0);
        __builder.AddComponentParameter(__seq1, "IsLoading", __arg1);
        __builder.AddComponentParameter(__seq2, "UserId", __arg2);
        __builder.AddAttribute(__seq3, "OnValidSubmit", __arg3);
        __builder.AddAttribute(__seq4, "ChildContent", __arg4);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
