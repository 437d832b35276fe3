/*
 * Static helpers for the ecommerce pages: pricing math that turns a price model, quantity and
 * optional override into a total; checks that gate billing actions; and builders for cart storage
 * keys and invoice or receipt links. The permission checks split on whether the user is a peer.
 * Peers are judged by an Edit flag on a named permission, and other users by role or ownership. No
 * helper holds state.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce;

public static class EcommerceHelper
{
    /// <summary>
    /// Calculates the total (not individual unit) price based on the product custom pricing scheme
    /// </summary>
    public static decimal GetPrice(ProductPriceEditModel? price, int quantity,
        ProductOverridenPriceUi? overridenPrice, int privateDomainsQuantity)
    {
        // A missing price model prices at zero rather than throwing.
        if (price == null)
        {
            return 0;
        }

        // The sort makes the Volume branch's first match the lowest tier that reaches the
        // quantity. The Stairstep and Calculated branches search the unsorted list instead.
        var intervals = price.QuantityIntervals?.OrderBy(o => o.StartingQuantity).ThenBy(o => o.EndingQuantity)
            .ThenBy(o => o.IntervalId).ToList();
        if (price.PricingScheme == PricingSchemeUi.UnitPricing)
        {
            var commonPrice = overridenPrice?.Price ?? price.Price ?? 0;
            // Private-domain units have their own rate, but an override replaces both rates. For
            // example, quantity 10 with 3 private, price 5 and private price 8 gives 7*5 + 3*8 =
            // 59, while an override of 6 gives 10*6 = 60.
            var commonPriceTotal = commonPrice * (quantity - privateDomainsQuantity);
            var privatePriceTotal = (overridenPrice?.Price ?? price.PrivateDomainPrice ?? 0) * privateDomainsQuantity;
            return commonPriceTotal + privatePriceTotal;
        }

        if (price.PricingScheme == PricingSchemeUi.Volume)
        {
            if (intervals == null) return 0;
            // Takes the first tier whose end covers the quantity and prices the units counted from
            // that tier's start. For example, tiers 1–10 at 2 and 11–20 at 1.5 with quantity 15
            // give (15 − 11 + 1) * 1.5 = 7.5.
            var priceInterval = intervals.Find(x => x.EndingQuantity >= quantity);
            if (priceInterval != null)
            {
                var final = (quantity - priceInterval.StartingQuantity) + 1;
                return final * (overridenPrice?.Price ?? priceInterval.Price);
            }

            // Past every tier's end, the full width of each tier is summed, so quantity 25 with
            // the tiers above gives 10*2 + 10*1.5 = 35.
            return intervals.Sum(p => (p.EndingQuantity - p.StartingQuantity + 1) * (overridenPrice?.Price ?? p.Price));
        }

        // Needs a tier that encloses the quantity at both ends, and is null if none does.
        var priceInterval1 =
            price.QuantityIntervals?.Find(o => o.StartingQuantity <= quantity && o.EndingQuantity >= quantity);

        if (price.PricingScheme == PricingSchemeUi.Stairstep)
        {
            // The tier price is returned as a flat total, not multiplied by quantity.
            return overridenPrice?.Price ?? priceInterval1?.Price ?? 0;
        }

        if (price.PricingScheme == PricingSchemeUi.Calculated)
        {
            // Works like unit pricing but takes both rates from the enclosing tier, with zero when
            // no tier matches.
            return (overridenPrice?.Price ?? priceInterval1?.Price ?? 0) * (quantity - privateDomainsQuantity) +
                   (overridenPrice?.Price ?? priceInterval1?.PrivateDomainPrice ?? 0) * privateDomainsQuantity;
        }

        return 0;
    }
    
    public static NewSubscriptionPriceUi ToPriceRequest(this NewSubscriptionUi model)
    {
        ArgumentNullException.ThrowIfNull(model);
        return new NewSubscriptionPriceUi
        {
            UserId = model.UserId,
            PlanId = model.PlanId,
            PriceId = model.PriceId,
            PackageId = model.PackageId,
            SubscriptionId = model.SubscriptionId,
            NextBillingDateAt = model.NextBillingDateAt,
            OverriddenPrice = model.OverriddenPrice,
            Addons = model.Addons,
            Address = model.Address
        };
    }

    public static string CartDataKey(int userId, bool isChangingQuantity = false)
    {
        // Keys differ per user and per mode, so a quantity-change cart is stored apart from the
        // general cart.
        return $"ShoppingCartData_{userId}_{(isChangingQuantity ? CartDataType.ChangeQty : CartDataType.General)}";
    }

    public static bool CanManageBilling(AuthUser? user)
    {
        if (user is null) return false;
        return user.IsPeer || user.Role == UserRoleUi.Administrator;
    }

    public static bool IsPriceOverrideAllowed(AuthUser? user)
    {
        if (user is null) return false;
        // Peers need Edit on the price-override permission, and non-peers need the Administrator
        // role.
        return user.IsPeer
            ? AuthHelper.GetPermission(user, PeerPerm.EcommercePriceOverrideAllowed).HasFlag(RoleAccessTypeUi.Edit)
            : user.Role == UserRoleUi.Administrator;
    }

    public static bool IsAttachSpaceAllowed(AuthUser? user, UserRoleUi effectiveUserRole, int? selectedUserOwnerId)
    {
        if (user is null) return false;
        // Non-peers also qualify by owning the selected user, and the role tested is the effective
        // role passed in, not the user's own.
        return user.IsPeer
            ? AuthHelper.GetPermission(user, PeerPerm.EcommerceAttachSpaceAddon).HasFlag(RoleAccessTypeUi.Edit)
            : effectiveUserRole.Equals(UserRoleUi.Administrator) || selectedUserOwnerId == user.UserId;
    }

    public static bool IsStartBillingDateAllowed(AuthUser? user, UserRoleUi effectiveUserRole,
        int? selectedUserOwnerId)
    {
        if (user is null) return false;
        return user.IsPeer
            ? AuthHelper.GetPermission(user, PeerPerm.EcommerceTxtStartBillingAt).HasFlag(RoleAccessTypeUi.Edit)
            : effectiveUserRole.Equals(UserRoleUi.Administrator) || selectedUserOwnerId == user.UserId;
    }

    public static bool IsPaymentTransaction(TransactionTypeUi? transactionType)
    {
        return TransactionTypeUi.Payment.Equals(transactionType) ||
               TransactionTypeUi.AdvancePayment.Equals(transactionType) ||
               TransactionTypeUi.DownPayment.Equals(transactionType) ||
               TransactionTypeUi.FoundationPayment.Equals(transactionType);
    }

    public static string GetInvoiceUrl(int invoiceId, int userId)
    {
        // Non-positive ids yield an empty string, which serves as "no link".
        if (invoiceId <= 0)
        {
            return string.Empty;
        }
        
        return $"/api/InvoicePdf?invoiceId={invoiceId}&userId={userId}";
    }

    public static string GetConnectWiseInvoiceUrl(string? invoiceId)
    {
        // Strips the CW prefix to get the id. A null id, or one that is only the prefix, yields an
        // empty string.
        var cwInvoiceId = invoiceId?.Replace("CW", string.Empty);
        if (string.IsNullOrEmpty(cwInvoiceId))
        {
            return string.Empty;
        }

        return $"/api/ConnectWiseInvoicePdf?invoiceId={cwInvoiceId}";
    }

    public static string GetConnectWiseInvoiceAddress(string? invoiceId)
    {
        // There is no empty check here, so a null id leaves the id list in the link empty.
        var cwInvoiceId = invoiceId?.Replace("CW", string.Empty);
        return
            $"https://support.example/v4_6_release/connectwise.aspx?fullscreen=true&locale=en_US#startscreen=invoice_report_form&state={{%22p%22:%22invoice_report_form%22,%20%22s%22:{{%22p%22:{{%22blrecids%22:[{cwInvoiceId}],%20%22invtemplaterecid%22:0,%20%22isservicedemo%22:false}}}}}}";
    }
    
    public static string GetPaymentReceiptUrl(int transactionId, int userId)
    {
        if (transactionId <= 0)
        {
            return string.Empty;
        }
        
        return $"/api/PaymentReceiptPdf?transactionId={transactionId}&userId={userId}";
    }
}
