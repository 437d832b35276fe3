/*
 * Describes a dynamic distribution group: its identity, names, alias, primary address, notes,
 * included recipients, manager and address list visibility. It also holds conditional filter
 * values for state or province, company, department and fifteen numbered custom attributes.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups
{
    public class ExchangeOnlineDynamicDistributionGroupUi
    {
        /// <summary>
        /// Id is nullable, unlike the Guid Id of the other dynamic group forms, so an object built
        /// without it keeps null here.
        /// </summary>
        public Guid? Id { get; set; }
        public string Identity { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Alias { get; set; }
        public string PrimaryEmailAddress { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// IncludedRecipients and ManagedBy are single strings, not lists or account entries.
        /// </summary>
        public string IncludedRecipients { get; set; }
        public string ManagedBy { get; set; }
        public bool HiddenFromAddressListsEnabled { get; set; }
        public string ConditionalStateOrProvince { get; set; }
        public string ConditionalCompany { get; set; }
        public string ConditionalDepartment { get; set; }
        /// <summary>
        /// The fifteen custom attribute conditions are separate numbered properties, so adding or
        /// removing one means editing this class, not an index.
        /// </summary>
        public string ConditionalCustomAttribute1 { get; set; }
        public string ConditionalCustomAttribute2 { get; set; }
        public string ConditionalCustomAttribute3 { get; set; }
        public string ConditionalCustomAttribute4 { get; set; }
        public string ConditionalCustomAttribute5 { get; set; }
        public string ConditionalCustomAttribute6 { get; set; }
        public string ConditionalCustomAttribute7 { get; set; }
        public string ConditionalCustomAttribute8 { get; set; }
        public string ConditionalCustomAttribute9 { get; set; }
        public string ConditionalCustomAttribute10 { get; set; }
        public string ConditionalCustomAttribute11 { get; set; }
        public string ConditionalCustomAttribute12 { get; set; }
        public string ConditionalCustomAttribute13 { get; set; }
        public string ConditionalCustomAttribute14 { get; set; }
        public string ConditionalCustomAttribute15 { get; set; }
    }
}
