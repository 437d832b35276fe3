using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.IO;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;

/// <summary>
/// Componente para subir y descargar archivos PFX (certificados) en arrastrar-y-soltar.
/// </summary>
public class DocCertificateInput : ComponentBase
{
    #region Inyecciones
    // ------------------------------------------------------------------------------------
    // INYECCIONES
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Utilidades JS para descargar archivos.
    /// </summary>
    [Inject]
    private CommonJS commonJs { get; set; }
    #endregion

    #region Parámetros
    // ------------------------------------------------------------------------------------
    // PARÁMETROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Contenido del archivo PFX cargado en memoria (bytes).
    /// Vacío si no se ha subido ningún archivo.
    /// </summary>
    [Parameter]
    public byte[] Value { get; set; } = [];

    /// <summary>
    /// Evento que se lanza cuando el usuario selecciona un archivo nuevo.
    /// </summary>
    [Parameter]
    public EventCallback<byte[]> ValueChanged { get; set; }

    /// <summary>
    /// Función para obtener el contenido del archivo desde el servidor (usado en modo descarga en el formulario de edición).
    /// Cuando se proporciona, el botón de descargar está siempre visible y se llama a esta función si <see cref="Value"/> está vacío.
    /// </summary>
    [Parameter]
    public Func<Task<byte[]>> GetValueAsync { get; set; }

    /// <summary>
    /// Nombre del archivo para descargarlo.
    /// </summary>
    [Parameter, EditorRequired]
    public string FileName { get; set; }
    #endregion

    #region Miembros
    // ------------------------------------------------------------------------------------
    // MIEMBROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Tamaño máximo permitido para el archivo PFX: 5 MB.
    /// </summary>
    private const long MaxFileSizeBytes = 5 * 1024 * 1024;

    /// <summary>
    /// Nombre del archivo recién subido (se muestra y se usa como nombre de descarga).
    /// </summary>
    private string _uploadedFileName;

    /// <summary>
    /// Clase CSS que se aplica al dropzone según el estado del arrastrar-y-soltar («», «cert-dropzone-dragging»).
    /// </summary>
    private string _dragClass = "";

    /// <summary>
    /// Indica si se está procesando un archivo (convirtiéndolo a bytes).
    /// </summary>
    private bool _isUploading;
    #endregion

    #region Renderizado
    // ------------------------------------------------------------------------------------
    // RENDERIZADO
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Pinta la zona de subida, el nombre del archivo y el botón de descarga.
    /// </summary>
    override protected void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cert-upload-wrapper");

        // Zona de arrastrar-y-soltar
        builder.OpenElement(2, "div");
        // _dragClass is either empty or the dragging class; an empty value leaves a harmless
        // trailing space.
        builder.AddAttribute(3, "class", "cert-dropzone " + _dragClass);
        builder.OpenComponent<InputFile>(4);
        builder.AddComponentParameter(5, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileChange));
        // accept only filters the browser's picker; OnFileChange still checks the extension
        // because a drop bypasses it.
        builder.AddComponentParameter(6, "accept", ".pfx");
        builder.AddComponentParameter(7, "disabled", _isUploading);
        builder.AddComponentParameter(8, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragOver));
        builder.AddComponentParameter(9, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "cert-dropzone-content");
        if (_isUploading)
        {
            builder.OpenComponent<Spinner>(12);
            builder.AddComponentParameter(13, "CustomLabel", LocalizationHelper.Localize(this, "Uploading"));
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(14, "<div class=\"cert-dropzone-icon\"><i class=\"brilalin-cloud-arrow\"></i></div>");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "cert-dropzone-text");
            builder.AddContent(17, LocalizationHelper.Localize(this, "ChooseFile"));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // Nombre del archivo subido
        if (_uploadedFileName is not null)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "cert-file-name");
            builder.AddMarkupContent(20, "<i class=\"far fa-file-certificate\"></i>");
            builder.OpenElement(21, "span");
            builder.AddContent(22, _uploadedFileName);
            builder.CloseElement();
            builder.CloseElement();
        }

        // Descarga
        if (Value?.Length > 0 || GetValueAsync is not null)
        {
            builder.OpenComponent<LinkButton>(23);
            builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, Download));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(26, LocalizationHelper.Localize(this, "Download"));
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
    #endregion

    #region Metodos Privados
    // ------------------------------------------------------------------------------------
    // METODOS PRIVADOS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Convierte el stream de un archivo en un array de bytes.
    /// </summary>
    private static async Task<byte[]> GetBytes(IBrowserFile file)
    {
        // The limit is passed to the stream too; without it OpenReadStream uses its own smaller
        // default and throws on larger files that passed the size check.
        await using Stream stream = file.OpenReadStream(maxAllowedSize: MaxFileSizeBytes);
        using MemoryStream memoryStream = new();
        await stream.CopyToAsync(memoryStream);
        return memoryStream.ToArray();
    }
    #endregion

    #region Eventos
    // ------------------------------------------------------------------------------------
    // EVENTOS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Se lanza cuando el archivo cambia en el selector de archivos o al soltar uno en el dropzone.
    /// Valida y convierte el archivo a bytes y lo emite.
    /// </summary>
    private async Task OnFileChange(InputFileChangeEventArgs args)
    {
        // The drop ends the drag without a dragleave event, so the highlight is cleared here for
        // every outcome, including rejected files.
        _dragClass = "";

        // Validación de formato
        if (!args.File.Name.EndsWith(".pfx", StringComparison.OrdinalIgnoreCase))
        {
            await JsHelper.ToastError(commonJs, LocalizationHelper.Localize(this, "WrongFileFormat"));
            return;
        }

        // Validación de tamaño
        if (args.File.Size > MaxFileSizeBytes)
        {
            await JsHelper.ToastError(commonJs, LocalizationHelper.Localize(this, "FileTooLarge"));
            return;
        }

        // Conversión a bytes con indicador de carga
        _isUploading = true;
        // Forces the spinner to paint before the read starts, rather than after the handler
        // finishes.
        StateHasChanged();
        try
        {
            byte[] bytes = await GetBytes(args.File);
            // The name is set only after a successful read, so a failed upload keeps the previous
            // name.
            _uploadedFileName = args.File.Name;
            await ValueChanged.InvokeAsync(bytes);
        }
        catch (Exception ex)
        {
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(commonJs, ex);
        }
        finally
        {
            // No explicit rerender here; Blazor rerenders after the awaited handler completes.
            _isUploading = false;
        }
    }

    /// <summary>
    /// Activa el estilo CSS visual de «arrastrando sobre la zona».
    /// </summary>
    private void HandleDragOver()
    {
        _dragClass = "cert-dropzone-dragging";
    }

    /// <summary>
    /// Desactiva el estilo CSS visual cuando el arrastre sale de la zona.
    /// </summary>
    private void HandleDragLeave()
    {
        _dragClass = "";
    }

    /// <summary>
    /// Descarga el archivo PFX guardado en memoria o, si no está disponible, desde el servidor.
    /// </summary>
    private async Task Download()
    {
        // Does nothing when there is neither local content nor a way to fetch it.
        if (!(Value?.Length > 0) && GetValueAsync is null)
        {
            return;
        }

        // A freshly uploaded file keeps its own name on download; otherwise FileName is used.
        // Local bytes take priority over a server fetch.
        await commonJs.SaveAs(_uploadedFileName ?? FileName, Value?.Length > 0 ? Value : await GetValueAsync());
    }
    #endregion
}
