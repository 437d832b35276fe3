/*
 * Edits a condition that relates two groups of accounts, shown as two multi-select
 * EOAccountSelectors stacked in a column inside a ConditionContainer. LeftGroup and RightGroup are
 * each two-way bound to the parent through their own Changed callback. Each selector writes only
 * to its own group, through OnLeftGroupChanged or OnRightGroupChanged. Both selectors share one
 * EOAccountOptions object built at initialization and the same OrgItemId. Deletion sets both
 * groups to null, reports each, calls NotifyFieldChanged and then raises ConditionDeleted.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions
{
    /// <summary>
    /// Page for editing the accounts of a transport rule condition.
    /// </summary>
    public class BetweenAccountConditionEditor<T> : ConditionEditorBase<T>
    {
        /// <inheritdoc/>
        [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public EOAccount[] LeftGroup { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<EOAccount[]> LeftGroupChanged { get; set; }

        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public EOAccount[] RightGroup { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<EOAccount[]> RightGroupChanged { get; set; }

        /// <summary>
        /// One options instance serves both selectors, so anything set on it applies to the left
        /// list and the right list alike.
        /// </summary>
        private EOAccountOptions AccountListOptions { get; set; } = new EOAccountOptions();

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // All four flags are true, so mailboxes, public folders, contacts and distribution
            // lists can be picked on either side.
            AccountListOptions = GetAccountListOptions(true, true, true, true);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Uses the same parameter order as the property names suggest, with mailboxes, public
        /// folders, contacts and distribution groups each copied to its matching property.
        /// </summary>
        private static EOAccountOptions GetAccountListOptions(bool loadMailboxes, bool loadPublicFolders, bool loadContacts, bool loadDistributionGroups)
        {
            return new EOAccountOptions()
            {
                DistributionLists = loadDistributionGroups,
                Mailboxes = loadMailboxes,
                Contacts = loadContacts,
                PublicFolders = loadPublicFolders
            };
        }

        /// <inheritdoc/>
        protected override async Task DeleteConditionAsync()
        {
            // After deletion both groups are null rather than empty arrays. The left value is
            // reported before the right one, and both are reported before ConditionDeleted.
            LeftGroup = null;
            RightGroup = null;
            await LeftGroupChanged.InvokeAsync(LeftGroup);
            await RightGroupChanged.InvokeAsync(RightGroup);
            NotifyFieldChanged();
            await ConditionDeleted.InvokeAsync();
        }

        /// <summary>
        /// The incoming array is stored as it arrives, null included. Only the right-side callback
        /// fires, so the left group is left untouched.
        /// </summary>
        private async Task OnRightGroupChanged(EOAccount[] arg)
        {
            RightGroup = arg;
            await RightGroupChanged.InvokeAsync(RightGroup);
            NotifyFieldChanged();
        }

        /// <summary>
        /// Mirrors OnRightGroupChanged for the left selector, touching only LeftGroup and
        /// LeftGroupChanged.
        /// </summary>
        private async Task OnLeftGroupChanged(EOAccount[] arg)
        {
            LeftGroup = arg;
            await LeftGroupChanged.InvokeAsync(LeftGroup);
            NotifyFieldChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConditionContainer<T>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
            builder.AddComponentParameter(3, "Visible", Visible);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                // The flex-column div places the left selector above the right one.
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "d-flex flex-column");

                content.OpenComponent<EOAccountSelector>(7);
                content.AddComponentParameter(8, "OrgItemId", OrgItemId);
                content.AddComponentParameter(9, "Options", AccountListOptions);
                content.AddComponentParameter(10, "Multiple", true);
                // LeftGroup has no initializer, so this selector receives null until the parent
                // supplies a value; the same holds for RightGroup.
                content.AddComponentParameter(11, "SelectedAccounts", LeftGroup);
                content.AddComponentParameter(12, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, OnLeftGroupChanged));
                content.CloseComponent();

                content.OpenComponent<EOAccountSelector>(14);
                content.AddComponentParameter(15, "OrgItemId", OrgItemId);
                content.AddComponentParameter(16, "Options", AccountListOptions);
                content.AddComponentParameter(17, "Multiple", true);
                content.AddComponentParameter(18, "SelectedAccounts", RightGroup);
                content.AddComponentParameter(19, "SelectedAccountsChanged", EventCallback.Factory.Create<EOAccount[]>(this, OnRightGroupChanged));
                content.CloseComponent();

                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
