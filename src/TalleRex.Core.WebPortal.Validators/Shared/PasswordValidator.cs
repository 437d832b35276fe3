/*
 * Validates a password string against a policy that PasswordValidatorService resolves from the
 * validation context's root data. The single async rule reads an optional EmptyPasswordAllowed
 * flag and skips every check for an empty password when that flag is set. Otherwise it fetches the
 * policy and passes it to ValidatePassword. That method adds one failure per broken limit without
 * stopping early, so the caller gets every message at once, and it runs the breach check last.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Validators.Shared;

public partial class PasswordValidator : AbstractValidator<string>, IPropertyValidator
{
    /// <summary>
    /// The pattern is anchored at both ends and uses a negated class, so it matches only a password
    /// made wholly of characters outside the listed letters, digits, whitespace and symbols. The
    /// last argument is a one-second match timeout, as on the other two patterns.
    /// </summary>
    [GeneratedRegex(@"^[^A-Za-z0-9\s!@#$%^&*()_+=\-`~\\\]\[{}|';:/.,?><]*$", RegexOptions.CultureInvariant, 1000)]
    private static partial Regex AsciiSymbolsRegex();

    [GeneratedRegex("([A-Z])", RegexOptions.CultureInvariant, 1000)]
    private static partial Regex UpperCaseRegex();

    /// <summary>
    /// Counts each non-word character or underscore, so a space also counts toward MinSymbols.
    /// </summary>
    [GeneratedRegex("([\\W_])", RegexOptions.CultureInvariant, 1000)]
    private static partial Regex SymbolsRegex();

    public PasswordValidator(PasswordValidatorService passwordValidatorService,
        IAuthController authController, IStringLocalizer<PasswordValidator> localize)
    {
        RuleFor(x => x)
            .CustomAsync(async (password, context, _) =>
            {
                var emptyPasswordAllowed = false;
                if (context.RootContextData.TryGetValue("EmptyPasswordAllowed", out var emptyPasswordAllowedValue))
                {
                    // The cast throws if the stored value is not a boxed bool.
                    emptyPasswordAllowed = (bool)emptyPasswordAllowedValue;
                }

                // A missing flag means empty passwords are not allowed, so they go through the
                // checks.
                if (!string.IsNullOrEmpty(password) || !emptyPasswordAllowed)
                {
                    var passwordPolicy =
                        await passwordValidatorService.GetPasswordPolicy(context.RootContextData);
                    await ValidatePassword(authController, localize, password, passwordPolicy, context);
                }
            });
    }

    private static async Task ValidatePassword(IAuthController authController,
        IStringLocalizer<PasswordValidator> localize, string password, PasswordPolicy passwordPolicy,
        ValidationContext<string> context)
    {
        // The service returns a null policy when the context names no user, package or
        // organization, and then no check runs.
        if (passwordPolicy != null)
        {
            // The localized text serves as the format string, and the limit is its single
            // argument.
            if (password.Length < passwordPolicy.MinLength)
                context.AddFailure(string.Format(CultureInfo.InvariantCulture, localize["Message.MinLength"],
                    passwordPolicy.MinLength));

            if (password.Length > passwordPolicy.MaxLength)
                context.AddFailure(
                    string.Format(CultureInfo.InvariantCulture, localize["Message.MaxLength"],
                        passwordPolicy.MaxLength));

            // char.IsDigit counts any Unicode decimal digit. With MinNumbers 2, "Ab1!" has one
            // digit and fails.
            if (passwordPolicy.MinNumbers.HasValue && password.Count(char.IsDigit) < passwordPolicy.MinNumbers)
                context.AddFailure(string.Format(CultureInfo.InvariantCulture, localize["Message.MinNumbers"],
                    passwordPolicy.MinNumbers));

            if (passwordPolicy.MinSymbols.HasValue &&
                SymbolsRegex().Matches(password).Count < passwordPolicy.MinSymbols)
                context.AddFailure(string.Format(CultureInfo.InvariantCulture, localize["Message.MinSymbols"],
                    passwordPolicy.MinSymbols));

            if (passwordPolicy.MinUpperCase.HasValue &&
                UpperCaseRegex().Matches(password).Count < passwordPolicy.MinUpperCase)
                context.AddFailure(string.Format(CultureInfo.InvariantCulture, localize["Message.MinUpperCase"],
                    passwordPolicy.MinUpperCase));

            if (AsciiSymbolsRegex().Matches(password).Count > 0)
                context.AddFailure(localize["Message.AsciiSymbols"]);

            // Runs only when a tolerance is set. The auth controller receives the tolerance and
            // decides whether the password counts as compromised.
            if (passwordPolicy.BreachTolerance.HasValue && await authController.IsPasswordCompromised(password, passwordPolicy.BreachTolerance.GetValueOrDefault()))                
                context.AddFailure(localize["Message.NotCompromised"]);
        }
    }
}
