/*
 * Holds one dynamic group membership condition: a property name, a value and a conditional
 * attribute.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

public class MemberRule
{
    public string? PropertyName { get; set; }
    public string? Value { get; set; }
    public EODynamicDistributionGroupConditionalAttributes Attribute { get; set; }

    /// <summary>
    /// The non-nullable parameters are stored as given, with no checks.
    /// </summary>
    public MemberRule(string propertyName, string value, EODynamicDistributionGroupConditionalAttributes attribute)
    {
        PropertyName = propertyName;
        Value = value;
        Attribute = attribute;
    }
}
