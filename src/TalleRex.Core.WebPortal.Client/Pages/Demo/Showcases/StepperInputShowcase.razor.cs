/*
 * Holds the starting values for the stepper input demos, one private field per example, so
 * examples never share a value.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public partial class StepperInputShowcase
{
    private int _intValue = 3;

    private int _intStep5 = 20;

    /// <summary>
    /// Decimal rather than int, so this example starts from a fractional value.
    /// </summary>
    private decimal _decimalValue = 2.5m;

    private int _stateEnabled = 5;

    private int _stateDisabled = 5;

    private int _stateReadonly = 5;

    private int _atMin = 0;

    private int _atMax = 10;
}
