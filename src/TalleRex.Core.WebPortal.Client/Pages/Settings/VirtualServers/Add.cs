/*
 * Renders the page for adding a virtual server: a form bound to one AddVirtualServerEntryUi, with
 * a name input, a comments text area and a submit panel. A valid submit runs AddVirtualServer.
 * That method sends the model to the virtual servers controller, shows a success toast and opens
 * the edit page of the new server. Meanwhile _isLoading drives both the page spinner and the save
 * button's loading state. Cancel goes back to the servers list.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualServers
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/virtual-servers/add")]
    public class Add : ComponentBase
    {
        /// <summary>
        /// The one model instance shared by the form and every input's ValueChanged callback. It is
        /// never replaced, so the values typed in are exactly what AddVirtualServer submits.
        /// </summary>
        private readonly AddVirtualServerEntryUi _model = new AddVirtualServerEntryUi();

        /// <summary>
        /// True only while AddVirtualServer is running. It is read on each render for the container
        /// spinner and the save button.
        /// </summary>
        private bool _isLoading;

        [Inject]
        public IJSRuntime Js { get; set; }

        [Inject]
        public IVirtualServersController VirtualServersController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public CommonJS CommonJs { get; set; }

        private async Task AddVirtualServer()
        {
            try
            {
                // Set before the first await, so the render that follows the handler's first yield
                // already shows the loading state.
                _isLoading = true;

                // The global spinner is disposed when the try block is left, whether the call
                // succeeds or throws, and before catch or finally run.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

                // The controller returns the id of the created server. If it throws, there is no
                // success toast and no navigation, and the error is toasted instead.
                int serverId = await VirtualServersController.AddVirtualServer(_model);

                await JsHelper.ToastSuccess(Js);

                // The id is formatted with the invariant culture so the query value does not
                // depend on the user's locale. For example, id 17 becomes the Id query value "17"
                // on the VirtualServers_Edit URL.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.VirtualServers_Edit,
                    queryParams: new QueryParams
                    {
                        { QueryParam.Id, serverId.ToString(CultureInfo.InvariantCulture) }
                    }));
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // Reset on both the success and failure paths, so the button and spinner are
                // released after a failure and the user can retry.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Leaves without saving, which discards whatever is in _model.
        /// </summary>
        private void NavigateToServersListPage()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.VirtualServers_Index));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.VirtualServers_Add);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<EditForm>(4);
                container.AddComponentParameter(5, "Model", (object)_model);
                container.AddComponentParameter(6, "OnValidSubmit",
                    EventCallback.Factory.Create<EditContext>(this, AddVirtualServer));
                container.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    form.OpenComponent<EditorWithLabelFor<string>>(8);
                    // Each editor gets a lambda naming the model property it edits. Its input gets
                    // the current value and a callback that writes back into _model.
                    form.AddComponentParameter(9, "Expression", (Expression<Func<string>>)(() => _model.ServerName));
                    form.AddAttribute(10, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextInput<string>>(11);
                        editor.AddComponentParameter(12, "Value", _model.ServerName);
                        editor.AddComponentParameter(13, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => _model.ServerName = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<EditorWithLabelFor<string>>(15);
                    form.AddComponentParameter(16, "Expression", (Expression<Func<string>>)(() => _model.Comments));
                    form.AddAttribute(17, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<TextAreaInput>(18);
                        editor.AddComponentParameter(19, "Value", _model.Comments);
                        editor.AddComponentParameter(20, "ValueChanged",
                            EventCallback.Factory.Create<string>(this, value => _model.Comments = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();

                    form.OpenComponent<SubmitButtonsPanel>(22);
                    form.AddComponentParameter(23, "ShowSaveButton", true);
                    form.AddComponentParameter(24, "IsSaveLoading", _isLoading);
                    form.AddComponentParameter(25, "SaveButtonText", LocalizationHelper.Localize<Add>(this, "AddServer"));
                    form.AddComponentParameter(26, "ShowCancelAndExitButton", true);
                    form.AddComponentParameter(27, "OnCancelAndExitClick",
                        EventCallback.Factory.Create(this, NavigateToServersListPage));
                    form.AddComponentParameter(28, "ClearContainerStyle", true);
                    form.AddComponentParameter(29, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                    form.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
