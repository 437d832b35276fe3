using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;

/// <summary>
/// Modal para crear un certificado directamente desde contraseñas o llaves.
/// </summary>
public class LinkedCertificateCreationModal : ComponentBase
{
    #region Inyecciones
    // ------------------------------------------------------------------------------------
    // INYECCIONES
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Interoperabilidad JS.
    /// </summary>
    [Inject]
    private IJSRuntime js { get; set; }

    /// <summary>
    /// Controlador de documentación; se usa para obtener el nombre del elemento vinculado.
    /// </summary>
    [Inject]
    private IDocController doc { get; set; }

    /// <summary>
    /// Controlador de certificados.
    /// </summary>
    [Inject]
    private IDocCertificatesController docCertificates { get; set; }
    #endregion

    #region Parámetros
    // ------------------------------------------------------------------------------------
    // PARÁMETROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Identificador del objeto del que nace el certificado (contraseña o llave).
    /// </summary>
    [Parameter, EditorRequired]
    public int LinkedItemId { get; set; }

    /// <summary>
    /// Tipo del objeto del que nace el certificado.
    /// </summary>
    [Parameter, EditorRequired]
    public DocTagType LinkedItemType { get; set; }

    /// <summary>
    /// Identificador del usuario actual.
    /// </summary>
    [Parameter, EditorRequired]
    public int UserId { get; set; }

    /// <summary>
    /// Se lanza cuando el certificado se crea correctamente.
    /// </summary>
    [Parameter]
    public EventCallback OnSuccess { get; set; }

    /// <summary>
    /// Se lanza cuando falla el guardado.
    /// </summary>
    [Parameter]
    public EventCallback<Exception> OnError { get; set; }

    #endregion


    #region Miembros
    // ------------------------------------------------------------------------------------
    // MIEMBROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Modal que contiene el editor del certificado.
    /// </summary>
    private ModalDialog _modal;

    /// <summary>
    /// Editor reutilizado; sus reglas de validación se aplican al pulsar aceptar.
    /// </summary>
    private CertificateEditor _certificateEditor;

    /// <summary>
    /// Datos editables del certificado mientras está abierto.
    /// </summary>
    private DocCertificateEditionModel _model;

    /// <summary>
    /// Indica si el modal está abierto con un modelo preparado para el editor.
    /// </summary>
    private bool _shown;

    /// <summary>
    /// Indica si se están guardando los datos.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Indica si la apertura está consultando el nombre del elemento vinculado.
    /// </summary>
    private bool _isOpening;
    #endregion

    #region Renderizado
    // ------------------------------------------------------------------------------------
    // RENDERIZADO
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Pinta el modal con el editor del certificado.
    /// </summary>
    override protected void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "linked-certificate-creation-modal");

        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize(this, "ModalTitle"));
        builder.AddComponentParameter(4, "OnClosed", EventCallback.Factory.Create(this, OnClosed));
        builder.AddComponentParameter(5, "OnOkButtonClick", EventCallback.Factory.Create(this, OkClick));
        // The modal stays open on OK so that OkClick can validate and save first, closing only on
        // success.
        builder.AddComponentParameter(6, "CloseOnOk", false);
        builder.AddComponentParameter(7, "Width", "600px");
        builder.AddComponentParameter(8, "Scrollable", true);
        // OK stays disabled until a model is prepared, so OkClick cannot run against an empty
        // editor.
        builder.AddComponentParameter(9, "OkButtonDisabled", !_shown || _isSaving);
        builder.AddComponentParameter(10, "ShowCloseButton", !_isSaving);
        builder.AddComponentParameter(11, "CancelButtonDisabled", _isSaving);
        // Backdrop and Escape closing are off so that an in-progress save cannot be dismissed.
        builder.AddComponentParameter(12, "CloseOnBackdropClick", false);
        builder.AddComponentParameter(13, "CloseOnEscape", false);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
        {
            // The editor is built only while a model exists; OnClosed sets it to null, which
            // removes the editor and its state.
            if (!_shown)
            {
                return;
            }

            content.OpenElement(15, "fieldset");
            content.AddAttribute(16, "disabled", _isSaving);
            content.OpenComponent<CertificateEditor>(17);
            content.AddComponentParameter(18, "Model", _model);
            content.AddComponentParameter(19, "IsCreation", true);
            content.AddComponentParameter(20, "UserId", UserId);
            content.AddComponentParameter(21, "HideButtons", true);
            content.AddComponentParameter(22, "FullWidthTags", true);
            content.AddComponentParameter(23, "AccessAddButtonStyle", ButtonStyle.Secondary);
            content.AddComponentParameter(24, "FileName", "cert.pfx");
            content.AddComponentReferenceCapture(25, editor => _certificateEditor = (CertificateEditor)editor);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(26, modal => _modal = (ModalDialog)modal);
        builder.CloseComponent();

        builder.CloseElement();
    }
    #endregion

    #region Funciones Públicas
    // ------------------------------------------------------------------------------------
    // FUNCIONES PÚBLICAS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Abre el modal si no se está guardando, abriendo ni mostrando ya otra creación.
    /// </summary>
    public async Task OpenDialog()
    {
        // Guards against reentry: a double open would overwrite the model or open the dialog
        // twice.
        if (_isSaving || _shown || _isOpening)
        {
            return;
        }

        // Si los parámetros cambian mientras se consulta el nombre, el resultado se descarta.
        (int, int, DocTagType) context = (UserId, LinkedItemId, LinkedItemType);
        _isOpening = true;
        try
        {
            // Nombre del elemento vinculado para la etiqueta del certificado.
            string documentName = await doc.GetTagName(UserId, LinkedItemType, LinkedItemId);
            (int UserId, int LinkedItemId, DocTagType type) currentContext = (UserId, LinkedItemId, LinkedItemType);
            // If UserId or the linked item changed while awaiting the name, the fetched name may
            // belong to another item, so the open is abandoned.
            if (currentContext != context)
            {
                return;
            }

            _model = new();

            DocTag tag = new()
            {
                Id = LinkedItemId,
                Type = LinkedItemType,
                Name = documentName
            };

            _model.UserId = UserId;
            // Union avoids a duplicate tag in case the new model already contains an equal one.
            _model.Tags = [.. _model.Tags.Union([tag])];
            _shown = true;
            // Renders the editor before the dialog opens, so its content is ready when it becomes
            // visible.
            StateHasChanged();

            await _modal.OpenDialog();
        }
        finally
        {
            // Cleared even on an abandoned or failed open, so a later OpenDialog is not blocked
            // forever.
            _isOpening = false;
        }
    }
    #endregion

    #region Funciones Privadas
    // ------------------------------------------------------------------------------------
    // FUNCIONES PRIVADAS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Limpia el modelo cuando el modal ha terminado su ciclo de apertura y cierre.
    /// </summary>
    private void OnClosed()
    {
        _shown = false;
        _model = null;
        _isSaving = false;
        // _modal may still be unset if the dialog never rendered.
        _modal?.SetInProcess(false);
        StateHasChanged();
    }
    #endregion

    #region Eventos
    // ------------------------------------------------------------------------------------
    // EVENTOS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Valida, crea el certificado y cierra el modal al terminar.
    /// </summary>
    private async Task OkClick()
    {
        // Validate runs last, only once every other precondition has been met.
        if (_isSaving || !_shown || _model is null || _certificateEditor is null || !_certificateEditor.Validate())
        {
            return;
        }

        // A reference is kept because OnClosed can null _model during the awaits below.
        DocCertificateEditionModel model = _model;
        bool closeStarted = false;
        _isSaving = true;
        _modal.SetInProcess(true);
        try
        {
            // The spinner is disposed on leaving the try, whether the call succeeds or throws.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(js);
            await docCertificates.Create(model);
            // The close is awaited before success is reported, so OnSuccess runs after the modal
            // starts closing.
            await _modal.Close();
            closeStarted = true;
            await OnSuccess.InvokeAsync();
        }
        catch (Exception ex)
        {
            await OnError.InvokeAsync(ex);
        }
        finally
        {
            // After a close has started, OnClosed resets these flags; resetting here would
            // re-enable the buttons on a closing dialog.
            if (!closeStarted)
            {
                _isSaving = false;
                _modal.SetInProcess(false);
            }
        }
    }
    #endregion
}
