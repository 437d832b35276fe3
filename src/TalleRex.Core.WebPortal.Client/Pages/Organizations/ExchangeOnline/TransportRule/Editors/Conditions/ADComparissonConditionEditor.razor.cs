/*
 * Edits a comparison condition made of an attribute and an operator, shown as two dropdowns inside
 * a ConditionContainer. Each value is two-way bound to the parent: ConditionAttribute with
 * ConditionAttributeChanged, and ConditionOperator with ConditionOperatorChanged. A dropdown
 * change goes through OnAttributeChanged or OnOperatorChanged, which store the new value, report
 * it to the parent and then call NotifyFieldChanged. The container's delete callback runs
 * DeleteConditionAsync, which clears and reports both values before raising ConditionDeleted. Both
 * values are nullable enums, so an unselected or deleted condition holds null rather than the
 * enum's first member.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions
{
    /// <summary>
    /// Page for editing the attribute comparison of a transport rule condition.
    /// </summary>
    public class ADComparasionConditionEditor<T> : ConditionEditorBase<T>
    {
        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public ExchangeOnlineTransportRuleAdComparisonAttribute? ConditionAttribute { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<ExchangeOnlineTransportRuleAdComparisonAttribute?> ConditionAttributeChanged { get; set; }

        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public ExchangeOnlineTransportRuleAdComparisonOperator? ConditionOperator { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<ExchangeOnlineTransportRuleAdComparisonOperator?> ConditionOperatorChanged { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // Only defers to the base class initialization; this editor prepares no state of its
            // own.
            await base.OnInitializedAsync();
        }

        /// <inheritdoc/>
        protected override async Task DeleteConditionAsync()
        {
            // The default of a nullable enum is null, so both fields end up empty. Clearing and
            // reporting come before ConditionDeleted, so the parent already holds null for both
            // when it handles the removal.
            ConditionAttribute = default;
            ConditionOperator = default;
            // If the parent bound no callback, InvokeAsync does nothing, so the editor still works
            // without two-way binding.
            await ConditionAttributeChanged.InvokeAsync(ConditionAttribute);
            await ConditionOperatorChanged.InvokeAsync(ConditionOperator);
            NotifyFieldChanged();
            await ConditionDeleted.InvokeAsync();
        }

        /// <summary>
        /// The value is stored locally before it is reported, so the next render of this component
        /// shows the new choice straight away.
        /// </summary>
        private async Task OnAttributeChanged(ExchangeOnlineTransportRuleAdComparisonAttribute? arg)
        {
            ConditionAttribute = arg;
            await ConditionAttributeChanged.InvokeAsync(ConditionAttribute);
            NotifyFieldChanged();
        }

        private async Task OnOperatorChanged(ExchangeOnlineTransportRuleAdComparisonOperator? arg)
        {
            ConditionOperator = arg;
            await ConditionOperatorChanged.InvokeAsync(ConditionOperator);
            NotifyFieldChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constants tied to each source position so that Blazor's diffing
            // can match frames between renders. They must stay literal and must not be computed at
            // run time. OnDelete hands DeleteConditionAsync to the container.
            builder.OpenComponent<ConditionContainer<T>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
            builder.AddComponentParameter(3, "Visible", Visible);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EditorWithLabel>(5);
                content.AddComponentParameter(6, "Label", LocalizationHelper.Localize(this, "ConditionAttribute", null));
                content.AddComponentParameter(7, "Class", "d-block w-100");
                content.AddAttribute(8, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<DropdownEnum<ExchangeOnlineTransportRuleAdComparisonAttribute>>(9);
                    // The dropdown gets the current nullable value, and its ValueChanged is routed
                    // to OnAttributeChanged rather than set directly, so the parent callback and
                    // NotifyFieldChanged run on every change.
                    editor.AddComponentParameter(10, "Value", ConditionAttribute);
                    editor.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleAdComparisonAttribute?>(this, OnAttributeChanged));
                    editor.CloseComponent();
                }));
                content.CloseComponent();

                // The operator field mirrors the attribute field, with its own label key and
                // handler. Both fields share the same full-width block class.
                content.OpenComponent<EditorWithLabel>(13);
                content.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "ConditionOperator", null));
                content.AddComponentParameter(15, "Class", "d-block w-100");
                content.AddAttribute(16, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<DropdownEnum<ExchangeOnlineTransportRuleAdComparisonOperator>>(17);
                    editor.AddComponentParameter(18, "Value", ConditionOperator);
                    editor.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleAdComparisonOperator?>(this, OnOperatorChanged));
                    editor.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
