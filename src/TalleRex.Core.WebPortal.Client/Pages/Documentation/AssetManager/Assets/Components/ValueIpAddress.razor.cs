/*
 * Shows a string-valued field in a MaskedInput set to its IP alias, passing the text through as is
 * with no parsing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueIpAddress : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MaskedInput>(0);
            builder.AddComponentParameter(1, "Value", Value);
            // Wraps the parent's own ValueChanged, so edits go straight to the parent and this
            // component keeps no local copy of the new text. The shown value changes only when the
            // parent passes a new Value back in.
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            builder.AddComponentParameter(3, "Alias", (MaskedInputAlias?)MaskedInputAlias.Ip);
            builder.AddComponentParameter(4, "Disabled", Disabled);
            builder.CloseComponent();
        }
    }
}
