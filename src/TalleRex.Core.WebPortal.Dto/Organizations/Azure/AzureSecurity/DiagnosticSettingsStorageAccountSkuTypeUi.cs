/*
 * Storage SKU names numbered 0 to 7 alphabetically; each member's ToString gives the SKU text with
 * its underscore, such as Standard_LRS.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public enum DiagnosticSettingsStorageAccountSkuTypeUi
{
    Premium_LRS = 0,
    Premium_ZRS = 1,
    Standard_GRS = 2,
    Standard_GZRS = 3,
    Standard_LRS = 4,
    Standard_RAGRS = 5,
    Standard_RAGZRS = 6,
    Standard_ZRS = 7
}
