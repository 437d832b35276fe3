/*
 * Picks the label for a custom-field editor: the DisplayName of the cascaded CustomFieldUi whose
 * CustomFieldId equals CustomFieldType when it is non-empty, otherwise the name EditorHelper
 * derives from the For expression.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared
{
    public partial class CustomFieldEditorFor : ComponentBase
    {
        [Parameter] public Expression<Func<string?>> For { get; set; } = null!;
        [Parameter] public RenderFragment? ChildContent { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter, EditorRequired] public CustomFieldType CustomFieldType { get; set; }
        [CascadingParameter] public CustomFieldUi[] CustomFields { get; set; } = null!;

        private string GetDisplayName()
        {
            // Array.Find yields the first match or null; CustomFields must be cascaded, because
            // Array.Find throws on a null array.
            var field = Array.Find(CustomFields, c => c.CustomFieldId == CustomFieldType);
            
            // A null or empty DisplayName falls back to the name derived from the For expression.
            if (field?.DisplayName is not null and not "")
                return field.DisplayName;

            return EditorHelper.GetDisplayName(For);
        }

        /// <summary>
        /// Applies the same non-empty test, so it is true exactly when GetDisplayName returns the
        /// custom name.
        /// </summary>
        private bool HasCustomDisplayName()
        {
            var field = Array.Find(CustomFields, c => c.CustomFieldId == CustomFieldType);
            return field?.DisplayName is not null and not "";
        }
    }
}
