/*
 * Cart data kinds: General is 0 and the default, and ChangeQty is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public enum CartDataType
{
    General = 0,
    ChangeQty = 1
}
