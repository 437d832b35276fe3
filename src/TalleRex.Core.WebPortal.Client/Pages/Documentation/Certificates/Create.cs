/*
 * Blazor page at /documentation/certificates/create that hosts a CertificateEditor inside a
 * PageContainerExt and binds it to a new DocCertificateEditionModel. The userId query value goes
 * to the editor. On save, OnSave stamps that value onto the model and then sends the model to the
 * certificates controller. If the call succeeds, the page navigates to the certificate index for
 * the same user; if it throws, the error is shown as a toast. _isLoading drives the container
 * spinner while the request runs.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates;

/// <summary>
/// Page with creating of the new certificate.
/// </summary>
[Route("/documentation/certificates/create")]
[Layout(typeof(MainLayout))]
[Authorize]
public class Create : ComponentBase
{
    private PageContainerExt _container;

    private bool _isLoading;

    /// <summary>
    /// Created once per page instance and passed to the editor by reference, so whatever the editor
    /// changes in it is exactly what OnSave sends.
    /// </summary>
    private DocCertificateEditionModel _model = new();

    /// <summary>
    /// Gets or sets id id of the user with password.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Inject]
    private IJSRuntime js { get; set; }

    [Inject]
    private NavigationManager navigationManager { get; set; }

    [Inject]
    private IDocCertificatesController docCertificates { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "certificate-create-page");
        builder.AddAttribute(2, "b-2aged99spq");
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.DocumentationCertificates_Add);
        builder.AddComponentParameter(5, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "Class", "certificate-create-panel");
        builder.AddComponentParameter(8, "BodyClass", "certificate-create-body");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "certificate-create-content");
            content.AddAttribute(12, "b-2aged99spq");
            content.OpenComponent<CertificateEditor>(13);
            content.AddComponentParameter(14, "Model", _model);
            // OnSave takes no argument, so the model the editor passes with the callback is
            // ignored and the page's own _model is sent. Creating the callback with this as
            // receiver makes the page re-render when the save task starts awaiting and again when
            // it completes, which is how the spinner becomes visible.
            content.AddComponentParameter(15, "OnSave", EventCallback.Factory.Create<DocCertificateEditionModel>(this, OnSave));
            content.AddComponentParameter(16, "UserId", UserId);
            content.AddComponentParameter(17, "IsCreation", true);
            content.AddComponentParameter(18, "AccessAddButtonStyle", ButtonStyle.Secondary);
            content.AddComponentParameter(19, "ConstrainFields", true);
            content.AddComponentParameter(20, "FileName", "cert.pfx");
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(21, value => _container = (PageContainerExt)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private async Task OnSave()
    {
        try
        {
            _isLoading = true;
            // Set just before sending, so the query-string user id always wins over any value left
            // in the model.
            _model.UserId = UserId;
            await docCertificates.Create(_model);
            // Reached only if Create returns without throwing; a failed create stays on the page
            // with the user's input intact.
            navigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, UserId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(js, ex);
        }
        finally
        {
            // Cleared on both the success and the failure path, so a failed save does not leave
            // the spinner running.
            _isLoading = false;
        }
    }
}
