using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.Steps;

/// <summary>
/// The tab panels component.
/// </summary>
/// <typeparam name="T"></typeparam>
public class StepsContent<T> : ComponentBase
{

    /// <summary>
    /// Called whenever external selected panel changes.
    /// </summary>
    [Parameter] public EventCallback<T> SelectedPanelChanged { get; set; }

    /// <summary>
    /// Gets or sets the child content of the StepPanels component.
    /// </summary>
    /// <remarks>This property is typically used to define the nested content that should be rendered within
    /// the StepPanels component. Assigning this property allows dynamic composition of child components or elements
    /// within the panels.</remarks>
    [Parameter] public RenderFragment ChildContent { get; set; } = default!;

    /// <summary>
    /// Panel ids in registration order, with null and duplicate ids skipped.
    /// </summary>
    private readonly List<T> _stepPanels = [];

    /// <inheritdoc />
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        RenderFragment content = builder =>
        {
            builder.AddContent(4, ChildContent);
        };

        __builder.OpenComponent<CascadingValue<StepsContent<T>>>(0);
        __builder.AddAttribute(1, "Value", this);
        // IsFixed is set because this instance never changes, so panels are not re-rendered when
        // it re-renders.
        __builder.AddAttribute(2, "IsFixed", true);
        __builder.AddAttribute(3, "ChildContent", content);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Called by each panel as it initializes; a panel that re-registers keeps its original
    /// position.
    /// </summary>
    internal void NotifyStepPanelInitialized(T stepId)
    {
        if (stepId is not null && !_stepPanels.Contains(stepId))
        {
            _stepPanels.Add(stepId);
        }
    }

    internal void NotifyStepPanelRemoved(T stepId)
    {
        if (stepId is not null && _stepPanels.Contains(stepId))
        {
            _stepPanels.Remove(stepId);
        }
    }
}
