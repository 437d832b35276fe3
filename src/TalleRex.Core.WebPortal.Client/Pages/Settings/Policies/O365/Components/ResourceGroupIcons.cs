/*
 * Renders one row of O365 resource-group icons for an offer, built from the string names in
 * ResourceGroups. GetIcons walks every O365ResourceGroupsUi value in a fixed order, so each offer
 * gets the same slots in the same positions. A slot shows its group's icon when the offer lists
 * that name, and a blank fixed-width placeholder when it does not. GetIcon turns each slot into an
 * icon model, and BuildRenderTree renders one IconWithPopover per model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365.Components
{
    public class ResourceGroupIcons : ComponentBase
    {
        /// <summary>
        /// Holds resource-group names as enum member names; the match is exact and case-sensitive.
        /// While the value is null, nothing is rendered.
        /// </summary>
        [Parameter]
        public string[] ResourceGroups { get; set; } = null;

        /// <summary>
        /// Returns one model per slot rather than one per listed group, so unmatched groups still
        /// take space. For the offer ["ExchangeO365", "AzureADPremiumP2"], the Exchange and P2
        /// slots get icons, the P1 slot is skipped, and every other slot is blank.
        /// </summary>
        private IconWithPopoverModel[] GetIcons()
        {
            if (ResourceGroups == null)
            {
                // Treats a null list as no icons at all, not as a row of blanks.
                return Array.Empty<IconWithPopoverModel>();
            }

            var icons = new List<IconWithPopoverModel>();

            // Enum.GetValues yields the values in their underlying-value order, which sets the
            // left-to-right order of the slots. None is left out here because it stands for a
            // blank slot. The Cloud Connector Edition value is left out so it never gets a slot.
            var other = Enum.GetValues(typeof(O365ResourceGroupsUi)).Cast<O365ResourceGroupsUi>().ToList().Except(new[] { O365ResourceGroupsUi.SkypeForBusinessCloudConnectorEdition, O365ResourceGroupsUi.None });

            foreach (var resourceGroup in other)
            {
                switch (resourceGroup)
                {
                    // P1 and P2 share one slot, so exactly one pass adds it. If the offer lists
                    // P2, the P1 pass is skipped and the P2 pass draws the slot.
                    case O365ResourceGroupsUi.AzureADPremiumP1 when ResourceGroups.Contains($"{O365ResourceGroupsUi.AzureADPremiumP2}"):
                    // When the offer lacks P2, the P2 pass is skipped, so the P1 pass alone fills
                    // the slot.
                    case O365ResourceGroupsUi.AzureADPremiumP2 when !ResourceGroups.Contains($"{O365ResourceGroupsUi.AzureADPremiumP2}"):
                        continue;
                }

                // The group's name is checked against the offer with ToString. A group the offer
                // lacks is passed as None, which GetIcon turns into the placeholder.
                icons.Add(GetIcon(ResourceGroups.Contains($"{resourceGroup}") ? resourceGroup : O365ResourceGroupsUi.None));
            }

            return icons.ToArray();
        }

        /// <summary>
        /// Maps a group to a CSS icon class and a localized title. Several groups share the same
        /// generic class.
        /// </summary>
        private static IconWithPopoverModel GetIcon(O365ResourceGroupsUi resourceGroup)
        {
            switch (resourceGroup)
            {
                case O365ResourceGroupsUi.ExchangeO365: return IconWithPopoverHelper.GetIconWithTitle("brilalin-microsoft-exchange fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.EnterpriseMobilitySuite: return IconWithPopoverHelper.GetIconWithTitle("fas fa-database fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.AzureInfrastructure: return IconWithPopoverHelper.GetIconWithTitle("fas fa-database fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.ServiceManagementConsole: return IconWithPopoverHelper.GetIconWithTitle("fas fa-database fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.ExchangeOnlineArchiving: return IconWithPopoverHelper.GetIconWithTitle("fas fa-archive fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.BuiltInBms: return IconWithPopoverHelper.GetIconWithTitle("fas fa-database fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.StaffHubDeviceLicense: return IconWithPopoverHelper.GetIconWithTitle("fas fa-database fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.Meetings: return IconWithPopoverHelper.GetIconWithTitle("fab fa-skype fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.Teams1: return IconWithPopoverHelper.GetIconWithTitle("brilalin-microsoft-teams fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.AzureADPremiumP1:
                // P1 and P2 share one icon, so the slot looks the same whichever pass adds it.
                case O365ResourceGroupsUi.AzureADPremiumP2: return IconWithPopoverHelper.GetIconWithTitle("brilalin-office365 fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.OfficeNoSkype: return IconWithPopoverHelper.GetIconWithTitle("brilalin-sharepoint2013-and-2016 fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.CrmO365: return IconWithPopoverHelper.GetIconWithTitle("brilalin-dynamics365 fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.VisioO365: return IconWithPopoverHelper.GetIconWithTitle("brilalin-microsoft-visio fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.ProjectSkuSubscriptions: return IconWithPopoverHelper.GetIconWithTitle("brilalin-microsoft-project-2010-wf fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.Onedrive: return IconWithPopoverHelper.GetIconWithTitle("brilalin-onedrive fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.AdvancedThreatProtectionStandalone:
                case O365ResourceGroupsUi.AdvancedThreatProtectionSuite:
                case O365ResourceGroupsUi.EnterpriseMobilityPremium:
                case O365ResourceGroupsUi.WindowsDefenderAntiVirus:
                case O365ResourceGroupsUi.WindowsDefenderFirewall:
                case O365ResourceGroupsUi.WindowsDefenderExploitGuard: return IconWithPopoverHelper.GetIconWithTitle("brilalin-windows-defender fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.Aadm2Tier:
                case O365ResourceGroupsUi.Aadm4Tier:
                    return IconWithPopoverHelper.GetIconWithTitle("brilalin-azure-active-directory fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.DeviceLicense: return IconWithPopoverHelper.GetIconWithTitle("fas fa-tablet-alt fa-1x", LocalizationHelper.Localize(resourceGroup));
                case O365ResourceGroupsUi.BrightideaforFresh: return IconWithPopoverHelper.GetIconWithTitle("fas fa-briefcase fa-1x", LocalizationHelper.Localize(resourceGroup));
                // None and any value without its own case end up here. They get an untitled
                // fixed-width icon, which keeps the spacing when a group is missing.
                default: return IconWithPopoverHelper.GetStatusIcon("fa fa-fw");
            }
        }

        /// <summary>
        /// GetIcons runs again on every render, so the icons always follow the current
        /// ResourceGroups.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var icon in GetIcons())
            {
                // Each loop pass reuses the same sequence numbers. Blazor allows this because the
                // numbers mark positions in code, not item indexes.
                builder.OpenComponent<IconWithPopover>(0);
                builder.AddComponentParameter(1, "IconModel", icon);
                builder.CloseComponent();
            }
        }
    }
}
