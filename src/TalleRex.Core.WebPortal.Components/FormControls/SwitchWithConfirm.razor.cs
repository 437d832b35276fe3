using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// A switch that changes its value only after a JavaScript confirm dialog. If the user cancels,
    /// the switch reverts and nothing is raised.
    /// </summary>
    public class SwitchWithConfirm : ComponentBase
    {
        #region Fields

        /// <summary>
        /// Local copy of the value shown by the Switch, kept apart from Value so a toggle can be
        /// undone when the user cancels.
        /// </summary>
        private bool _displayValue;

        /// <summary>
        /// Incremented whenever the confirm is cancelled, causing the Switch to be recreated
        /// with the restored value. This avoids Radzen's internal _isRendered guard which
        /// prevents the checkbox DOM element from syncing on subsequent param-driven re-renders.
        /// </summary>
        private int _switchKey;

        #endregion

        #region Renders

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Switch>(0);
            __builder.AddComponentParameter(1, "Value", _displayValue);
            __builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<bool>(this, HandleSwitchChange));
            __builder.AddComponentParameter(3, "Disabled", Disabled);
            // Changing the key makes Blazor dispose the Switch and create a new one instead of
            // updating it in place.
            __builder.SetKey(_switchKey);
            __builder.CloseComponent();
        }

        #endregion

        #region Parameters

        [Parameter]
        public bool Value { get; set; }

        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }

        [Parameter]
        public EventCallback<bool> OnChanged { get; set; }

        [Parameter]
        public string ConfirmationIconClass { get; set; }

        [Parameter]
        public string ConfirmationTarget { get; set; } = string.Empty;

        [Parameter]
        public bool Disabled { get; set; }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Each parent render overwrites the local display value with Value, so the parent's value
        /// always wins.
        /// </summary>
        protected override void OnParametersSet()
        {
            _displayValue = Value;
        }

        #endregion

        #region Event Handlers

        private async Task HandleSwitchChange(bool newValue)
        {
            // The resource key ends in "true" or "false", chosen by the new state; its {0}
            // placeholder is filled with ConfirmationTarget.
            var message = string.Format(Localize.GetString("ConfirmationMsg_" + newValue.ToString().ToLower()), ConfirmationTarget);

            if (await JS.Confirm(message, ConfirmationIconClass))
            {
                // Value is updated locally, so the display stays consistent even if the parent
                // does not bind ValueChanged.
                Value = newValue;
                _displayValue = newValue;
                await ValueChanged.InvokeAsync(newValue);
                await OnChanged.InvokeAsync(newValue);
            }
            else
            {
                // Revert the display value back to the original.
                // Increment key to force Switch recreation with the restored value,
                // bypassing Radzen's internal _isRendered guard.
                _displayValue = Value;
                _switchKey++;
                StateHasChanged();
            }
        }

        #endregion

        #region Injected

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<SwitchWithConfirm> Localize { get; set; }

        #endregion
    }
}
