using System;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    /// <summary>
    /// Documents an API parameter/model for Power Automate.
    /// Used during spec generation to ensure the OpenAPI definition exposes 
    /// metadata that even the Power Platform can interpret for human-editable fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PowerAutomateFieldAttribute : Attribute
    {
        /// <summary>
        /// Null or empty means no x-ms-summary is written.
        /// </summary>
        public string Summary { get; }
        /// <summary>
        /// Null means no x-ms-visibility is written.
        /// </summary>
        public PowerAutomateVisibility? Visibility { get; }

        /// <summary>
        /// Create attribute with a summary - the summary will appear in the OpenAPI document for
        /// this API parameter. The summary is typically a short, human-readable
        /// string that explains the purpose of the parameter and its constraints
        /// </summary>
        /// <param name="summary">Short description of the field.</param>
        public PowerAutomateFieldAttribute(string summary, PowerAutomateVisibility visibility)
        {
            Summary = summary;
            Visibility = visibility;
        }

        /// <summary>
        /// Create attribute with custom visability
        /// </summary>
        /// <param name="visibility">Custom visibility - <see cref="PowerAutomateVisibility"/></param>
        public PowerAutomateFieldAttribute(PowerAutomateVisibility visibility)
        {            
            // Even with visibility only, an enum property still has its schema rewritten to a
            // string enum by PowerAutomateFilter.
            Visibility = visibility;
        }

        /// <summary>
        /// Create attribute with custom summary - the summary will appear in the OpenAPI document for
        /// this API parameter. The summary is typically displayed by design-time
        /// tools (for example the Power Apps / Power Automate schema) and by
        /// generated client documentation to describe a namespace, parameter, or
        /// value's meaning to developers and end users.
        /// </summary>
        /// <param name="summary">Description of value for automation platform</param>
        public PowerAutomateFieldAttribute(string summary)
        {
            // Visibility stays null with this constructor.
            Summary = summary;
        }
    }
}
