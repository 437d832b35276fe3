#pragma warning disable 1591

using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Plain ComponentBase subclass that overrides only the render step, so it has no parameters,
    /// no lifecycle code and no fields, and re-renders only when its parent re-renders it.
    /// </summary>
    public class ProgressBarShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds the whole tree in one pass: it opens the ShowcaseSection, sets its parameters and
        /// fragments, then closes it, so each Open call must be matched by a Close in the same
        /// nesting order. The integer first argument of every call is a sequence number that the
        /// renderer uses to match frames between renders; the numbers rise in source order and must
        /// stay fixed literals, not values computed at run time, or diffing can mismatch frames.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // ShowcaseSection is the single root frame; its Id "progress-bar" is presumably used
            // elsewhere to link to this block, so renaming it could affect any such link.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "progress-bar");
            __builder.AddComponentParameter(2, "Title", "ProgressBar (linear)");
            // IsWip is passed as the literal true; this component only sets it and does not read
            // it back.
            __builder.AddComponentParameter(3, "IsWip", 
#nullable restore
#line 3 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
              true

#line default
#line hidden
#nullable disable
            );
            // Subtitle is given as a RenderFragment rather than a string, so the lambda runs only
            // when ShowcaseSection renders that fragment, and the text is added as encoded text
            // content, not as markup.
            __builder.AddAttribute(4, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Quota-style horizontal progress with thresholds");
            }
            ));
            // Body holds all the demo content, and this fragment also runs only when
            // ShowcaseSection renders it; it uses its own builder (__builder2), and the sequence
            // numbers continue from the outer ones, 7 onward.
            __builder.AddAttribute(6, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                // The header is added as one raw markup block, so it is inserted as HTML without
                // encoding, and the renderer does not diff inside it the way it diffs element
                // frames.
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Label as suffix</h3>\r\n                <span>ProgressBarType.LabelAsSuffix — \"5 of 10\"</span></div>\r\n            ");
                // First example: a maximum of 10 and a current value of 5 with the suffix label
                // type, which the header text spells out as "5 of 10".
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(10);
                // The long literals (10L, 5L) match the component's long-typed value parameters; a
                // plain int literal here would not match a parameter of type long.
                __builder2.AddComponentParameter(11, "ValueMax", 
#nullable restore
#line 10 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                  10L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(12, "ValueNow", 
#nullable restore
#line 10 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                       5L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(13, "ProgressBarVisible", 
#nullable restore
#line 10 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                     true

#line default
#line hidden
#nullable disable
                );
                // The enum value sets the label style; ProgressBarVisible is set to true on every
                // instance in this file.
                __builder2.AddComponentParameter(14, "ProgressBarType", 
#nullable restore
#line 10 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                                   ProgressBarType.LabelAsSuffix

#line default
#line hidden
#nullable disable
                );
                // BarWidth is a CSS length string, passed as-is.
                __builder2.AddComponentParameter(15, "BarWidth", "200px");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                // The whitespace markup between blocks only reproduces the spacing of the page
                // layout and has no effect on behaviour.
                __builder2.AddMarkupContent(16, "\r\n\r\n        ");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "demo-section");
                __builder2.AddMarkupContent(19, "<div class=\"demo-section-header\"><h3>Percent label</h3>\r\n                <span>ProgressBarType.WithPercentLabel</span></div>\r\n            ");
                // Second example uses the percent label with 42 out of 100, so the ratio it
                // displays is 42/100, which is 42%.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(20);
                __builder2.AddComponentParameter(21, "ValueMax", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                  100L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(22, "ValueNow", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                        42L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(23, "ProgressBarVisible", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                     true

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(24, "ProgressBarType", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                                   ProgressBarType.WithPercentLabel

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(25, "BarWidth", "200px");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(26, "\r\n\r\n        ");
                __builder2.OpenElement(27, "div");
                __builder2.AddAttribute(28, "class", "demo-section");
                __builder2.AddMarkupContent(29, "<div class=\"demo-section-header\"><h3>Thresholds</h3>\r\n                <span>ValueWarning / ValueDanger drive the colour change</span></div>\r\n            ");
                // The thresholds block nests a demo-stack-sm div inside the demo-section div, so
                // this block needs two CloseElement calls at its end, where the two earlier blocks
                // need one.
                __builder2.OpenElement(30, "div");
                __builder2.AddAttribute(31, "class", "demo-stack-sm");
                // The three threshold bars share a maximum of 100, a warning level of 50 and a
                // danger level of 80, and only ValueNow differs; this first bar has 30, which is
                // below both levels.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(32);
                __builder2.AddComponentParameter(33, "ValueMax", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                      100L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(34, "ValueNow", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                            30L

#line default
#line hidden
#nullable disable
                );
                // ValueWarning and ValueDanger are the only parameters here that the first two
                // examples do not set.
                __builder2.AddComponentParameter(35, "ValueWarning", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                  50L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(36, "ValueDanger", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                     80L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(37, "ProgressBarVisible", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                         true

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(38, "ProgressBarType", 
#nullable restore
#line 27 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                                       ProgressBarType.WithPercentLabel

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(39, "BarWidth", "200px");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(40, "\r\n                ");
                // The second threshold bar has 65, which is at or above the warning level of 50
                // and below the danger level of 80.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(41);
                __builder2.AddComponentParameter(42, "ValueMax", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                      100L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(43, "ValueNow", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                            65L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(44, "ValueWarning", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                  50L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(45, "ValueDanger", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                     80L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(46, "ProgressBarVisible", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                         true

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(47, "ProgressBarType", 
#nullable restore
#line 33 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                                       ProgressBarType.WithPercentLabel

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(48, "BarWidth", "200px");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(49, "\r\n                ");
                // The third threshold bar has 92, which is above both the warning level of 50 and
                // the danger level of 80, so together the three bars cover each side of both
                // levels.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar>(50);
                __builder2.AddComponentParameter(51, "ValueMax", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                      100L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(52, "ValueNow", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                            92L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(53, "ValueWarning", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                  50L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(54, "ValueDanger", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                     80L

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(55, "ProgressBarVisible", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                         true

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(56, "ProgressBarType", 
#nullable restore
#line 39 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/ProgressBarShowcase.razor"
                                                                                                       ProgressBarType.WithPercentLabel

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(57, "BarWidth", "200px");
                __builder2.CloseComponent();
                // The first CloseElement ends the demo-stack-sm div and the second ends the
                // surrounding demo-section div.
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at the start; the Subtitle and Body fragments are
            // passed as its parameters, not as child frames in this tree.
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
