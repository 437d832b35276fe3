/*
 * Describes an add-on attached to a package, with purchase, status and ecommerce details and two
 * quota arrays, and tells whether the add-on carries software quotas.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using System;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageAddonInfoUi
{
    public int? PackageAddonId { get; set; }
    public int PlanId { get; set; }

    public int PackageId { get; set; }
    public string PlanName { get; set; }
    public string Comments { get; set; }
    public int Quantity { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public PackageStatusUi StatusId { get; set; }
    public bool IsEcommerceManaged { get; set; }
    public int? ModifiedByUserId { get; set; }
    public string PlanDescription { get; set; }
    public string Ticket { get; set; }
    /// <summary>
    /// Both quota arrays start empty rather than null, so Length can be read on a new object
    /// without a null check.
    /// </summary>
    public QuotaValueInfoUi[] PackageSoftwareQuotas { get; set; } = Array.Empty<QuotaValueInfoUi>();
    public QuotaValueInfoUi[] PackageAddonSoftwareQuotas { get; set; } = Array.Empty<QuotaValueInfoUi>();


    /// <summary>
    /// Returns true exactly when PackageAddonSoftwareQuotas has at least one entry; the default
    /// empty array gives false, and PackageSoftwareQuotas is not consulted.
    /// </summary>
    public bool IsSoftwareProductAddon()
    {
        if (PackageAddonSoftwareQuotas.Length == 0)
        {
            return false;
        }

        return true;
    }
}
