/*
 * Holds the Office 365 tab state for one organization user: the Azure object id, OneDrive storage
 * figures, license choices and the visibility or enabled state of each control on the tab. The
 * lists and the nested user start non-null, so the view can enumerate them without null checks.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class OrgUserOffice365Model
    {
        public bool IsO365Account { get; set; }
        public string AzureObjectId { get; set; }
        public bool O365WrongAccount { get; set; }
        /// <summary>
        /// Quota and usage are doubles whose unit is set by whoever fills them.
        /// </summary>
        public double OneDriveStorageQuota { get; set; }
        public double OneDriveStorageUsage { get; set; }
        public bool ExchangeOnpremiseMailboxesEnabled { get; set; }
        public bool ChkO365UserChecked { get; set; }
        public bool PanelO365EnabledUserVisible { get; set; }
        public bool LblAzureObjectIdVisible { get; set; }
        public bool TxtAzureObjectIdVisible { get; set; }
        public bool ChkO365UserEnabled { get; set; }
        public string AnchorAzurePortalHRef { get; set; }
        public string LblAzureObjectIdText { get; set; }

        /// <summary>
        /// License pairs start as an empty collection, like the other lists here.
        /// </summary>
        public List<KeyValuePair<string, string>> ViewStateO365Licenses { get; set; } = [];
        public OrganizationUserUi OrganizationUser { get; set; } = new OrganizationUserUi();
        public bool LnkRecreateO365UserVisible { get; set; }
        public string ErrorMessage { get; set; }
        public bool LicensesPanelVisible { get; set; }
        public bool BtnAddLicenseVisible { get; set; }
        public bool DivAddonsVisible { get; set; }
        public bool BtnAddLicenseWithAddonsVisible { get; set; }
        public bool BtnAddLicenseEnabled { get; set; }

        public List<ListItem> ChosenLicensesItems { get; set; } = [];
        /// <summary>
        /// Disabled entries are kept as plain strings, separate from the chosen ListItem entries.
        /// </summary>
        public List<string> ChosenLicensesDisabledItems { get; set; } = [];
        public string WarningMessage { get; set; } 
       
        public string LicenseOfferIdForChange { get; set; }
        public bool AzureObjectIdGroupVisible { get; set; }
        public string StopwatchLog { get; set; }
        public bool AppPermissionsReadOnly { get; set; }
        /// <summary>
        /// Read-only and user management app permissions are separate flags, so both may be set
        /// together.
        /// </summary>
        public bool AppPermissionsAllowUserManagement { get; set; }
        public List<O365UserLicenseUi> LicensesDataSource { get; set; } = [];

    }
}
