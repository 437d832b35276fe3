/*
 * FluentValidation rule extensions that hand phone and postal-code checks to ISystemController.
 * Each phone rule treats a null or empty value as valid, so a required field also needs NotEmpty.
 * The country-code variant also passes when the model yields no code. It adds the code to the
 * message formatter so the failure text can name it. The postal-code rule has no such shortcut.
 */
using System;
using FluentValidation;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Validators.Shared;

    public static class ValidationExtensions
    {
        /// <summary>
        /// Uses the MustAsync overload with the validation context because the country code is read
        /// from the whole model under validation.
        /// </summary>
        public static IRuleBuilderOptions<T, string> Phone<T>(this IRuleBuilder<T, string> ruleBuilder,
            ISystemController systemController, Func<T, string> countryCodeFunc)
        {
            return ruleBuilder.MustAsync(async (_, phone, context, _) =>
            {
                if (string.IsNullOrEmpty(phone))
                    return true;

                var countryCode = countryCodeFunc(context.InstanceToValidate);

                if (string.IsNullOrEmpty(countryCode))
                    return true;

                // This runs before the controller call, so {CountryCode} is filled in the message
                // whenever the check fails.
                context.MessageFormatter.AppendArgument("CountryCode", countryCode);

                return await systemController.IsValidPhone(phone, countryCode);
            }).WithMessage("{PropertyName} has incorrect format for {CountryCode}.");
        }

        public static IRuleBuilderOptions<T, string> Phone<T>(this IRuleBuilder<T, string> ruleBuilder,
            ISystemController systemController)
        {
            return ruleBuilder.MustAsync(async (phone, _) =>
            {
                if (string.IsNullOrEmpty(phone))
                    return true;

                // No country code is supplied for this variant.
                return await systemController.IsValidPhone(phone, null);
            }).WithMessage("{PropertyName} has incorrect format.");
        }

        public static IRuleBuilderOptions<T, string> PhoneForSystemCountry<T>(this IRuleBuilder<T, string> ruleBuilder,
            ISystemController systemController)
        {
            return ruleBuilder.MustAsync(async (phone, _) =>
            {
                if (string.IsNullOrEmpty(phone))
                    return true;

                // The regional country is fetched on every run, so each non-empty value costs two
                // controller calls.
                var country = await systemController.GetRegionalCountry();
                var x = await systemController.IsValidPhone(phone, country);
                return x;
            }).WithMessage("{PropertyName} has incorrect format.");
        }

        public static IRuleBuilderOptions<T, string> PostalCode<T>(this IRuleBuilder<T, string> ruleBuilder,
            ISystemController systemController)
        {
            // Null or empty zip codes go straight to the controller, unlike the phone rules.
            return ruleBuilder.MustAsync(async (zip, _) => await systemController.IsValidPostalCode(zip))
                .WithMessage("{PropertyName} is not in the correct format.");
        }
    }
