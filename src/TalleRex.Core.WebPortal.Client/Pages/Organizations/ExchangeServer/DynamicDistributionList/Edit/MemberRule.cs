/*
 * Holds one membership rule: a property name, an optional value and a conditional attribute, all
 * set by the constructor and settable afterwards.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit
{
    public class MemberRule
    {
        public string? PropertyName { get; set; }
        public string? Value { get; set; }

        public DynamicDistributionGroupConditionalAttributes Attribute { get; set; }

        public MemberRule(string? propertyName, string? value, DynamicDistributionGroupConditionalAttributes attribute)
        {
            this.PropertyName = propertyName;
            this.Value = value;
            this.Attribute = attribute;
        }
    }
}
