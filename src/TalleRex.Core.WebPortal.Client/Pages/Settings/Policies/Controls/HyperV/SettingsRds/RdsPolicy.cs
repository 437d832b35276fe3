/*
 * Loads a per-user settings model from the injected policies controller, shows it as a form of
 * collapsible panels, and saves edits back through the same controller. On initialization the
 * component flags itself as loading, runs the base initialization, fetches the model for UserId,
 * then clears the flag. Rendering always draws the tab strip, then either a spinner or the form.
 * Each panel binds a nullable enum dropdown, a Users/Administrators checkbox pair, or both, to
 * fields of Model through setter lambdas. A valid submit posts Model and replaces it with the
 * controller's result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds
{
    /// <summary>
    /// The generic argument of ControlBase fixes the Model type to SettingsRdsPolicy, the type the
    /// controller calls and the form both use.
    /// </summary>
    public class RdsPolicy : ControlBase<SettingsRdsPolicy>
    {
        [Inject]
        public IRdsPoliciesController RdsPoliciesController { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The flag is raised before any await, so a render that happens while the calls below
            // are pending draws the spinner rather than the form, which reads fields of Model.
            this.IsLoading = true;

            await base.OnInitializedAsync();

            // No try/finally surrounds the fetch, so if it throws, IsLoading stays true and the
            // spinner keeps showing.
            this.Model = await this.RdsPoliciesController.GetRdsPolicySettings(this.UserId);

            this.IsLoading = false;
        }

        protected override async Task HandleSubmit()
        {
            // The returned object replaces Model wholesale, so after a save the panels render from
            // the controller's copy rather than the edited one.
            this.Model = await this.RdsPoliciesController.SaveRdsPolicySettings(this.UserId, this.Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The tab strip sits outside the loading check, so it appears in both states, with
            // this page marked as the active tab.
            builder.OpenComponent<RdsTabs>(0);
            builder.AddComponentParameter(1, "ActiveTab", Tabs.RdsPolicy);
            builder.AddComponentParameter(2, "UserId", this.UserId);
            builder.CloseComponent();

            if (!this.IsLoading)
            {
                // The form branch uses sequence numbers 3 to 8 and the spinner branch uses 9, so
                // the renderer can tell the two branches apart when IsLoading flips.
                builder.OpenComponent<FormBase<SettingsRdsPolicy>>(3);
                builder.AddComponentParameter(4, "Model", this.Model);
                // Inside this branch IsLoading is always false, so the form always receives false
                // here.
                builder.AddComponentParameter(5, "IsLoading", this.IsLoading);
                builder.AddComponentParameter(6, "UserId", this.UserId);
                // HandleSubmit takes no arguments, so the EditContext that the form passes is
                // dropped. Passing this as the receiver makes the component re-render once the
                // save completes.
                builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(this.HandleSubmit)));
                // The form supplies its EditContext to RenderSettings, which ignores it and binds
                // straight to Model.
                builder.AddAttribute(8, "ChildContent", new RenderFragment<EditContext>(this.RenderSettings));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Spinner>(9);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The returned fragment reads Model only when it runs, so the panels always reflect the
        /// Model current at render time, not at the time the fragment was created.
        /// </summary>
        private RenderFragment RenderSettings(EditContext context)
        {
            return builder =>
            {
                // Panels appear in the order of these calls. Every panel except the last gets the
                // "mb-2" spacing class.
                this.AddPanel(builder, "LockScreenTimeout", "mb-2", panel =>
                {
                    // The dropdown gets its own "mb-2" so the checkbox group below it is spaced
                    // apart, whereas the threshold dropdown further down gets no class.
                    this.AddDropdown(panel, "mb-2", this.Model.LockScreenTimeout, value => this.Model.LockScreenTimeout = value);
                    this.AddFormGroup(panel, group => this.AddRoleCheckBoxes(group,
                        this.Model.LockScreenTimeoutUsers, value => this.Model.LockScreenTimeoutUsers = value,
                        this.Model.LockScreenTimeoutAdministrators, value => this.Model.LockScreenTimeoutAdministrators = value));
                });

                this.AddPanel(builder, "RemoveRunCommand", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.RemoveRunCommandUsers, value => this.Model.RemoveRunCommandUsers = value,
                    this.Model.RemoveRunCommandAdministrators, value => this.Model.RemoveRunCommandAdministrators = value));

                this.AddPanel(builder, "RemovePowershell", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.RemovePowershellUsers, value => this.Model.RemovePowershellUsers = value,
                    this.Model.RemovePowershellAdministrators, value => this.Model.RemovePowershellAdministrators = value));

                this.AddPanel(builder, "HideCDrive", "mb-2", panel =>
                {
                    this.AddDropdown(panel, "mb-2", this.Model.HideCDrive, value => this.Model.HideCDrive = value);
                    this.AddFormGroup(panel, group => this.AddRoleCheckBoxes(group,
                        this.Model.HideCDriveUsers, value => this.Model.HideCDriveUsers = value,
                        this.Model.HideCDriveAdministrators, value => this.Model.HideCDriveAdministrators = value));
                });

                this.AddPanel(builder, "RemoveShutdown", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.RemoveShutdownUsers, value => this.Model.RemoveShutdownUsers = value,
                    this.Model.RemoveShutdownAdministrators, value => this.Model.RemoveShutdownAdministrators = value));

                this.AddPanel(builder, "DisableTaskManager", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.DisableTaskManagerUsers, value => this.Model.DisableTaskManagerUsers = value,
                    this.Model.DisableTaskManagerAdministrators, value => this.Model.DisableTaskManagerAdministrators = value));

                this.AddPanel(builder, "ChangeDesktop", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.ChangeDesktopUsers, value => this.Model.ChangeDesktopUsers = value,
                    this.Model.ChangeDesktopAdministrators, value => this.Model.ChangeDesktopAdministrators = value));

                this.AddPanel(builder, "DisableScreenSaver", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.DisableScreenSaverUsers, value => this.Model.DisableScreenSaverUsers = value,
                    this.Model.DisableScreenSaverAdministrators, value => this.Model.DisableScreenSaverAdministrators = value));

                // This panel has only a dropdown and no Users/Administrators pair.
                this.AddPanel(builder, "DriveSpaceThreshold", "mb-2", panel =>
                    this.AddDropdown(panel, null, this.Model.DriveSpaceThreshold, value => this.Model.DriveSpaceThreshold = value));

                this.AddPanel(builder, "ViewSession", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.ViewSessionUsers, value => this.Model.ViewSessionUsers = value,
                    this.Model.ViewSessionAdministrators, value => this.Model.ViewSessionAdministrators = value));

                this.AddPanel(builder, "ControlSession", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.ControlSessionUsers, value => this.Model.ControlSessionUsers = value,
                    this.Model.ControlSessionAdministrators, value => this.Model.ControlSessionAdministrators = value));

                this.AddPanel(builder, "DisableCmd", "mb-2", panel => this.AddRoleCheckBoxes(panel,
                    this.Model.DisableCmdUsers, value => this.Model.DisableCmdUsers = value,
                    this.Model.DisableCmdAdministrators, value => this.Model.DisableCmdAdministrators = value));

                // Passing null here means no Class parameter is sent, so the last panel has no
                // bottom margin.
                this.AddPanel(builder, "RedirectDefaultPrinter", null, panel => this.AddRoleCheckBoxes(panel,
                    this.Model.RedirectDefaultPrinterUsers, value => this.Model.RedirectDefaultPrinterUsers = value,
                    this.Model.RedirectDefaultPrinterAdministrators, value => this.Model.RedirectDefaultPrinterAdministrators = value));
            };
        }

        /// <summary>
        /// Each panel gets thin layout and a header fragment that localizes headerKey for this
        /// component when the header renders. The caller's body fragment builds the panel content.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, string headerKey, string cssClass, RenderFragment body)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddComponentParameter(1, "ThinLayout", true);
            // A null cssClass skips the parameter entirely rather than passing null through.
            if (cssClass != null)
            {
                builder.AddComponentParameter(2, "Class", cssClass);
            }
            // The cast is needed because AddAttribute takes object, and a bare lambda has no type
            // on its own.
            builder.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(0, LocalizationHelper.Localize<RdsPolicy>(this, headerKey, null))));
            builder.AddAttribute(4, "Body", body);
            builder.CloseComponent();
        }

        private void AddFormGroup(RenderTreeBuilder builder, RenderFragment content)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// The struct and Enum constraints allow a nullable TEnum, so a dropdown can show a model
        /// field that has no value yet. Picking an item sends the chosen value to setValue, and
        /// because the callback targets this, the component re-renders afterward.
        /// </summary>
        private void AddDropdown<TEnum>(RenderTreeBuilder builder, string cssClass, TEnum? value, Action<TEnum?> setValue)
            where TEnum : struct, Enum
        {
            builder.OpenComponent<DropdownEnum<TEnum>>(0);
            if (cssClass != null)
            {
                builder.AddComponentParameter(1, "Class", cssClass);
            }
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TEnum?>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// Users is always rendered before Administrators. The literal space between them keeps the
        /// two inline checkboxes from running together.
        /// </summary>
        private void AddRoleCheckBoxes(RenderTreeBuilder builder, bool users, Action<bool> setUsers, bool administrators, Action<bool> setAdministrators)
        {
            this.AddCheckBox(builder, "Users", users, setUsers);
            builder.AddMarkupContent(5, " ");
            this.AddCheckBox(builder, "Administrators", administrators, setAdministrators);
        }

        /// <summary>
        /// "custom-control-inline" is the Bootstrap class that places the pair side by side. The
        /// label is localized for each key, and toggling the box calls setChecked with the new
        /// state, which writes it into Model.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, string labelKey, bool isChecked, Action<bool> setChecked)
        {
            builder.OpenComponent<CheckBox>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<RdsPolicy>(this, labelKey, null));
            builder.AddComponentParameter(2, "Class", "custom-control-inline");
            builder.AddComponentParameter(3, "Checked", isChecked);
            builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setChecked));
            builder.CloseComponent();
        }
    }
}
