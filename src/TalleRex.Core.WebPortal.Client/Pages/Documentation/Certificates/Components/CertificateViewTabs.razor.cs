using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Threading.Tasks;
using NavTabsComponent = TalleRex.Core.WebPortal.Components.NavTabs.NavTabs;
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;

/// <summary>
/// Pestañas de navegación entre las distintas vistas de un certificado.
/// </summary>
public class CertificateViewTabs : ComponentBase, IAsyncDisposable
{
    #region Inyecciones
    // ------------------------------------------------------------------------------------
    // INYECCIONES
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Utilidades JS comunes; se usan para detectar clics fuera del dropdown móvil.
    /// </summary>
    [Inject]
    private CommonJS CommonJs { get; set; }
    #endregion



    #region Parámetros
    // ------------------------------------------------------------------------------------
    // PARÁMETROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Vista que debe aparecer como activa.
    /// </summary>
    [Parameter]
    public CertificateViewTab ActiveTab { get; set; }

    /// <summary>
    /// Identificador del certificado que se está viendo.
    /// </summary>
    [Parameter, EditorRequired]
    public int CertificateId { get; set; }

    /// <summary>
    /// Identificador del usuario actual.
    /// </summary>
    [Parameter, EditorRequired]
    public int UserId { get; set; }
    #endregion


    #region Miembros
    // ------------------------------------------------------------------------------------
    // MIEMBROS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Pestañas de navegación, visibles en escritorio y en el selector móvil.
    /// </summary>
    private NavTabItem[] _tabItems;

    /// <summary>
    /// Indica si el dropdown móvil está abierto.
    /// </summary>
    private bool _isDropdownOpen;

    /// <summary>
    /// Indica si el componente ya ha sido eliminado y no debe usar JS.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// Texto de la vista activa para mostrar en móvil.
    /// </summary>
    private string _activeTabText;

    /// <summary>
    /// Ruta de la vista activa para mostrar en móvil.
    /// </summary>
    private string _activeTabUrl;

    /// <summary>
    /// Referencia al contenedor del dropdown móvil.
    /// </summary>
    private ElementReference _mobileDropdownRef;

    /// <summary>
    /// Referencia JS del detector de clics fuera; se libera al eliminar el componente.
    /// </summary>
    private IJSObjectReference _clickOutsideHandler;

    /// <summary>
    /// Referencia .NET usada por JS para notificar clics fuera.
    /// </summary>
    private DotNetObjectReference<CertificateViewTabs> _dotNetRef;
    #endregion


    #region Renderizado
    // ------------------------------------------------------------------------------------
    // RENDERIZADO
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Pinta las pestañas de escritorio y el selector móvil.
    /// </summary>
    override protected void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants rather than computed, so the diff stays stable
        // between renders; each call site keeps its own number even inside the loop and the
        // conditional branches.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "certificate-view-tabs");

        // Escritorio
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "certificate-view-tabs-desktop");
        builder.OpenComponent<NavTabsComponent>(4);
        builder.AddComponentParameter(5, "Items", _tabItems);
        builder.AddComponentParameter(6, "Class", "mb-2");
        builder.CloseComponent();
        builder.CloseElement();

        // Móvil
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "certificate-view-tabs-mobile");
        // The captured element is what the click-outside detector receives on the first render, so
        // this div must be rendered before OnAfterRenderAsync runs.
        builder.AddElementReferenceCapture(9, element => _mobileDropdownRef = element);

        builder.OpenElement(10, "a");
        builder.AddAttribute(11, "class", "certificate-view-tabs-mobile-active");
        builder.AddAttribute(12, "href", _activeTabUrl);
        builder.AddContent(13, _activeTabText);
        builder.CloseElement();

        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "type", "button");
        builder.AddAttribute(16, "class", "certificate-view-tabs-mobile-trigger");
        builder.AddAttribute(17, "title", _activeTabText);
        builder.AddAttribute(18, "aria-label", _activeTabText);
        // aria-expanded is written as an explicit "true"/"false" string so it is always present.
        builder.AddAttribute(19, "aria-expanded", _isDropdownOpen ? "true" : "false");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
        builder.AddMarkupContent(21, "<i class=\"brilalin-context-menu\" aria-hidden=\"true\"></i>");
        builder.CloseElement();

        // The option list exists in the DOM only while open; closing removes it rather than hiding
        // it.
        if (_isDropdownOpen)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "certificate-view-tabs-mobile-dropdown");
            foreach (NavTabItem item in _tabItems)
            {
                builder.OpenElement(24, "a");
                // Inactive options end with a trailing space in the class string, which the
                // browser ignores.
                builder.AddAttribute(25, "class", "certificate-view-tabs-mobile-option " + (item.IsActive ? "active" : ""));
                builder.AddAttribute(26, "href", item.Url);
                // A null value makes Blazor omit aria-current, so only the active option carries
                // it.
                builder.AddAttribute(27, "aria-current", item.IsActive ? "page" : null);
                // Closing on click hides the list right away, even before any navigation
                // completes.
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDropdown));
                builder.AddContent(29, item.Text);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion


    #region Navegación
    // ------------------------------------------------------------------------------------
    // NAVEGACIÓN
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Construye las pestañas y la vista activa a partir de los parámetros.
    /// </summary>
    override protected void OnParametersSet()
    {
        // Tabs are rebuilt on every parameter set, so a change in CertificateId or UserId updates
        // every URL.
        CertificateViewTab[] views = [CertificateViewTab.General, CertificateViewTab.History, CertificateViewTab.Logs];
        _tabItems = [.. views.Select(tab => new NavTabItem
        {
            Text = LocalizationHelper.Localize(tab),
            IsActive = tab == ActiveTab,
            Url = UrlInfo.BuildUrl
            (
                control: GetControl(tab),
                userId: UserId,
                queryParams: new()
                {
                    { QueryParam.DocumentationCertificates_CertificateId, $"{CertificateId}" }
                }
            )
        })];

        // Vista activa; si no hay ninguna, se usa la primera.
        NavTabItem activeTab = _tabItems.FirstOrDefault(tab => tab.IsActive) ?? _tabItems.First();
        // When ActiveTab matches none of the three views, the General tab's text and URL are
        // shown, even though no tab is marked active.
        _activeTabText = activeTab.Text;
        _activeTabUrl = activeTab.Url;

        base.OnParametersSet();
    }

    /// <summary>
    /// Obtiene el control de ruta asociado a una vista.
    /// </summary>
    private static Control GetControl(CertificateViewTab tab)
    {
        // Any view added to CertificateViewTab must also be mapped here, or building the tabs
        // throws for that value.
        return tab switch
        {
            CertificateViewTab.General => Control.DocumentationCertificates_View,
            CertificateViewTab.History => Control.DocumentationCertificates_History,
            CertificateViewTab.Logs => Control.DocumentationCertificates_Logs,
            _ => throw new ArgumentOutOfRangeException(nameof(tab), tab, null),
        };
    }
    #endregion



    #region Metodos
    // ------------------------------------------------------------------------------------
    // METODOS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Prepara el detector de clics fuera en el primer renderizado.
    /// </summary>
    override protected async Task OnAfterRenderAsync(bool firstRender)
    {
        // The detector is created once for the component's lifetime; it is never re-registered.
        if (firstRender && !_isDisposed)
        {
            try
            {
                // Referencia a .NET para el evento JS
                _dotNetRef = DotNetObjectReference.Create(this);

                // Inicializar detector de clics fuera
                _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_mobileDropdownRef, false, _dotNetRef);

                // Si el componente se eliminó durante la espera, liberar aquí el detector.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }
            catch (ObjectDisposedException)
            {
                // If the component is torn down during setup, the flag stops later JS use and
                // DisposeAsync skips a handler that was never assigned.
                _isDisposed = true;
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Abre o cierra el selector móvil.
    /// </summary>
    private void ToggleDropdown()
    {
        _isDropdownOpen = !_isDropdownOpen;
    }

    /// <summary>
    /// Cierra el selector móvil.
    /// </summary>
    private void CloseDropdown()
    {
        _isDropdownOpen = false;
    }
    #endregion



    #region Eventos
    // ------------------------------------------------------------------------------------
    // EVENTOS
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Cierra el selector cuando se hace clic fuera.
    /// </summary>
    [JSInvokable]
    public void OnClickOutside()
    {
        // Ignores clicks outside while closed, so no rerender is triggered on every page click.
        if (!_isDropdownOpen)
        {
            return;
        }

        _isDropdownOpen = false;
        // Called from JS outside Blazor's event pipeline, so the rerender must be requested
        // explicitly.
        StateHasChanged();
    }
    #endregion



    #region Dispose
    // ------------------------------------------------------------------------------------
    // DISPOSE
    // ------------------------------------------------------------------------------------

    /// <summary>
    /// Libera el detector JS y la referencia .NET usada por el componente.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Set first so that a first render still in flight does not start JS setup.
        _isDisposed = true;

        if (_clickOutsideHandler is not null)
        {
            try
            {
                // The JS side is told to remove its listener before the reference is released.
                await _clickOutsideHandler.InvokeVoidAsync("dispose");
                await _clickOutsideHandler.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
            }
        }

        // Released last so JS cannot call back into a disposed component while its listener is
        // still being removed.
        _dotNetRef?.Dispose();
    }
    #endregion
}
