/*
 * Wraps ValidationSummary in a container that gains a "has-errors" class while the cascaded
 * EditContext holds any validation messages. OnParametersSet subscribes to that context's
 * OnValidationStateChanged and remembers it in _subscribed, so a change of context moves the
 * handler. Both OnParametersSet and the handler recompute _hasErrors. Dispose removes the handler
 * from the last context.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CustomValidationSummary : ComponentBase, IDisposable
{

    #region Properties

    [CascadingParameter]
    private EditContext? CurrentEditContext { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-validation-container " + (_hasErrors ? "has-errors" : ""));
        builder.OpenComponent<ValidationSummary>(3);
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        // Reference comparison catches a replaced EditContext instance. The handler is detached
        // from the old context before being attached to the new one, so events from the old
        // context no longer arrive.
        if (!ReferenceEquals(_subscribed, CurrentEditContext))
        {
            if (_subscribed is not null)
                _subscribed.OnValidationStateChanged -= HandleValidationStateChanged;

            _subscribed = CurrentEditContext;

            if (_subscribed is not null)
                _subscribed.OnValidationStateChanged += HandleValidationStateChanged;
        }

        // Recomputed on every parameter set, even for the same context. A null context yields
        // false.
        _hasErrors = CurrentEditContext?.GetValidationMessages().Any() == true;
    }

    private void HandleValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
    {
        _hasErrors = CurrentEditContext?.GetValidationMessages().Any() == true;
        // The event is raised by the EditContext outside this component's render cycle, so an
        // explicit re-render is needed to update the "has-errors" class.
        StateHasChanged();
    }

    public void Dispose()
    {
        if (_subscribed is not null)
            _subscribed.OnValidationStateChanged -= HandleValidationStateChanged;
    }

    #endregion

    #region Instance variables

    private EditContext? _subscribed;
    private bool _hasErrors;

    #endregion
}
