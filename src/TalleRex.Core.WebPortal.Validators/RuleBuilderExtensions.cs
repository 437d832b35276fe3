/*
 * Adds a FluentValidation rule that bounds a value's trimmed text length inclusively and names
 * both bounds in its failure message.
 */
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators;

public static class RuleBuilderExtensions
{
    public static IRuleBuilderOptions<TModel, TProperty> StringLength<TModel, TProperty>(this IRuleBuilder<TModel,
            TProperty>
        ruleBuilder, int minimumLength, int maximumLength)
    {
        // Null counts as length 0, and " ab " trims to 2, so it passes a 1..3 range.
        return ruleBuilder.Must(
                x => (x?.ToString()?.Trim()?.Length ?? 0) is var length && length >= minimumLength &&
                     length <= maximumLength)
            .WithMessage((_, _) =>
                $"'{{PropertyName}}' must be between {minimumLength} and {maximumLength} chars (inclusive)");
    }
}
