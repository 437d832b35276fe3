/*
 * Edits which accounts may send as, or on behalf of, one dynamic distribution group.
 * InitializeAsync loads the delegation from Controller and copies its SendAs and SendOnBehalf
 * arrays into lists. Two AccountsList editors replace those lists through their AccountsChanged
 * callbacks. PopulateModel turns the lists back into arrays on _model before SubmitAsync sends it
 * to UpdateGroupDelegation as a background action. Each editor shows a spinner in place of its
 * grid while IsLoading is set.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/dynamic-distribution-list/delegation")]
    public class GroupDelegation : EditBase
    {
        private GroupDelegationUi _model = null!;
        /// <summary>
        /// Working copies edited by the account grids. They are null until InitializeAsync loads a
        /// group, and each AccountsChanged replaces the whole list.
        /// </summary>
        private List<ExchangeAccountUi>? _sendAsAccounts;
        private List<ExchangeAccountUi>? _sendOnBehalfAccounts;

        /// <summary>
        /// Send As accepts mailboxes, rooms and equipment.
        /// </summary>
        private readonly ExchangeAccountOptions _sendAsOptions = new ExchangeAccountOptions
        {
            Mailboxes = true,
            Rooms = true,
            Equipments = true
        };

        /// <summary>
        /// Send On Behalf accepts the same kinds plus distribution lists.
        /// </summary>
        private readonly ExchangeAccountOptions _sendOnBehalfOptions = new ExchangeAccountOptions
        {
            Mailboxes = true,
            DistributionLists = true,
            Rooms = true,
            Equipments = true
        };

        protected override async Task InitializeAsync()
        {
            if (Identity != null)
            {
                _model = await Controller.GetGroupDelegation(OrgItemId, Identity);

                // A null array from the server becomes an empty list, so each grid starts with a
                // non-null collection.
                _sendAsAccounts = _model.SendAs != null
                    ? _model.SendAs.ToList()
                    : new List<ExchangeAccountUi>();

                _sendOnBehalfAccounts = _model.SendOnBehalf != null
                    ? _model.SendOnBehalf.ToList()
                    : new List<ExchangeAccountUi>();
            }
        }

        private void PopulateModel()
        {
            // This reverses the load conversion, and a null list becomes an empty array, so
            // neither property is submitted as null. It is called through OnPopulateModel, before
            // OnValidSubmit.
            _model.SendOnBehalf = _sendOnBehalfAccounts?.ToArray() ?? [];
            _model.SendAs = _sendAsAccounts?.ToArray() ?? [];
        }

        private async Task SubmitAsync()
        {
            try
            {
                // The background action gets localized start, success and error texts. Any
                // exception that escapes it is shown as a toast through ErrorHelper.
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        await Controller.UpdateGroupDelegation(OrgItemId, _model);
                    },
                    LocalizationHelper.Localize(this, "Init.Delegation"),
                    LocalizationHelper.Localize(this, "Success.Delegation"),
                    LocalizationHelper.Localize(this, "Error.Delegation")
                );
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Unlike the General tab, this editor shell is not wrapped in an Authorize component.
            builder.OpenComponent<EditDistributionList<GroupDelegationUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "Identity", Identity);
            builder.AddComponentParameter(4, "CurrentTab", EditTabs.GroupDelegation);
            builder.AddComponentParameter(5, "Model", _model);
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddComponentParameter(7, "OnPopulateModel", EventCallback.Factory.Create(this, PopulateModel));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildForm);
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(0);
            // The label is bound to the model array while the grid edits _sendAsAccounts. The two
            // only meet again in PopulateModel.
            builder.AddComponentParameter(1, "For", (Expression<Func<ExchangeAccountUi[]>>)(() => _model.SendAs));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(editor =>
            {
                // The AccountsList branch returns early, so the spinner below renders only while
                // loading.
                if (!IsLoading)
                {
                    editor.OpenComponent<AccountsList>(3);
                    editor.AddComponentParameter(4, "HideIfGridEmpty", true);
                    editor.AddComponentParameter(5, "Options", _sendAsOptions);
                    editor.AddComponentParameter(6, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(7, "Accounts", _sendAsAccounts);
                    editor.AddComponentParameter(8, "AccountsChanged", EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _sendAsAccounts = value));
                    editor.CloseComponent();
                    return;
                }

                editor.OpenComponent<Spinner>(9);
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(10);
            builder.AddComponentParameter(11, "For", (Expression<Func<ExchangeAccountUi[]>>)(() => _model.SendOnBehalf));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(editor =>
            {
                if (!IsLoading)
                {
                    editor.OpenComponent<AccountsList>(13);
                    editor.AddComponentParameter(14, "HideIfGridEmpty", true);
                    // Same structure as the Send As editor, differing only in its options and the
                    // list it edits.
                    editor.AddComponentParameter(15, "Options", _sendOnBehalfOptions);
                    editor.AddComponentParameter(16, "OrgItemId", OrgItemId);
                    editor.AddComponentParameter(17, "Accounts", _sendOnBehalfAccounts);
                    editor.AddComponentParameter(18, "AccountsChanged", EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, value => _sendOnBehalfAccounts = value));
                    editor.CloseComponent();
                    return;
                }

                editor.OpenComponent<Spinner>(19);
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
