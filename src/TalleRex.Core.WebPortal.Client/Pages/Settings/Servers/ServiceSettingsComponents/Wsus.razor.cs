/*
 * Renders the WSUS service settings. Once Model is non-null, an EditForm edits the Autopilot root
 * computer group as text. A certificate editor below it either accepts a .cer upload or shows the
 * stored serial number with a delete link. An upload reads the file into memory, asks the injected
 * DocCertificates service for the serial number, and stores the raw bytes as Base64 in
 * CertificateData; deleting blanks both fields. Which branch renders depends only on whether
 * CertificateSerialNumber is null or empty, so LoadFiles and OnCertDeleteClick each set both
 * certificate fields together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registered as "Wsus". The injected DocCertificates client is its only dependency beyond the base
/// class.
/// </summary>
[ServiceSettingsComponent("Wsus")]
public class Wsus : BaseServiceSettingsComponent<WsusSettingsUi>
{

    /// <summary>
    /// Blazor fills this property by injection when the component is created. The null! initializer
    /// only silences the nullable warning, and in this class only LoadFiles uses the property.
    /// </summary>
    [Inject]
    private IDocCertificatesController DocCertificates { get; set; } = null!;

    /// <summary>
    /// Builds the tree with fixed sequence numbers. The certificate editor's two branches take
    /// separate ranges, 18 to 22 and 23 to 31, so Blazor never confuses them when the branch
    /// switches.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(this.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            if ((this.Model is not null))
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(7);
                __builder3.AddComponentParameter(8, "For", 
#nullable restore
#line 7 "Wsus.razor"
               (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.AutopilotRootComputerGroup)

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
                    __builder4.AddComponentParameter(11, "Value", 
#nullable restore
#line 8 "Wsus.razor"
                    Model.AutopilotRootComputerGroup

#line default
#line hidden
#nullable disable
);
                    // Text changes assign Model.AutopilotRootComputerGroup directly through the
                    // callback. No other step copies this value.
                    __builder4.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Model.AutopilotRootComputerGroup = __value, Model.AutopilotRootComputerGroup)));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                }));
                // Form is captured here, and the EditForm closes right after. The certificate
                // editor that follows therefore sits outside this form, though still inside the
                // Model check.
                __builder2.AddComponentReferenceCapture(13, (__value) => {
#nullable restore
#line 11 "Wsus.razor"
Form = (global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n        ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(15);
                __builder2.AddComponentParameter(16, "For", 
#nullable restore
#line 13 "Wsus.razor"
                  (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.CertificateSerialNumber)

#line default
#line hidden
#nullable disable
);
                __builder2.AddComponentParameter(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // With no serial number (null or "") the file input is shown. Any non-empty
                    // serial shows the read-only view instead, whatever CertificateData holds.
                    if (string.IsNullOrEmpty(this.Model.CertificateSerialNumber))
                    {
                        __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FormControl>(18);
                        __builder3.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.InputFile>(20);
                            // The accept filter only narrows what the browser's file picker
                            // suggests. LoadFiles reads whatever file arrives.
                            __builder4.AddComponentParameter(21, "accept", ".cer");
                            __builder4.AddComponentParameter(22, "OnChange", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs>(this, 
#nullable restore
#line 15 "Wsus.razor"
                                               LoadFiles

#line default
#line hidden
#nullable disable
)));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }
                    else
                    {
                        __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FormControl>(23);
                        __builder3.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // Shows the serial number text, a space, and then a Delete link whose
                            // text is localized.
                            __builder4.AddContent(25, 
#nullable restore
#line 18 "Wsus.razor"
                    Model.CertificateSerialNumber

#line default
#line hidden
#nullable disable
            );
                            __builder4.AddContent(26, " ");
                            __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(27);
                            __builder4.AddComponentParameter(28, "Class", "ml-2");
                            __builder4.AddComponentParameter(29, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
#nullable restore
#line 19 "Wsus.razor"
                                                  OnCertDeleteClick

#line default
#line hidden
#nullable disable
            )));
                            __builder4.AddAttribute(30, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(31, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Wsus>(this, 
#nullable restore
#line 20 "Wsus.razor"
                               "Delete"

#line default
#line hidden
#nullable disable
                , null));
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }
                }));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Reads the file from e.File through OpenReadStream with its default size limit, so a larger
    /// file makes the read throw before either model field changes. The bytes are buffered in full
    /// because they are needed twice: once sent to GetCertificateSerialNumber and once
    /// Base64-encoded.
    /// </summary>
    private async Task LoadFiles(InputFileChangeEventArgs e)
    {
        using var ms = new MemoryStream();
        await using (var stream = e.File.OpenReadStream())
        {
            await stream.CopyToAsync(ms);
        }
        var data = ms.ToArray();
        // The serial number is fetched first, so if that call throws, CertificateData keeps its
        // old value. When it returns a non-empty serial, the next render switches to the read-only
        // view.
        Model!.CertificateSerialNumber = await DocCertificates.GetCertificateSerialNumber(data);
        // Base64 turns every 3 bytes into 4 characters; for example, a 1,200-byte certificate
        // becomes a 1,600-character string.
        Model!.CertificateData = Convert.ToBase64String(data);
    }

    /// <summary>
    /// Blanking both fields to "" makes IsNullOrEmpty true. After the re-render that the click
    /// callback triggers, the file input is shown again so a new certificate can be uploaded.
    /// </summary>
    private void OnCertDeleteClick()
    {
        Model!.CertificateData = "";
        Model!.CertificateSerialNumber = "";
    }

}
