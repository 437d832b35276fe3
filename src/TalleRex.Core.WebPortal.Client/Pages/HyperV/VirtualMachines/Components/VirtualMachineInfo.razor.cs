/*
 * Renders a read-only summary of a virtual machine model and shows a spinner while Model is null.
 * The values are grouped into collapsible panels for configuration, BIOS and DVD, and each panel
 * header is localized from its key. Helper methods emit disabled text inputs and check boxes. Each
 * gets an expression that points its label at a model property, while the displayed value is
 * passed separately, so the two can differ.
 */
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components
{
    public class VirtualMachineInfo : ComponentBase
    {
        [Parameter]
        public VirtualMachineUi Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing below reads Model, so this guard must come first.
            if (Model == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            AddPanel(builder, "Configuration", body =>
            {
                // The label still comes from the Generation property, but the displayed text is
                // its localized form rather than the raw value.
                AddReadOnlyField(body, () => Model.Generation, LocalizationHelper.Localize(Model.Generation, null));
                AddReadOnlyField(body, () => Model.CpuCores, Model.CpuCores);
                AddReadOnlyField(body, () => Model.RamSize, Model.RamSize);
                AddReadOnlyField(body, () => Model.HddSize, Model.HddSize);
                AddReadOnlyField(body, () => Model.VirtualHardDrivePath, Model.VirtualHardDrivePath);

                // The dynamic memory panel is nested inside the configuration body and appears
                // only when the model has dynamic memory settings.
                if (Model.DynamicMemory != null)
                {
                    AddPanel(body, "DynamicMemory", memory =>
                    {
                        AddCheckBox(memory, () => Model.DynamicMemory.Enabled, Model.DynamicMemory.Enabled);

                        // Minimum, maximum, buffer and priority are shown only when dynamic memory
                        // is enabled, so a disabled setting shows just the check box.
                        if (Model.DynamicMemory.Enabled)
                        {
                            AddReadOnlyField(memory, () => Model.DynamicMemory.Minimum, Model.DynamicMemory.Minimum);
                            AddReadOnlyField(memory, () => Model.DynamicMemory.Maximum, Model.DynamicMemory.Maximum);
                            AddReadOnlyField(memory, () => Model.DynamicMemory.Buffer, Model.DynamicMemory.Buffer);
                            AddReadOnlyField(memory, () => Model.DynamicMemory.Priority, Model.DynamicMemory.Priority);
                        }
                    });
                }
            });

            AddPanel(builder, "BIOS", body =>
            {
                AddCheckBox(body, () => Model.BootFromCd, Model.BootFromCd);
                AddCheckBox(body, () => Model.NumLockEnabled, Model.NumLockEnabled);
            });

            AddPanel(builder, "DVD", body =>
            {
                AddCheckBox(body, () => Model.DvdDriveInstalled, Model.DvdDriveInstalled);
            });
        }

        /// <summary>
        /// The header is wrapped in a fragment that writes the localized header text. The body is
        /// the caller's lambda, so its content is built only when the panel renders its body.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, string header, RenderFragment body)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(headerBuilder =>
                headerBuilder.AddContent(0, LocalizationHelper.Localize(this, header, null))));
            builder.AddAttribute(2, "Body", body);
            builder.CloseComponent();
        }

        /// <summary>
        /// TField is the type of the property in the expression and drives the label. TValue is the
        /// type of the value shown, and the two differ when a field is displayed in another form.
        /// </summary>
        private static void AddReadOnlyField<TField, TValue>(RenderTreeBuilder builder, Expression<Func<TField>> field, TValue value)
        {
            builder.OpenComponent<EditorWithLabelFor<TField>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<TValue>>(0);
                content.AddAttribute(1, "Value", value);
                content.AddAttribute(2, "Disabled", true);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The check box is always disabled, so it only reflects the value and never writes back to
        /// the model.
        /// </summary>
        private static void AddCheckBox(RenderTreeBuilder builder, Expression<Func<bool>> field, bool value)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "Disabled", true);
            builder.CloseComponent();
        }
    }
}
