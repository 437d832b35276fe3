/*
 * Combines several FluentValidation rule selectors so a rule runs only when every selector allows
 * it; with no selectors, All returns true and every rule runs.
 */
using FluentValidation;
using FluentValidation.Internal;

namespace TalleRex.Core.WebPortal.Validators.DependencyInjection;

public class CompositeValidatorSelector : IValidatorSelector
{
    private readonly IEnumerable<IValidatorSelector> _selectors;

    public CompositeValidatorSelector(IEnumerable<IValidatorSelector> selectors)
    {
        _selectors = selectors;
    }

    public bool CanExecute(IValidationRule rule, string propertyPath, IValidationContext context)
    {
        return _selectors.All(s => s.CanExecute(rule, propertyPath, context));
    }
}
