/*
 * Adds Phone rules that let empty values pass and otherwise ask the users controller whether the
 * number is valid. One overload reads a country code from the object being validated and names it
 * in the failure message; the other checks the number without a country.
 */
using FluentValidation;
using TalleRex.Core.WebDavPortal.Controllers;

namespace TalleRex.Core.WebDavPortal.Validators.Shared
{
    public static class ValidationExtensions
    {
        public static IRuleBuilderOptions<T, string> Phone<T>(
            this IRuleBuilder<T, string> ruleBuilder,
            IUsersController usersController,
            Func<T, string> countryCodeFunc)
        {
            return ruleBuilder.MustAsync(async (_, phone, context, _) =>
                {
                    if (string.IsNullOrEmpty(phone))
                        return true;

                    var countryCode = countryCodeFunc(context.InstanceToValidate);
                    // A missing country code skips the check, so the number passes unverified.
                    if (string.IsNullOrEmpty(countryCode)) return true;

                    // Supplies the {CountryCode} placeholder that the message below uses on
                    // failure.
                    context.MessageFormatter.AppendArgument("CountryCode", countryCode);
                    return await usersController.IsValidPhone(phone, countryCode);
                })
                .WithMessage("{PropertyName} has incorrect format for {CountryCode}.");
        }

        public static IRuleBuilderOptions<T, string> Phone<T>(
            this IRuleBuilder<T, string> ruleBuilder,
            IUsersController usersController)
        {
            return ruleBuilder.MustAsync(async (phone, _) =>
                {
                    if (string.IsNullOrEmpty(phone)) return true;
                    return await usersController.IsValidPhone(phone, null);
                })
                .WithMessage("{PropertyName} has incorrect format.");
        }
    }
}
