/*
 * Carries a Power Automate visibility for a method; PowerAutomateFilter writes it as the
 * operation's lower-cased x-ms-visibility extension.
 */
using System;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PowerAutomateActionsVisibilityAttribute : Attribute
    {
        public PowerAutomateVisibility? Visibility { get; }

        public PowerAutomateActionsVisibilityAttribute(PowerAutomateVisibility visibility)
        {
            Visibility = visibility;
        }
    }
}
