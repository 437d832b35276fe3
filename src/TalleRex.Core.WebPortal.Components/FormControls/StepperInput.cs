/*
 * Adds no members to NumberInput and keeps its generic number constraint, so it behaves exactly as
 * NumberInput.
 */
using System.Numerics;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class StepperInput<TValue> : NumberInput<TValue> where TValue : INumber<TValue>
    {
    }
}
