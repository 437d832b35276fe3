/*
 * Edits a yes/no condition as one CheckBox inside a ConditionContainer, with Checked two-way bound
 * to the parent through CheckedChanged. Ticking the box goes through OnCheckedChanged, and the
 * container's delete callback runs DeleteConditionAsync. Both store the value, report it and call
 * NotifyFieldChanged, and deletion then also raises ConditionDeleted.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions
{
    /// <summary>
    /// Page for editing the yes/no value of a transport rule condition.
    /// </summary>
    public class BoolConditionEditor<T> : ConditionEditorBase<T>
    {
        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public bool Checked { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<bool> CheckedChanged { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // Only defers to the base initialization; there is no state here to prepare.
            await base.OnInitializedAsync();
        }

        /// <inheritdoc/>
        protected override async Task DeleteConditionAsync()
        {
            // Deletion sets the value to false, which is the same as an unticked box. The parent
            // can therefore tell a removed condition apart only through ConditionDeleted, which
            // fires after false has been reported.
            Checked = false;
            await CheckedChanged.InvokeAsync(Checked);
            NotifyFieldChanged();
            await ConditionDeleted.InvokeAsync();
        }

        private async Task OnCheckedChanged(bool arg)
        {
            // The value is stored before it is reported, so this component's next render matches
            // the click.
            Checked = arg;
            await CheckedChanged.InvokeAsync(Checked);
            NotifyFieldChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConditionContainer<T>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
            builder.AddComponentParameter(3, "Visible", Visible);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CheckBox>(5);
                content.AddComponentParameter(6, "Checked", Checked);
                content.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnCheckedChanged));
                content.AddComponentParameter(8, "Class", "w-100");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
