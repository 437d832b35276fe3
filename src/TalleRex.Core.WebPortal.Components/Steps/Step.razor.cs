namespace TalleRex.Core.WebPortal.Components.Steps;

/// <summary>
/// Step navigation item component. Works together with the Steps component.
/// </summary>
public partial class Step<T> : ComponentBase
{
    /// <summary>
    /// Control the visibility of the component.
    /// </summary>
    [Parameter] public bool Visible { get; set; } = true;
    
    /// <summary>
    /// Identifier of the step, must be unique between sibling components.
    /// </summary>
    [Parameter] public T StepId { get; set; }

    /// <summary>
    /// Child contents, insert here the step caption.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Step clicked event.
    /// </summary>
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }
    
    /// <summary>
    /// Current selected step id, cascading parameter.
    /// </summary>
    [CascadingParameter] protected T SelectedStepId { get; set; }
    
    /// <summary>
    /// Parent Steps, cascading parameter.
    /// </summary>
    [CascadingParameter] protected Steps<T> ParentSteps { get; set; }

    /// <summary>
    /// Hidden steps never register with the parent, so its first/last checks skip them even though
    /// they still render with display none.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Visible)
        {
            ParentSteps?.NotifyStepInitialized(StepId);
        }
        
        // Visible is read once here; toggling it later does not register or unregister the step.
        base.OnInitialized();
    }
}
