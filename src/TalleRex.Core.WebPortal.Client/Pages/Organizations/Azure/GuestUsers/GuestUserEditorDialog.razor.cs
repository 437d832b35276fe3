/*
 * Declares the parameters a parent passes in: a CSS class string and nested child content.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers
{
    public partial class GuestUserEditorDialog : ComponentBase
    {
        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
    }
}
