/*
 * Joins several FluentValidation rule selectors so that a rule runs only if each of them allows
 * it.
 */
using FluentValidation;
using FluentValidation.Internal;

namespace TalleRex.Core.WebDavPortal.Validators.DependencyInjection;

public class CompositeValidatorSelector(IEnumerable<IValidatorSelector> selectors) : IValidatorSelector
{
    public bool CanExecute(IValidationRule rule, string propertyPath, IValidationContext context)
    {
        // With no selectors at all, every rule runs.
        return selectors
            .All(s => s.CanExecute(rule, propertyPath, context));
    }
}
