/*
 * Validates a string against settings passed in the validation context's root data: an Enabled
 * switch, extra AllowedSymbols, MinLength and MaxLength. When Enabled is false it accepts
 * anything. When it is true, it builds a character-class regex of letters, digits, underscore, dot
 * and the allowed symbols, then checks the length limits, adding each failure separately.
 */
using System.Text.RegularExpressions;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Shared;

public class PolicySettingsValidator : AbstractValidator<string>, IPropertyValidator
{
	public PolicySettingsValidator()
	{
        RuleFor(input => input)
            .Custom((input, context) =>
            {
                // The indexer throws KeyNotFoundException if a key is missing, and each cast
                // throws on a wrong type. So all four entries are required, even when Enabled is
                // false.
                var enabled = (bool)context.RootContextData["Enabled"];
                var allowedSymbols = (string)context.RootContextData["AllowedSymbols"];
                var minLength = (int)context.RootContextData["MinLength"];
                var maxLength = (int)context.RootContextData["MaxLength"];

                if (enabled)
                {
                    var symbolMessage = "Allowed symbols: a-z A-Z 0-9 . _";
                    var specialRegexSymbols = ".\\+-()<>{}[]|*$^&?!";
                    var symbols = string.Empty;

                    foreach (var symbol in allowedSymbols)
                    {
                        // Symbols that are special in a regex get a backslash. For example,
                        // AllowedSymbols "-@" gives the class [a-zA-Z0-9_\.\-@] and a message
                        // ending ". _ - @".
                        if (specialRegexSymbols.Contains(symbol))
                        {
                            symbols += $"\\{symbol}";
                        }
                        else
                        {
                            symbols += symbol;
                        }
                        symbolMessage += $" {symbol}";
                    }
                    var regex = new Regex("^[a-zA-Z0-9_\\." + symbols + "]*$");
                    // An empty or null input skips the character check and is caught by the length
                    // check instead.
                    if (!string.IsNullOrEmpty(input) && !regex.IsMatch(input))
                    {
                        context.AddFailure(symbolMessage);
                    }

                    if (input == null || input.Length < minLength)
                    {
                        context.AddFailure($"Minimum length is {minLength} symbols");
                    }

                    // For null input the lifted comparison is false, so only the minimum-length
                    // failure is added.
                    if (input?.Length > maxLength)
                    {
                        context.AddFailure($"Maximum length is {maxLength} symbols");
                    }
                }
            });
	}
}
