/*
 * Declares only parameters: a required Control value, spinner and loading flags, and optional
 * header and body fragments that the component receives from its parent.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components
{
    public partial class PasswordFormPage
    {
        [Parameter, EditorRequired]
        public Control Control { get; set; }

        [Parameter]
        public bool ShowSpinner { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public RenderFragment? HeaderContent { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }
    }
}
