/*
 * Blazor component that loads the scheduled-tasks parameters policy for the current user, shows it
 * in a form and saves it on valid submit. Initialization fetches the model from the policies
 * controller and then runs the base initialization. A failure shows a localized error toast, and
 * the loading flag is cleared either way. Rendering wraps five collapsible panels in a FormBase.
 * Each panel hosts a typed editor component bound to one sub-object of the model through getter
 * and setter delegates.
 */
#nullable disable
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters
{
    #region Usings

    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using global::TalleRex.Core.WebPortal.Client.Helpers;
    using global::TalleRex.Core.WebPortal.Components.FormControls;
    using global::TalleRex.Core.WebPortal.Controllers.Settings.Policies;
    using global::TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.JSInterop;

    #endregion Usings

    public class ScheduledTasksParametersPolicy : ControlBase<ScheduledTasksParametersPolicyUi>
    {
        #region Services

        [Inject] private IJSRuntime Js { get; set; }

        [Inject] private ITalleRexPoliciesController PoliciesController { get; set; }

        [Inject] private IStringLocalizer<ScheduledTasksParametersPolicy> L { get; set; }

        #endregion Services

        #region Overrides

        /// <summary>
        /// The base initialization runs only after the model has been assigned, and it is skipped
        /// entirely if the fetch throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            this.IsLoading = true;

            try
            {
                // Get
                this.Model = await this.PoliciesController.GetScheduledTasksParametersPolicySettings(this.UserId);

                // Init
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // Any exception from the fetch or from the base initialization lands here, so the
                // component stays alive with whatever Model it had before.
                await ErrorHelper.
                    ToastError(this.Js, ex, this.L["Failed on loading settings"], 5000);
            }
            finally
            {
                // This runs on success and on failure, so the form never stays stuck in the
                // loading state.
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// The edited model is replaced by the instance returned from the save call, so later
        /// renders show that result. Exceptions are not caught here; they propagate to whoever
        /// invokes the submit callback.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            // Save
            this.Model = await this.PoliciesController.SaveSchaduledTasksParametersPolicySettings(this.UserId, this.Model);
        }

        #endregion Overrides

        #region Rendering

        /// <summary>
        /// The render tree is built by hand with constant sequence numbers. Blazor's diffing
        /// matches frames by these numbers, so they must not be computed or reordered between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<ScheduledTasksParametersPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", this.Model);
            builder.AddComponentParameter(2, "IsLoading", this.IsLoading);
            builder.AddComponentParameter(3, "UserId", this.UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, this.HandleSubmit));
            // The EditContext argument is ignored, and every render yields a fragment that runs
            // BuildFormFields against this component's current Model.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => this.BuildFormFields));
            builder.CloseComponent();
        }

        /// <summary>
        /// Panels take the even sequence numbers 0 to 8, and the whitespace markup between them
        /// takes the odd ones. Adding a panel means continuing that pattern.
        /// </summary>
        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Sync AAD Users task parameters
            this.BuildTaskPanel<MosO365UsersSyncTaskParameters, MosO365UsersSyncTaskParametersUi>(
                builder, 0, "Sync AAD Users task parameters",
                () => this.Model.MosO365UsersSyncTaskParameters,
                value => this.Model.MosO365UsersSyncTaskParameters = value);

            builder.AddMarkupContent(1, "\r\n    ");

            // Repair OneDrive Shortcuts task parameters
            this.BuildTaskPanel<RepairSharepointOnlineOneDriveShortcutsTaskParams, RepairSharepointOnlineOneDriveShortcutsTaskParamsUi>(
                builder, 2, "Repair OneDrive Shortcuts task parameters",
                () => this.Model.RepairSharepointOnlineOneDriveShortcutsTaskParams,
                value => this.Model.RepairSharepointOnlineOneDriveShortcutsTaskParams = value);

            builder.AddMarkupContent(3, "\r\n    ");

            // Intune Sync task parameters
            this.BuildTaskPanel<IntuneSyncTaskParameters, IntuneSyncTaskParametersUi>(
                builder, 4, "Intune Sync task parameters",
                () => this.Model.IntuneSyncTaskParameters,
                value => this.Model.IntuneSyncTaskParameters = value);

            builder.AddMarkupContent(5, "\r\n    ");

            // Managed Devices Sync task parameters
            this.BuildTaskPanel<ManagedDevicesSyncTaskParameters, ManagedDevicesSyncTaskParametersUi>(
                builder, 6, "Managed Devices Sync task parameters",
                () => this.Model.ManagedDevicesSyncTaskParameters,
                value => this.Model.ManagedDevicesSyncTaskParameters = value);

            builder.AddMarkupContent(7, "\r\n    ");

            // Active User Roles Compliance Check task parameters
            this.BuildTaskPanel<ActiveUserRolesComplianceCheckTaskParams, ActiveUserRolesComplianceCheckTaskParamsUi>(
                builder, 8, "Active User Roles Compliance Check task parameters",
                () => this.Model.ActiveUserRolesComplianceCheckTaskParams,
                value => this.Model.ActiveUserRolesComplianceCheckTaskParams = value);
        }

        /// <summary>
        /// OpenRegion gives each panel its own sequence scope, so the inner numbers 0 to 3 can
        /// repeat across panels without colliding. TComponent is constrained only to IComponent. A
        /// component lacking Model or ModelChanged parameters of type TParameters fails when
        /// rendered, not at compile time.
        /// </summary>
        private void BuildTaskPanel<TComponent, TParameters>(
            RenderTreeBuilder builder,
            int sequence,
            string header,
            Func<TParameters> getParameters,
            Action<TParameters> setParameters)
            where TComponent : IComponent
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "BodyClass", "w-card-body ml-auto mr-auto");
            builder.AddAttribute(2, "Header", (RenderFragment)(headerBuilder =>
            {
                // The header text doubles as the localization key. If no translation exists, the
                // localizer returns the key, so the English text appears.
                headerBuilder.AddContent(0, this.L[header].Value);
            }));
            builder.AddAttribute(3, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<TComponent>(0);
                // The getter is invoked while the body renders, so it reads the Model sub-object
                // current at that moment. If loading failed and Model is null, this dereference
                // throws.
                bodyBuilder.AddComponentParameter(1, "Model", getParameters());
                // The editor's change notification writes the new sub-object back into Model.
                // Because the callback's receiver is this component, it also re-renders this
                // component.
                bodyBuilder.AddComponentParameter(2, "ModelChanged", EventCallback.Factory.Create<TParameters>(this, setParameters));
                bodyBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseRegion();
        }

        #endregion Rendering
    }
}
