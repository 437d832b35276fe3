/*
 * Converts lists of Intune device profile settings, simple setting values and Microsoft 365 backup
 * records (billing policies, inclusion rules, policy activations, protection policies, protection
 * units, restore artifacts and restore points) into lists of their UI types. Every helper follows
 * the same pattern: a null source becomes a new empty list, and a non-null source is projected
 * element by element, in order, through the matching single-item To...Ui converter of WebMapper.
 * The result is always a newly built list, so callers can add to or remove from it without
 * changing the source list.
 */
using System.Linq;
using System.Collections.Generic;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {

        /// <summary>
        /// Maps each setting through ToIntuneDeviceProfileSettingUi; for example, a three-item
        /// source yields a three-item result in the same order.
        /// </summary>
        private static List<IntuneDeviceProfileSettingUi> AsAutoMapper633(List<IntuneDeviceProfileSetting> source)
        {
            // Only the list itself is null-checked; each element, null or not, is handed to the
            // converter unchanged.
            if (source != null)
                return source.Select(x => ToIntuneDeviceProfileSettingUi(x)).ToList();

            // A null source gives an empty list rather than null, so callers can iterate or count
            // the result without their own null check.
            return new List<IntuneDeviceProfileSettingUi>();
        }

        /// <summary>
        /// Same body and result as AsAutoMapper633, so either one can be called for a setting list.
        /// </summary>
        private static List<IntuneDeviceProfileSettingUi> AsAutoMapper634(List<IntuneDeviceProfileSetting> source)
        {
            if (source != null)
                return source.Select(x => ToIntuneDeviceProfileSettingUi(x)).ToList();

            return new List<IntuneDeviceProfileSettingUi>();
        }

        /// <summary>
        /// Maps simple setting values through ToIntuneSimpleSettingValueUi; an empty source yields
        /// an empty list, just as a null one does.
        /// </summary>
        private static List<IntuneSimpleSettingValueUi> AsAutoMapper635(List<IntuneSimpleSettingValue> source)
        {
            if (source != null)
                return source.Select(x => ToIntuneSimpleSettingValueUi(x)).ToList();

            return new List<IntuneSimpleSettingValueUi>();
        }

        /// <summary>
        /// Same body and result as AsAutoMapper635.
        /// </summary>
        private static List<IntuneSimpleSettingValueUi> AsAutoMapper636(List<IntuneSimpleSettingValue> source)
        {
            if (source != null)
                return source.Select(x => ToIntuneSimpleSettingValueUi(x)).ToList();

            return new List<IntuneSimpleSettingValueUi>();
        }

        /// <summary>
        /// Converts each billing policy with ToM365BackupBillingPolicyUi; the list length and order
        /// match the source.
        /// </summary>
        private static List<M365BackupBillingPolicyUi> AsAutoMapper637(List<M365BackupBillingPolicy> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupBillingPolicyUi(x)).ToList();

            return new List<M365BackupBillingPolicyUi>();
        }

        private static List<M365BackupBillingPolicyUi> AsAutoMapper638(List<M365BackupBillingPolicy> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupBillingPolicyUi(x)).ToList();

            return new List<M365BackupBillingPolicyUi>();
        }

        /// <summary>
        /// Converts each inclusion rule with ToM365BackupInclusionRuleUi; null input gives an empty
        /// rule list.
        /// </summary>
        private static List<M365BackupInclusionRuleUi> AsAutoMapper639(List<M365BackupInclusionRule> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupInclusionRuleUi(x)).ToList();

            return new List<M365BackupInclusionRuleUi>();
        }

        private static List<M365BackupInclusionRuleUi> AsAutoMapper640(List<M365BackupInclusionRule> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupInclusionRuleUi(x)).ToList();

            return new List<M365BackupInclusionRuleUi>();
        }

        /// <summary>
        /// Converts each policy activation with ToM365BackupPolicyActivationUi, keeping the source
        /// order.
        /// </summary>
        private static List<M365BackupPolicyActivationUi> AsAutoMapper641(List<M365BackupPolicyActivation> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupPolicyActivationUi(x)).ToList();

            return new List<M365BackupPolicyActivationUi>();
        }

        private static List<M365BackupPolicyActivationUi> AsAutoMapper642(List<M365BackupPolicyActivation> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupPolicyActivationUi(x)).ToList();

            return new List<M365BackupPolicyActivationUi>();
        }

        /// <summary>
        /// Converts each protection policy with ToM365BackupProtectionPolicyUi; a null list maps to
        /// an empty list.
        /// </summary>
        private static List<M365BackupProtectionPolicyUi> AsAutoMapper643(List<M365BackupProtectionPolicy> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionPolicyUi(x)).ToList();

            return new List<M365BackupProtectionPolicyUi>();
        }

        private static List<M365BackupProtectionPolicyUi> AsAutoMapper644(List<M365BackupProtectionPolicy> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionPolicyUi(x)).ToList();

            return new List<M365BackupProtectionPolicyUi>();
        }

        /// <summary>
        /// Four helpers, this one and the next three, share this body and map protection units
        /// through ToM365BackupProtectionUnitUi, so each returns the same result for the same
        /// input.
        /// </summary>
        private static List<M365BackupProtectionUnitUi> AsAutoMapper645(List<M365BackupProtectionUnit> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionUnitUi(x)).ToList();

            return new List<M365BackupProtectionUnitUi>();
        }

        private static List<M365BackupProtectionUnitUi> AsAutoMapper646(List<M365BackupProtectionUnit> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionUnitUi(x)).ToList();

            return new List<M365BackupProtectionUnitUi>();
        }

        private static List<M365BackupProtectionUnitUi> AsAutoMapper647(List<M365BackupProtectionUnit> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionUnitUi(x)).ToList();

            return new List<M365BackupProtectionUnitUi>();
        }

        private static List<M365BackupProtectionUnitUi> AsAutoMapper648(List<M365BackupProtectionUnit> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupProtectionUnitUi(x)).ToList();

            return new List<M365BackupProtectionUnitUi>();
        }

        /// <summary>
        /// Converts each restore artifact with ToM365BackupRestoreArtifactUi, one output item per
        /// input item.
        /// </summary>
        private static List<M365BackupRestoreArtifactUi> AsAutoMapper649(List<M365BackupRestoreArtifact> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupRestoreArtifactUi(x)).ToList();

            return new List<M365BackupRestoreArtifactUi>();
        }

        private static List<M365BackupRestoreArtifactUi> AsAutoMapper650(List<M365BackupRestoreArtifact> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupRestoreArtifactUi(x)).ToList();

            return new List<M365BackupRestoreArtifactUi>();
        }

        /// <summary>
        /// Converts each restore point with ToM365BackupRestorePointUi; for example, a null source
        /// returns an empty list and a two-item source returns two converted items.
        /// </summary>
        private static List<M365BackupRestorePointUi> AsAutoMapper651(List<M365BackupRestorePoint> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupRestorePointUi(x)).ToList();

            return new List<M365BackupRestorePointUi>();
        }

        /// <summary>
        /// Same body and result as AsAutoMapper651.
        /// </summary>
        private static List<M365BackupRestorePointUi> AsAutoMapper652(List<M365BackupRestorePoint> source)
        {
            if (source != null)
                return source.Select(x => ToM365BackupRestorePointUi(x)).ToList();

            return new List<M365BackupRestorePointUi>();
        }

    }
}
