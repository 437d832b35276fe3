using System.Globalization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// NumberInput Base Class
/// </summary>
public partial class NumberInput<T> : InputComponentBase<T>
{
    #region Fields

    /// <summary>
    /// Holds current input value for <see cref="OnInput(ChangeEventArgs)"/>.
    /// </summary>
    private string? _inputString;

    /// <summary>
    /// Optimized <see cref="Math.Round"/> wrapper to prevent repeated call-
    /// </summary>
    private readonly Func<T, int, T>? _roundFunc;

    /// <summary>
    /// toString format method.
    /// </summary>
    private readonly Func<T, string, string> _toStringFunc;

    /// <summary>
    /// Nullable forms are listed too, so float, double and decimal types with or without "?" get
    /// rounding, two-decimal formatting and a 0.01 step.
    /// </summary>
    private readonly Type[] _floatTypes = [typeof(float), typeof(float?), typeof(double), typeof(double?), typeof(decimal), typeof(decimal?)];

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the NumberInput.
    /// </summary>
    public NumberInput()
    {
        #region Define _roundFunc

        // The rounding delegate is compiled once per component instance so each blur calls it
        // without reflection; for integer types it stays null and OnBlur skips rounding.
        if (_floatTypes.Contains(typeof(T)))
        {
            var num = Expression.Parameter(typeof(T), "num");
            var decimalPlaces = Expression.Parameter(typeof(int), "decimalPlaces");

            // The lookup needs an InputNumberMath.Round overload taking exactly (T, int); if none
            // exists GetMethod returns null and the constructor throws.
            var body = Expression.Call(null, typeof(InputNumberMath).GetMethod("Round", [typeof(T), typeof(int)])!, num, decimalPlaces);
            var lamRoundFunc = Expression.Lambda<Func<T, int, T>>(body, num, decimalPlaces);

            _roundFunc = lamRoundFunc.Compile();
        }

        #endregion

        #region Define _toStringFunc

        var format = Expression.Parameter(typeof(string), "format");
        var parameter = Expression.Parameter(typeof(T), "value");

        Expression target;
        // For nullable T the compiled delegate reads .Value, so it must never be given null;
        // callers filter out default values before calling it.
        if (IsNullable)
        {
            // For nullables like Nullable<int>:
            // number.Value
            target = Expression.Property(parameter, "Value");
        }
        else
        {
            // For non-nullables like int:
            // number
            target = parameter;
        }

        // number[.Value].ToString(format, System.Globalization.CultureInfo.InvariantCulture)
        var callStr = Expression.Call(target, target.Type.GetMethod("ToString", [typeof(string), typeof(IFormatProvider)])!, format, Expression.Constant(CultureInfo.InvariantCulture));
        // number => ...
        // (T number, string format) => ...
        var lamToStr = Expression.Lambda<Func<T, string, string>>(callStr, parameter, format);

        _toStringFunc = lamToStr.Compile();
        #endregion

        // Defaults step, min and max based on type.
        Min = _floatTypes.Contains(typeof(T)) ? Cast(-999_999_999_999_999) : (T?)NullableArg.GetField("MinValue")?.GetValue(null); // -999.9 trillion
        Max = (T?)NullableArg.GetField("MaxValue")?.GetValue(null);
        // The step is 0.01 for float types and 1 otherwise, so GetStep gives "0.01" or "1".
        Step = Cast(_floatTypes.Contains(typeof(T)) ? 0.01 : 1);
    }

    #endregion

    #region Parameters

    /// <summary>
    /// Gets or sets a value that determines whether to disable the number input control.
    /// Default is false.
    /// </summary>
    [Parameter] public bool Disabled { get; set; } = false;

    /// <summary>
    /// Gets or sets the Step of number input.
    /// </summary>
    [Parameter] public T? Step { get; set; }

    /// <summary>
    /// Gets or sets the Min of number input.
    /// </summary>
    [Parameter] public T? Min { get; set; }

    /// <summary>
    /// Gets or sets the Max of number input.
    /// </summary>
    [Parameter] public T? Max { get; set; }

    /// <summary>
    /// Gets or sets the Placeholder.
    /// </summary>
    [Parameter] public string? Placeholder { get; set; }

    /// <summary>
    /// Gets or sets a value that determines whether the number input control is read-only.
    /// Default is false.
    /// </summary>
    [Parameter] public bool ReadOnly { get; set; } = false;

    /// <summary>
    /// Gets or sets the Hint text.
    /// </summary>
    [Parameter] public string? Hint { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// IsNullable that indicates the input is nullable.
    /// </summary>
    private static bool IsNullable => typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>);

    /// <summary>
    /// NullableArg returns input type in the C# code `NumberInput&lt;int&gt;` for example and if input is `NumberInput&lt;int?&gt;` returns int.
    /// </summary>
    private static Type NullableArg => !IsNullable ? typeof(T) : typeof(T).GetGenericArguments()[0];

    /// <summary>
    /// CurrentValueAsString property.
    /// </summary>
    protected string? CurrentValueAsString
    {
        get => FormatValueAsString(CurrentValue);
        set
        {
            // Clearing the box sets the default value, which is null for nullable T and 0 for the
            // others.
            if (string.IsNullOrEmpty(value))
            {
                CurrentValue = default;
            }
            else if (TryParseValueFromString(value, out var result))
            { 
                CurrentValue = result;
            }
            else
            {
                // "After a succesfull convert, one would normally just supply an associated ValidationMessageStore."
                // But we don't have this component for success, only for error messages.
                if (EditContext is not null && FieldIdentifier.HasValue)
                {
                    // A failed parse leaves CurrentValue as it was and only raises a field change,
                    // so validation runs again on the old value.
                    EditContext.NotifyFieldChanged(FieldIdentifier.Value);
                }
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Produces the step attribute value based on Step.
    /// </summary>
    private string GetStep()
    {
        return _toStringFunc(Step!, _floatTypes.Contains(typeof(T)) ? "F2" : "F0");
    }

    /// <summary>
    /// Produces CurrentValueAsString based on CurrentValue.
    /// </summary>
    private string FormatValueAsString(T value)
    {
        // A default value is shown through default(T)?.ToString(), so for nullable T the box is
        // empty rather than a formatted zero.
        if (EqualityComparer<T>.Default.Equals(value, default))
        {
            return default(T)?.ToString() ?? string.Empty;
        }
        // Values are written with the invariant culture, so float types always show a dot and two
        // decimals, e.g. 3.5 becomes "3.50".
        return _toStringFunc(value, _floatTypes.Contains(typeof(T)) ? "F2" : "F0");
    }

    /// <summary>
    /// Produces CurrentValue based on CurrentValueAsString.
    /// </summary>
    private bool TryParseValueFromString(string? value, out T? result)
    {
        // Return if you entered A-Z chars.
        //
        // OR
        //
        // If you use '^[+-]?\d*\.?\d*$' pattern, then it will not match with '123,'. They were firstly accepted.
        if (!Regex.IsMatch(value!, "^[+-]?\\d*[.,]?\\d*$"))
        {
            // Text that fails the pattern, such as "12a", keeps the current Value and still
            // returns true, so callers never see a false result.
            result = Value;
            return true;
        }

        // If result not changed then old value was lost.
        // At the this reason set results as last Value.
        // https://github.com/dotnet/aspnetcore/blob/v8.0.3/src/Components/Components/src/BindConverter.cs#L655
        // 1. => 1.0
        // Replacing the comma lets "1,5" parse as 1.5 under the invariant culture; if that
        // fails the old Value is kept.
        result = BindConverter.TryConvertTo(value!.Replace(",", "."), CultureInfo.InvariantCulture, out T? parsedValue) ? parsedValue : Value;

        return true;
    }

    /// <summary>
    /// Handles OnInput event.
    /// </summary>
    private void OnInput(ChangeEventArgs args)
    {
        // Raw text is held until blur so rounding is applied once to the finished entry and not to
        // every keystroke.
        _inputString = args.Value?.ToString();
    }

    /// <summary>
    /// Handles OnBlur event.
    /// </summary>
    private void OnBlur()
    {
        if (_inputString is null)
        {
            return;
        }

        // The return value is ignored because TryParseValueFromString always returns true and
        // falls back to Value.
        TryParseValueFromString(_inputString, out var parsedValue);

        // 2 is a number of decimal places.
        CurrentValue = _roundFunc is null ? parsedValue : _roundFunc(parsedValue!, 2);

        // Clearing the buffer makes a second blur with no new input do nothing.
        _inputString = null;
    }

    /// <summary>
    /// Cast makes safe casting for nullables and usual numbers supports 1 and 1.0, so in float returns double.
    /// </summary>
    private T Cast(object value)
    {
        // Nullable T is built from the underlying type because Convert.ChangeType cannot target
        // Nullable<>; a double such as 0.01 is converted to float or decimal this way.
        return IsNullable
            ? (T)Activator.CreateInstance(typeof(T), Convert.ChangeType(value, NullableArg))!
            : (T)Convert.ChangeType(value, typeof(T));
    }

    #endregion
}
