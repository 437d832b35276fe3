/*
 * Shows a three-step wizard built from the Steps, Step, StepsContent and StepPanel components, all
 * using int as the step-id type. The field _step is bound two-way to Steps through SelectedStepId
 * and SelectedStepIdChanged, so whichever step Steps reports becomes the value passed back on the
 * next render. Steps receives two fragments: Items, holding one Step header per id, and Content,
 * holding a StepsContent with one StepPanel per id. The header ids and panel ids are the same set,
 * 1 to 3, so each header has a panel with a matching id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class StepsShowcase : ComponentBase
    {
        /// <summary>
        /// Starts at 1, matching the first Step and StepPanel, so the initial SelectedStepId names
        /// the Account step.
        /// </summary>
        int _step = 1;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "steps");
            __builder.AddComponentParameter(2, "Title", "Step / StepsContent");
            __builder.AddComponentParameter(3, "IsWip", true);
            __builder.AddAttribute(4, "Subtitle", (RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Wizard-style stepper with header (Steps) + body (StepsContent + StepPanel)");
            }
            ));
            __builder.AddAttribute(6, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Three-step wizard</h3>\r\n                <span>Bound SelectedStepId — use Next / Previous from inside StepPanel</span></div>\r\n            ");
                // The type argument int must match that of every Step, StepsContent and StepPanel
                // below, and the type of _step, so that StepId and SelectedStepId values are the
                // same type.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.Steps<int>>(10);
                // Set to true here; what the done button does is decided inside Steps.
                __builder2.AddComponentParameter(11, "IsDoneButtonVisible", true);
                __builder2.AddComponentParameter(12, "SelectedStepId", _step);
                // Creating the callback with this as its receiver assigns the reported step to
                // _step and re-renders this showcase, so the next render hands the new id back
                // through SelectedStepId. Without the assignment, each re-render would pass the
                // old id again.
                __builder2.AddComponentParameter(13, "SelectedStepIdChanged", EventCallback.Factory.Create<int>(this, __value => _step = __value));
                // Items is the header fragment: each Step carries an id and a text label as its
                // ChildContent.
                __builder2.AddAttribute(14, "Items", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.Step<int>>(15);
                    // Header ids 1, 2 and 3 pair with the StepPanel ids 1, 2 and 3 in the Content
                    // fragment, so adding a step means adding both a header and a panel with the
                    // same id.
                    __builder3.AddComponentParameter(16, "StepId", 1);
                    __builder3.AddAttribute(17, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(18, "Account");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(19, "\r\n                    ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.Step<int>>(20);
                    __builder3.AddComponentParameter(21, "StepId", 2);
                    __builder3.AddAttribute(22, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(23, "Profile");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(24, "\r\n                    ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.Step<int>>(25);
                    __builder3.AddComponentParameter(26, "StepId", 3);
                    __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(28, "Confirm");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                // Content is the body fragment: a single StepsContent wrapping the panels, one per
                // step id.
                __builder2.AddAttribute(29, "Content", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.StepsContent<int>>(30);
                    __builder3.AddAttribute(31, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.StepPanel<int>>(32);
                        // StepId 1 here is the same id as the Account header above.
                        __builder4.AddComponentParameter(33, "StepId", 1);
                        __builder4.AddAttribute(34, "ChildContent", (RenderFragment)((__builder5) => {
                            // Each panel's body is static markup, so nothing inside the panels
                            // reads or writes _step.
                            __builder5.AddMarkupContent(35, "<h4>Step 1 — Account</h4>\r\n                            ");
                            __builder5.AddMarkupContent(36, "<p>Pick a username and password.</p>");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(37, "\r\n                        ");
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.StepPanel<int>>(38);
                        __builder4.AddComponentParameter(39, "StepId", 2);
                        __builder4.AddAttribute(40, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(41, "<h4>Step 2 — Profile</h4>\r\n                            ");
                            __builder5.AddMarkupContent(42, "<p>Enter your name and contact info.</p>");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(43, "\r\n                        ");
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.Steps.StepPanel<int>>(44);
                        __builder4.AddComponentParameter(45, "StepId", 3);
                        __builder4.AddAttribute(46, "ChildContent", (RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(47, "<h4>Step 3 — Confirm</h4>\r\n                            ");
                            __builder5.AddMarkupContent(48, "<p>Review and submit.</p>");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                // Ends Steps. The closes inside the nested fragments end the last StepPanel and
                // then StepsContent, and every close must mirror the order of the opens.
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
