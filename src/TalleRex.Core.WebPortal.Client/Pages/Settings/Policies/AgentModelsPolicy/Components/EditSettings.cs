/*
 * Loads one agent model's settings for a user, shows them in an edit form, and saves them through
 * the injected IAgentModelsController. OnInitializedAsync fills Model, using a fresh default when
 * Id is 0 and otherwise fetching it by UserId and Id, while IsLoading makes BuildRenderTree show a
 * spinner instead of the form. Each form control gets the current Model value plus a change
 * callback that writes the edit back into Model, so Model always holds what the user has typed.
 * Submitting runs HandleSubmit, which adds or updates the record and reads the captured
 * ButtonsPanel to decide whether to navigate back to the list. The TypeInference helpers open the
 * generic form components so their TValue follows from the bound value's type.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components
{
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client.Helpers;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
    using TalleRex.Core.WebPortal.Components.FormGroups;
    using TalleRex.Core.WebPortal.Components.Helpers;
    using TalleRex.Core.WebPortal.Controllers.Settings;
    using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Url;

    /// <summary>
    /// Edit form for a single agent model, where an Id of 0 means a record that has not been saved
    /// yet.
    /// </summary>
    public class EditSettings : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The form is built only after loading has finished, so it never binds to a Model that
            // is still being fetched; until then the Spinner branch renders.
            if (!IsLoading)
            {
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
                __builder.AddComponentParameter(1, "Model", (object)Model);
                __builder.AddComponentParameter(2, "IsLoading", (bool)(IsLoading));
                __builder.AddComponentParameter(3, "Id", Id.ToString());
                // HandleSubmit is passed as the form's OnValidSubmit callback; it takes no
                // parameters, so the EditContext the form supplies is not used.
                __builder.AddComponentParameter(4, "OnValidSubmit", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.EditContext>(this, HandleSubmit));
                __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                    __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(6);
                    __builder2.AddAttribute(7, "Header", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(8, LocalizationHelper.Localize<EditSettings>(this, "Section_Header"));
                    }
                    ));
                    __builder2.AddAttribute(9, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The expression () => Model.Name tells the labelled wrapper which
                        // property it describes, while the TextInput gets the current value and a
                        // callback that stores edited text back into Model.Name.
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings.TypeInference.CreateEditorWithLabelFor_0<System.String>(__builder3, 10, 11, () => Model.Name, 12, (__builder4) => {
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings.TypeInference.CreateTextInput_1<System.String>(__builder4, 13, 14, Model.Name, 15, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, (__value) => Model.Name = __value));
                        }
                        );
                        __builder3.AddMarkupContent(16, "\r\n                ");
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings.TypeInference.CreateEditorWithLabelFor_2<System.String>(__builder3, 17, 18, () => Model.Description, 19, (__builder4) => {
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(20);
                            __builder4.AddComponentParameter(21, "Value", (object)Model.Description);
                            __builder4.AddComponentParameter(22, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, (__value) => Model.Description = __value));
                            __builder4.CloseComponent();
                        }
                        );
                        __builder3.AddMarkupContent(23, "\r\n                 ");
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(24);
                        __builder3.AddComponentParameter(25, "Label", LocalizationHelper.Localize<EditSettings>(this, "Type"));
                        __builder3.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<AgentModelType>>(27);
                            __builder4.AddComponentParameter(28, "Value", (object)Model.Type);
                            // The callback receives a nullable AgentModelType, so clearing the
                            // selection can leave Model.Type null, and then the Completion-only
                            // fields below are not shown.
                            __builder4.AddComponentParameter(29, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<AgentModelType>>(this, (__value) => Model.Type = __value));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                        // Provider, the reasoning checkbox and the reasoning level are rendered
                        // only for Completion models; switching Type hides them, but any values
                        // already in Model.Provider, IsReasoning or ReasoningLevel stay set
                        // because nothing here clears them.
                        if(Model.Type == AgentModelType.Completion)
                        {
                            __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(30);
                            __builder3.AddComponentParameter(31, "Label", LocalizationHelper.Localize<EditSettings>(this, "Provider"));
                            __builder3.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                                __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<AgentModelProvider>>(33);
                                __builder4.AddComponentParameter(34, "Value", (object)Model.Provider);
                                __builder4.AddComponentParameter(35, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<AgentModelProvider>>(this, (__value) => Model.Provider = __value));
                                __builder4.CloseComponent();
                            }
                            ));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(36, "\r\n                    ");
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings.TypeInference.CreateCheckBoxWithValidatorFor_3<System.Boolean>(__builder3, 37, 38, () => Model.IsReasoning, 39, Model.IsReasoning, 40, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, (__value) => Model.IsReasoning = __value));
                            // The reasoning level appears only while IsReasoning is ticked;
                            // unticking hides it without resetting the stored level.
                            if (Model.IsReasoning)
                            {
                                __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(41);
                                __builder3.AddComponentParameter(42, "Label", LocalizationHelper.Localize<EditSettings>(this, "ReasoningLevel"));
                                __builder3.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<AgentModelReasoningLevel>>(44);
                                    __builder4.AddComponentParameter(45, "Value", (object)Model.ReasoningLevel);
                                    __builder4.AddComponentParameter(46, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<AgentModelReasoningLevel>>(this, (__value) => Model.ReasoningLevel = __value));
                                    __builder4.CloseComponent();
                                }
                                ));
                                __builder3.CloseComponent();
                            }
                        }
                        // EndpointsList reports its edits as a whole array through
                        // AgentModelEndpointsChanged, and that array replaces
                        // Model.AgentModelEndpoints.
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings.TypeInference.CreateEditorWithLabelFor_4<AgentModelEndpoint[]>(__builder3, 47, 48, () => Model.AgentModelEndpoints, 49, (__builder4) => {
                            __builder4.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EndpointsList>(50);
                            __builder4.AddComponentParameter(51, "HideIfGridEmpty", (object)false);
                            __builder4.AddComponentParameter(52, "UserId", (object)UserId);
                            __builder4.AddComponentParameter(53, "AgentModelEndpoints", (object)Model.AgentModelEndpoints);
                            __builder4.AddComponentParameter(54, "AgentModelEndpointsChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint[]>(this, (__value) => Model.AgentModelEndpoints = __value));
                            __builder4.CloseComponent();
                        }
                        );
                        __builder3.AddMarkupContent(55, "\r\n                ");
                        __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel>(56);
                        __builder3.AddComponentParameter(57, "ShowSaveButton", (object)true);
                        __builder3.AddComponentParameter(58, "ShowSaveAndExitButton", (object)true);
                        __builder3.AddComponentParameter(59, "ShowCancelAndExitButton", (object)true);
                        // The two loading flags split IsUpdating by
                        // ButtonsPanel.IsSaveAndExitSubmit, so only the button that was pressed
                        // shows a spinner. On the first render ButtonsPanel is still null, but
                        // IsUpdating is false then, so the && short-circuits and the property is
                        // not read.
                        __builder3.AddComponentParameter(60, "IsSaveLoading", (object)(IsUpdating && !ButtonsPanel.IsSaveAndExitSubmit));
                        __builder3.AddComponentParameter(61, "OnCancelAndExitClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => GoBack()));
                        __builder3.AddComponentParameter(62, "IsSaveAndExitLoading", (object)(IsUpdating && ButtonsPanel.IsSaveAndExitSubmit));
                        // Stores the rendered panel instance in ButtonsPanel so HandleSubmit and
                        // the loading flags can tell which submit button was used.
                        __builder3.AddComponentReferenceCapture(63, (__value) => {
                            ButtonsPanel = (TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel)__value;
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
            else
            {
                // Shown for the whole of OnInitializedAsync, while IsLoading is true.
                __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(64);
                __builder.CloseComponent();
            }
        }

    /// <summary>
    /// Source of the get, add and update calls used by OnInitializedAsync and HandleSubmit.
    /// </summary>
    [Inject]
    protected IAgentModelsController AgentModelsController { get; set; }

    /// <summary>
    /// Used only for the localized load-failure message; save errors are shown without it.
    /// </summary>
    [Inject]
    private IStringLocalizer<AgentModelSettingsExt> Loc { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Parameter]
    public int Id { get; set; }

    [Parameter]
    public int UserId { get; set; }

    /// <summary>
    /// True only while OnInitializedAsync runs; it switches the render tree between the form and
    /// the spinner.
    /// </summary>
    public bool IsLoading { get; set; }

    /// <summary>
    /// True for the duration of HandleSubmit and drives the spinners on the save buttons.
    /// </summary>
    public bool IsUpdating { get; set; }

    /// <summary>
    /// Starts as an empty instance so Model is not null before OnInitializedAsync assigns it.
    /// </summary>
    public AgentModelSettingsExt Model { get; set; } = new AgentModelSettingsExt();

    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            // Id 0 means a new record: nothing is fetched and Model starts as a Completion model
            // with the AzureOpenAI provider.
            if (Id == 0)
            {
                Model = new AgentModelSettingsExt { Type = AgentModelType.Completion, Provider = AgentModelProvider.AzureOpenAI };
            }
            else
            {
                // An existing record is fetched by both UserId and Id.
                Model = await AgentModelsController.GetAgentModel(UserId, Id);
            }

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // If the fetch throws, the assignment above never happens, so Model keeps its earlier
            // empty instance and the user sees a toast with the localized message.
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"]);
        }
        finally
        {
            // Reset in finally so the form replaces the spinner whether loading succeeded or
            // failed.
            IsLoading = false;
        }
    }

    /// <summary>
    /// Returns to the agent models list page for the same UserId.
    /// </summary>
    private void GoBack()
    {
        this.NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AgentModelsPolicy, userId: UserId));
    }

    public async System.Threading.Tasks.Task HandleSubmit()
    {
        try
        {
            IsUpdating = true;

            // The spinner is disposed when the try block is left, including when an exception
            // sends control to the catch block.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (Model != null)
            {
                // A Completion model without a Provider is saved with AzureOpenAI; other types are
                // saved with whatever Provider they hold.
                if (Model.Type == AgentModelType.Completion)
                {
                    Model.Provider ??= AgentModelProvider.AzureOpenAI;
                }

                // Model.Id, not the Id parameter, decides between add and update. After an add,
                // the returned id is written to both Model.Id and Id, so pressing Save again
                // updates the same record instead of adding a second one.
                if (Model.Id == 0)
                {
                    Model.Id = await AgentModelsController.AddAgentModel(UserId, Model);
                    this.Id  = Model.Id;
                }
                else
                {
                    await AgentModelsController.UpdateAgentModel(UserId, Model);
                }

                // Save and exit navigates back before the success toast is shown; plain Save
                // leaves the user on the form.
                if (this.ButtonsPanel.IsSaveAndExitSubmit)
                {
                    this.GoBack();
                }

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            // Add or update failures are shown as a toast, and the finally block still clears
            // IsUpdating so the buttons stop loading.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            IsUpdating = false;
        }
    }

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, and null until the submit panel has
    /// rendered.
    /// </summary>
    public SubmitButtonsPanel ButtonsPanel;
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings
{
    /// <summary>
    /// Each helper opens one generic form component, with TValue taken from the arguments, for
    /// example AgentModelEndpoint[] for the endpoints editor. The caller supplies the sequence
    /// numbers, so every call site keeps its own fixed numbers across renders.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens EditorWithLabelFor&lt;TValue&gt; with the property expression as For and the inner
        /// editor as ChildContent.
        /// </summary>
        public static void CreateEditorWithLabelFor_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int __seq0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(__seq0);
        __builder.AddAttribute(__seq1, "For", __arg0);
        __builder.AddAttribute(__seq2, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Opens TextInput&lt;TValue&gt; with the current value and the callback that receives
        /// edited text.
        /// </summary>
        public static void CreateTextInput_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int __seq0, int __seq1, TValue __arg0, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(__seq0);
        __builder.AddAttribute(__seq1, "Value", __arg0);
        __builder.AddAttribute(__seq2, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same shape as CreateEditorWithLabelFor_0, used for the Description editor.
        /// </summary>
        public static void CreateEditorWithLabelFor_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int __seq0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(__seq0);
        __builder.AddAttribute(__seq1, "For", __arg0);
        __builder.AddAttribute(__seq2, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Opens CheckBoxWithValidatorFor&lt;TValue&gt;, passing the property expression as For and
        /// the value and change callback as Checked and CheckedChanged.
        /// </summary>
        public static void CreateCheckBoxWithValidatorFor_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int __seq0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq2, TValue __arg1, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxWithValidatorFor<TValue>>(__seq0);
        __builder.AddAttribute(__seq1, "For", __arg0);
        __builder.AddAttribute(__seq2, "Checked", __arg1);
        __builder.AddAttribute(__seq3, "CheckedChanged", __arg2);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same shape as CreateEditorWithLabelFor_0, used for the endpoints editor with TValue as
        /// AgentModelEndpoint[].
        /// </summary>
        public static void CreateEditorWithLabelFor_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int __seq0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(__seq0);
        __builder.AddAttribute(__seq1, "For", __arg0);
        __builder.AddAttribute(__seq2, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
    };
}
