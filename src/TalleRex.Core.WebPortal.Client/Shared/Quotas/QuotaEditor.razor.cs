/*
 * Edits one quota value. Type AvailableFeature shows a checkbox that stores 1 or 0. Other types
 * show a number input, plus an unlimited checkbox that stores -1 when AvailableValue is -1. Every
 * edit goes through the InternalQuotaValue setter, which stores the value, raises the change
 * callbacks and validates against the cascaded EditContext. SetParametersAsync and OnParametersSet
 * together add the initial value back onto AvailableValue once per newly supplied AvailableValue.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class QuotaEditor : ComponentBase
{
    [Inject]
    private IStringLocalizer<QuotaEditor> loc { get; set; }
    [Parameter]
    public int QuotaTypeId { get; set; }
    [Parameter]
    public int? QuotaId { get; set; }
    [Parameter]
    public int QuotaValue { get; set; }
    [Parameter]
    public int AvailableValue { get; set; }
    [Parameter]
    public EventCallback<int> QuotaValueChanged { get; set; }
    [Parameter]
    public EventCallback<(int Id, int Value, int Available)> QuotaChangedWithId { get; set; }
    [Parameter]
    public EventCallback OnStateHasChanged { get; set; }
    [Parameter]
    public string UnlimitedText { get; set; }
    [Parameter]
    public int MinValue { get; set; }

    [CascadingParameter]
    private EditContext EditContext { get; set; }

    /// <summary>
    /// Created only when an EditContext cascades in; without one, ValidateQuota returns without
    /// adding messages.
    /// </summary>
    private ValidationMessageStore _messageStore;
    /// <summary>
    /// Captured once at initialization, so later AvailableValue adjustments add back the starting
    /// value rather than the current edited one.
    /// </summary>
    private int _initialQuotaValue;
    /// <summary>
    /// True once the current AvailableValue has been adjusted; SetParametersAsync resets it when a
    /// new AvailableValue arrives.
    /// </summary>
    private bool _availableValueAdjusted;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (QuotaTypeId == (int)QuotaTypes.AvailableFeature)
        {
            builder.OpenComponent<CheckBox>(0);
            builder.AddComponentParameter(1, "Class", "d-block");
            builder.AddComponentParameter(2, "OnChanged", EventCallback.Factory.Create<bool>(this, QuotaEnabledCheckBoxChanged));
            builder.AddComponentParameter(3, "Checked", QuotaValue == 1);
            // Disabled only when there is no room and the value is 0, so an enabled quota can
            // still be switched off.
            builder.AddComponentParameter(4, "Disabled", AvailableValue == 0 && QuotaValue == 0);
            builder.AddComponentParameter(5, "Label", (string)(QuotaValue == 1 ? loc["Enabled"] : loc["Disabled"]));
            builder.CloseComponent();
            return;
        }

        // A value of -1 hides the number input, leaving only the unlimited checkbox.
        if (QuotaValue != -1)
        {
            builder.OpenComponent<NumberInput<int>>(6);
            builder.AddComponentParameter(7, "Disabled", AvailableValue == 0 && QuotaValue == 0);
            builder.AddComponentParameter(8, "Min", MinValue);
            // An AvailableValue of -1 means no upper bound, mapped to int.MaxValue for the input.
            builder.AddComponentParameter(9, "Max", AvailableValue == -1 ? int.MaxValue : AvailableValue);
            builder.AddComponentParameter(10, "Value", InternalQuotaValue);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newValue) =>
            {
                InternalQuotaValue = newValue;
            }));
            builder.CloseComponent();

            builder.OpenComponent<CustomValidationMessage<int>>(12);
            // Binds to the same FieldIdentifier that ValidateQuota uses, so its messages appear
            // under this input.
            builder.AddComponentParameter(13, "For", (Expression<Func<int>>)(() => InternalQuotaValue));
            builder.CloseComponent();
        }

        if (AvailableValue == -1)
        {
            builder.OpenComponent<CheckBox>(14);
            builder.AddComponentParameter(15, "Class", QuotaValue != -1 ? "d-block mt-2" : "d-block");
            builder.AddComponentParameter(16, "OnChanged", EventCallback.Factory.Create<bool>(this, QuotaValueCheckBoxChanged));
            builder.AddComponentParameter(17, "Checked", QuotaValue == -1);
            builder.AddComponentParameter(18, "Label", UnlimitedText ?? (string)loc["Unlimited"]);
            builder.CloseComponent();
        }
    }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        // Only the presence of AvailableValue in this parameter set matters, so the value itself
        // is discarded.
        if (parameters.TryGetValue<int>(nameof(AvailableValue), out _))
        {
            _availableValueAdjusted = false;
        }

        return base.SetParametersAsync(parameters);
    }

    protected override void OnInitialized()
    {
        if (EditContext != null)
        {
            _messageStore = new ValidationMessageStore(EditContext);
        }

        _initialQuotaValue = QuotaValue;
    }

    protected override void OnParametersSet()
    {
        if (!_availableValueAdjusted
            && QuotaTypeId != (int)QuotaTypes.AvailableFeature
            && QuotaTypeId != (int)QuotaTypes.Readonly
            && AvailableValue != -1)
        {
            // AvailableValue arrives without this quota's own share, so the share is added back
            // once, here, to get the real upper bound. Example: 5 left plus 3 already set gives a
            // max of 8. The sum is made only when a new AvailableValue arrives, so it is not repeated.
            AvailableValue = (int)Math.Min(int.MaxValue, (long)AvailableValue + _initialQuotaValue);
        }

        // Set even when no adjustment happened, so parameter updates without a new AvailableValue
        // leave it untouched.
        _availableValueAdjusted = true;
    }

    public int InternalQuotaValue
    {
        get => QuotaValue;
        set
        {
            QuotaValue = value;
            // The callbacks are started without awaiting, so ValidateQuota runs before their
            // handlers necessarily finish. QuotaChangedWithId fires only when QuotaId is set and
            // reports the adjusted AvailableValue.
            QuotaValueChanged.InvokeAsync(value);
            if (QuotaId != null)
                QuotaChangedWithId.InvokeAsync((QuotaId.Value, value, AvailableValue));
            OnStateHasChanged.InvokeAsync();
            ValidateQuota();
        }
    }

    private void ValidateQuota()
    {
        if (EditContext == null || _messageStore == null)
        {
            return;
        }

        var fieldIdentifier = FieldIdentifier.Create(() => InternalQuotaValue);
        _messageStore.Clear(fieldIdentifier);

        // A negative value is rejected unless it is -1 while AvailableValue is also -1. For
        // example, -1 with AvailableValue 5 fails, -1 with AvailableValue -1 passes, and -2 always
        // fails.
        if (InternalQuotaValue < 0 && (InternalQuotaValue != -1 || AvailableValue != -1))
        {
            _messageStore.Add(fieldIdentifier, loc["QuotaMustBeGreaterOrEqualZero"]);
        }
        else if (AvailableValue != -1)
        {
            if (InternalQuotaValue > AvailableValue)
            {
                _messageStore.Add(fieldIdentifier, string.Format(loc["QuotaCannotExceedAvailableValue"], AvailableValue));
            }

            if (InternalQuotaValue < MinValue)
            {
                _messageStore.Add(fieldIdentifier, string.Format(loc["QuotaCannotBeLessThan"], MinValue));
            }
        }

        // Tells the EditContext that messages changed so validation displays refresh.
        EditContext.NotifyValidationStateChanged();
    }

    private void QuotaValueCheckBoxChanged(bool check)
    {
        if (check)
        {
            InternalQuotaValue = -1;
        }
        else
        {
            // Unchecking unlimited resets the value to 0, which brings the number input back.
            InternalQuotaValue = 0;
        }
    }


    private void QuotaEnabledCheckBoxChanged(bool check)
    {
        if (check)
        {
            InternalQuotaValue = 1;
        }
        else
        {
            InternalQuotaValue = 0;
        }
    }
}
