/*
 * Names, on a property or parameter, the operation that supplies dropdown values and the response
 * paths for each item's value and title. PowerAutomateFilter turns this into an x-ms-dynamic-list
 * extension.
 */
using System;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public class PowerAutomateDynamicValueAttribute : Attribute
    {
        public string OperationId { get; }
        public string ValuePath { get; } // Mapped to itemValuePath
        public string ValueTitle { get; } // Mapped to itemTitlePath

        // Optional: For dependent dropdowns (e.g. City depends on Country)
        public string LookupParam { get; set; }
        /// <summary>
        /// Takes effect only together with LookupParam; both must be non-empty before a dependent
        /// parameter is emitted.
        /// </summary>
        public string SourceParam { get; set; }

        public PowerAutomateDynamicValueAttribute(string operationId, string valuePath = "id", string valueTitle = "name")
        {
            OperationId = operationId;
            ValuePath = valuePath;
            ValueTitle = valueTitle;
        }
    }
}
