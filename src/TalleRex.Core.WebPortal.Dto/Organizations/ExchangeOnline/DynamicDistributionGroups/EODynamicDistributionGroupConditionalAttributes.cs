/*
 * Condition attributes where None is 0 and Company is 1; each AttributeN has the value N + 1, so
 * Attribute15 is 16, and StateOrProvince and Department close the list at 17 and 18.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

public enum EODynamicDistributionGroupConditionalAttributes
{
    None = 0,
    Company = 1,
    Attribute1 = 2,
    Attribute2 = 3,
    Attribute3 = 4,
    Attribute4 = 5,
    Attribute5 = 6,
    Attribute6 = 7,
    Attribute7 = 8,
    Attribute8 = 9,
    Attribute9 = 10,
    Attribute10 = 11,
    Attribute11 = 12,
    Attribute12 = 13,
    Attribute13 = 14,
    Attribute14 = 15,
    Attribute15 = 16,
    StateOrProvince = 17,
    Department = 18
}
