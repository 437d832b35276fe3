using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>Shared base for components that participate in an <see cref="EditForm"/> model binding context.</summary>
public abstract class EditorComponentBase
    : ComponentBase
{

    #region Properties

    /// <summary>Gets or sets the identifier for the bound field, supplied by the hosting <see cref="EditForm"/>.</summary>
    [CascadingParameter]
    public FieldIdentifier? FieldIdentifier { get; set; }

    /// <summary>Gets or sets the surrounding <see cref="Microsoft.AspNetCore.Components.Forms.EditContext"/>.</summary>
    [CascadingParameter]
    public EditContext? EditContext { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>Notifies the hosting <see cref="EditForm"/> that the bound field's value has changed.</summary>
    protected void NotifyFieldChanged()
    {
        // Outside an EditForm neither cascade is supplied and this quietly does nothing; both must
        // be present to notify.
        if (FieldIdentifier.HasValue)
        {
            EditContext?.NotifyFieldChanged(FieldIdentifier.Value);
        }
    }

    #endregion Methods
}
