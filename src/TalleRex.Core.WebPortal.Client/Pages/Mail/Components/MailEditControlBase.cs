using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

/// <summary>
/// Base of the provider-specific mail editors that the mail edit pages load by type name: gives
/// them the enclosing form's EditContext and the css class that shows a field's validation state.
/// </summary>
public abstract class MailEditControlBase : ComponentBase
{
    [CascadingParameter] protected EditContext? EditContext { get; set; }

    /// <summary>
    /// The validation class of the field (e.g. "modified invalid"); empty outside a form.
    /// </summary>
    protected string InputClass<T>(Expression<Func<T>> field)
        => EditContext?.FieldCssClass(field) ?? string.Empty;
}
