/*
 * Renders a visible MessageBox holding one error message whose text is the localized HasNoAccess
 * resource, with no details panel because neither an exception nor an extended message is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.MessageBox
{
    /// <summary>
    /// 
    /// </summary>
    public class HasNoAccess : ComponentBase
    {

        [Inject]
        IStringLocalizer<HasNoAccess> Loc { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MessageBox>(0);
            builder.AddComponentParameter(1, nameof(MessageBox.Visible), true);
            // The array is built anew on every render, but MessageBox copies DefaultMessages into
            // its own Messages only when it initializes.
            builder.AddComponentParameter(2, nameof(MessageBox.DefaultMessages), new MessageBoxMessage[]
            {
                new MessageBoxMessage()
                {
                    Message = Loc["HasNoAccess"],
                    Type = MessageBoxType.Error
                }
            });
            builder.CloseComponent();
        }

    }

}
