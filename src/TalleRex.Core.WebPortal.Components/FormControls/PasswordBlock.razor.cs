using CloudNimble.BlazorEssentials.IndexedDb;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Components.FormControls
{

    /// <summary>
    /// Control for entering and confirming a secure password with real-time strength validation,
    /// compatromised password checking and password visibility toggles.
    /// </summary>
    [InnerJsVersion("5")]
    public partial class PasswordBlock : ComponentBase, IAsyncDisposable
    {

        #region Private Fields

        private string _value1 = "";
        private string _value2 = "";

        private ValidationResult _validationResult = new();

        /// <summary>
        /// Messages shown under the first field: every failed rule except the match check, rebuilt
        /// on each validation.
        /// </summary>
        private List<string> PasswordValidationMessages = new();

        /// <summary>
        /// Holds at most the single mismatch message shown under the confirm field.
        /// </summary>
        private List<string> ConfirmPasswordValidationMessages = new();

        private bool _show1;

        private bool _show2;

        #endregion

        #region Injected Services

        [Inject]
        private CommonJS CommonJS { get; set; }

        [Inject]
        private IInnerJS<PasswordBlock> JS { get; set; }

        [Inject]
        private IStringLocalizer<PasswordBlock> loc { get; set; }

        #endregion

        #region Parameters

        /// <summary>
        /// The minimum length of the password
        /// </summary>
        [Parameter]
        public int? MinLength { get; set; }

        /// <summary>
        /// The maximum length of the password
        /// </summary>
        [Parameter]
        public int? MaxLength { get; set; }

        /// <summary>
        /// The minimum number of numeric characters for the password
        /// </summary>
        [Parameter]
        public int? MinNumbers { get; set; }

        /// <summary>
        /// The minimum number of uppercase letters for the password
        /// </summary>
        [Parameter]
        public int? MinUpperCase { get; set; }

        /// <summary>
        /// The minimum number of symbols for the password
        /// </summary>
        [Parameter]
        public int? MinSymbols { get; set; }

        /// <summary>
        /// The function to check if the password has been compromised
        /// </summary>
        [Parameter]
        public Func<string, Task<bool>> IsCompromised { get; set; }

        /// <summary>
        /// Sets the autocomplete value for the control
        /// </summary>
        [Parameter]
        public TextInput.Autocomplete Autocomplete { get; set; }

        /// <summary>
        /// Event that will be invoked when the value changes
        /// </summary>
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        /// <summary>
        /// Sets the disabled state of the controls
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// The validated password, or an empty string while the entries are not valid
        /// </summary>
        [Parameter]
        public string Value { get; set; } = string.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// The element ID of the control
        /// </summary>
        public string Id => ElementId1;

        /// <summary>
        /// Checks if both password fields are empty
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(_value1) && string.IsNullOrEmpty(_value2);

        #endregion

        #region Bound Properties

        /// <summary>
        /// Derived from the instance hash so two blocks on one page get distinct ids; the same ids
        /// are passed to CommonJS.Focus.
        /// </summary>
        private string ElementId1 => $"pwd1_{GetHashCode()}";

        private string ElementId2 => $"pwd2_{GetHashCode()}";

        /// <summary>
        /// The value of the first password field
        /// </summary>
        private string Value1
        {
            get => _value1;
            set
            {
                // Captured before the field changes so OnValueChangedInternal can tell whether the
                // published value actually changed.
                var oldVal = Value;
                _value1 = value;
                OnValueChangedInternal(oldVal);
            }
        }

        /// <summary>
        /// The value of the second password field
        /// </summary>
        private string Value2
        {
            get => _value2;
            set
            {
                // Same as Value1: capture the published value first, then store and validate.
                var oldVal = Value;
                _value2 = value;
                OnValueChangedInternal(oldVal);
            }
        }

        /// <summary>
        /// Enables the eye in the both text boxes so the user can visually confirm it, sets the generated password in both fields for user to see or change it, and runs validation
        /// </summary>
        /// <param name="password">The generated password</param>
        public async Task SetGeneratedPassword(string password)
        {
            // Both fields are unmasked so the user can read the generated password before keeping
            // it.
            _show1 = true;
            _show2 = true;
            // Writes the backing fields directly, then validates and publishes like a typed entry.
            var oldVal = Value;
            _value1 = password;
            _value2 = password;
            await ValidateAndPublish(oldVal);
        }

        /// <summary>
        /// Triggers a clear of all fields in the control and runs validation
        /// </summary>
        /// <returns></returns>
        public async Task Clear()
        {
            _value1 = string.Empty;
            _value2 = string.Empty;
            // Emptying the result rather than validating means no rule messages appear for the
            // blank fields.
            _validationResult.Items.Clear();
            UpdateValidationMessages();
            await ValueChanged.InvokeAsync(string.Empty);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// If the value changes, run validation and invoke the ValueChanged event
        /// </summary>
        /// <param name="oldVal"></param>
        private async void OnValueChangedInternal(string oldVal)
        {
            // Async void: the setter that calls this does not wait.
            await ValidateAndPublish(oldVal);
        }

        /// <summary>
        /// Validates the pair and publishes it; a failing checker leaves it unconfirmed. A check
        /// that finishes after the text has changed again is dropped in favour of the newer one.
        /// </summary>
        private async Task ValidateAndPublish(string oldVal)
        {
            var val1 = _value1;
            var val2 = _value2;
            bool valid;
            try
            {
                await Validate();
                valid = _validationResult.Result;
            }
            catch (Exception)
            {
                valid = false;
            }

            if (val1 != _value1 || val2 != _value2)
            {
                return;
            }

            UpdateValidationMessages();

            // Only a fully valid pair is published; anything else publishes an empty string, so
            // the parent never sees a partial password.
            var val = valid ? _value2 : string.Empty;

            // Skips the callback while the published value stays the same, for example empty on
            // every keystroke until both fields are valid.
            if (oldVal != val)
            {
                Value = val;
                await ValueChanged.InvokeAsync(val);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs through the validation methods based on the ParameterAttributes defined on the component
        /// </summary>
        /// <returns></returns>
        private async Task Validate()
        {
            var val1 = Value1;
            var val2 = Value2;
            var result = new ValidationResult();

            if (MinLength.HasValue)
            {
                // Length counts UTF-16 chars, so a character outside the Basic Multilingual Plane
                // counts as two.
                result.Items.Add(ValidationType.MinLength, val1.Length >= MinLength.Value && MinLength.HasValue);
            }

            if (MaxLength.HasValue)
            {
                result.Items.Add(ValidationType.MaxLength, val1.Length <= MaxLength.Value && MaxLength.HasValue);
            }

            if (MinNumbers.HasValue)
            {
                // char.IsDigit also accepts non-ASCII Unicode decimal digits, so the count can
                // include characters that the allowed-set rule then rejects.
                result.Items.Add(ValidationType.MinNumbers, val1.Count(char.IsDigit) >= MinNumbers.Value && MinNumbers.HasValue);
            }

            if (MinSymbols.HasValue)
            {
                // \W_ counts every non-word character plus underscore, so whitespace also counts
                // as a symbol here.
                result.Items.Add(ValidationType.MinSymbols, Regex.Matches(val1, @"([\W_])").Count >= MinSymbols.Value && MinSymbols.HasValue);
            }

            if (MinUpperCase.HasValue)
            {
                // Only ASCII A-Z count as capitals; accented uppercase letters do not.
                result.Items.Add(ValidationType.MinUpperCase, Regex.Matches(val1, @"([A-Z])").Count >= MinUpperCase.Value && MinUpperCase.HasValue);
            }

            // The rule passes only when every character is in the listed set; an empty string also
            // matches, so empty input passes this rule.
            result.Items.Add(ValidationType.AsciiSymbols, Regex.Matches(val1, @"^[A-Za-z0-9\s!@#$%^&*()_+=\x2D`~\\\]\[{}|';:/.,?><]*$").Count > 0);

            // With no checker supplied the leak rule is left out entirely rather than counted as
            // passed.
            if (IsCompromised != null)
            {
                // Called on every keystroke, including empty input; an exception from the checker
                // is not caught here.
                result.Items.Add(ValidationType.NotCompromised, !await IsCompromised(val1));
            }

            // Always added, so Result is false while the two entries differ, even when every other
            // rule passes.
            result.Items.Add(ValidationType.BothIdentical, val1 == val2);
            // The entries changed while this check ran; the newer validation sets the result.
            if (val1 != _value1 || val2 != _value2)
            {
                return;
            }

            // Replaced as a whole, so rules whose parameter has since been cleared drop out of the
            // next result.
            _validationResult = result;
            UpdateValidationMessages();
        }

        /// <summary>
        /// Triggers validation of the password fields, and updates the validation messages for display
        /// </summary>
        private void UpdateValidationMessages()
        {
            PasswordValidationMessages.Clear();
            ConfirmPasswordValidationMessages.Clear();
            var r = _validationResult;
            // Messages follow dictionary insertion order, which matches the order the rules are
            // checked in Validate.
            var messages = r.Items.Where(o => o.Key != ValidationType.BothIdentical).Where(o => !o.Value).Select(o => GetMessageText(o.Key));
            PasswordValidationMessages.AddRange(messages);

            // TryGetValue keeps the mismatch message hidden after Clear, when the result has no
            // entries.
            if (r.Items.TryGetValue(ValidationType.BothIdentical, out var identical) && !identical)
            {
                ConfirmPasswordValidationMessages.Add(loc["Passwords do not match"]);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Gets the message text for the password validation
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetMessageText(ValidationType type)
        {
            // Resources are keyed "Message." plus the enum name; the format cases below fill
            // placeholder {0} with the limit.
            var message = loc[$"Message.{type}"].ToString();
            switch (type)
            {
                case ValidationType.MinLength:
                    message = string.Format(message, MinLength);
                    break;
                case ValidationType.MaxLength:
                    message = string.Format(message, MaxLength);
                    break;
                case ValidationType.MinNumbers:
                    message = string.Format(message, MinNumbers);
                    break;
                case ValidationType.MinSymbols:
                    message = string.Format(message, MinSymbols);
                    break;
                case ValidationType.MinUpperCase:
                    message = string.Format(message, MinUpperCase);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Focus based on whether the password field or the confirm password field is empty or valid
        /// </summary>
        public async Task FocusAsync()
        {
            // The match rule is ignored, so focus moves to the confirm field once the first entry
            // meets every other rule.
            bool allValid = _validationResult.Items
                .Where(o => o.Key != ValidationType.BothIdentical)
                .All(o => o.Value);

            await CommonJS.Focus(!string.IsNullOrEmpty(_value1) && allValid ? ElementId2 : ElementId1);
        }

        /// <summary>
        /// Dispose the InnerJS instance
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await JS.DisposeAsync();
            await CommonJS.DisposeAsync();
        }

        private string GetAutocompleteValue(TextInput.Autocomplete autocomplete)
        {
            // Unmapped Autocomplete values fall back to "on".
            string? val = autocomplete switch
            {
                TextInput.Autocomplete.Off => "off",
                TextInput.Autocomplete.On => "on",
                TextInput.Autocomplete.NewPassword => "new-password",
                TextInput.Autocomplete.OneTimeCode => "one-time-code",
                _ => "on",
            };
            return val;
        }


        #endregion

        #region Private Classes

        /// <summary>
        /// Identifies the type of password validation to perform
        /// </summary>
        private enum ValidationType
        {
            /// <summary>
            /// Explicit values keep each rule's number stable if members are reordered.
            /// </summary>
            MinLength = 0,
            MaxLength = 1,
            MinNumbers = 2,
            MinUpperCase = 3,
            MinSymbols = 4,
            AsciiSymbols = 5,
            NotCompromised = 6,
            BothIdentical = 7
        }

        /// <summary>
        /// A mapping of outcomes returned by the validation
        /// </summary>
        private class ValidationResult
        {
            /// <summary>
            /// Is everything valid?
            /// </summary>
            public bool Result => Items.All(o => o.Value);

            /// <summary>
            /// The validation results with each check
            /// </summary>
            public Dictionary<ValidationType, bool> Items { get; private set; } = new();
        }

        #endregion

    }
}
