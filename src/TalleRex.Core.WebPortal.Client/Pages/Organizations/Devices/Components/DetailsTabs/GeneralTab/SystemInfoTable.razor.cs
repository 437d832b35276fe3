/*
 * Renders a SystemUi object as label/value rows by reading its public properties through
 * reflection at render time. Each property name is looked up in the localizer to get the label,
 * and the value is written as text; bool values are wrapped in a success or danger status chip.
 * LoadedUsers is skipped, and in place of CurrentUserName a LoadedUsersInfo component is rendered
 * with the whole Info object. That component appears wherever CurrentUserName falls in the order
 * GetProperties returns.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
    public class SystemInfoTable : ComponentBase
    {
        [Inject]
        public IStringLocalizer<SystemUi> Localizer { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public SystemUi Info { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no Info, nothing is rendered at all, not even the wrapper div.
            if (Info != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "agent-info-rows " + Class);
                builder.AddAttribute(2, "b-qmizjgd8mq");
                // Sequence numbers inside the loop are fixed per source position and repeat on
                // every iteration, as render-tree diffing expects for loops.
                foreach (PropertyInfo prop in Info.GetType().GetProperties())
                {
                    if (!prop.Name.Equals("LoadedUsers"))
                    {
                        if (prop.Name.Equals("CurrentUserName"))
                        {
                            builder.OpenComponent<LoadedUsersInfo>(3);
                            builder.AddComponentParameter(4, "Info", Info);
                            builder.CloseComponent();
                        }
                        else
                        {
                            object? value = prop.GetValue(Info);
                            // Properties whose value is null produce no row.
                            if (value != null)
                            {
                                bool isBool = value is bool;
                                string rawValue = value.ToString()!;
                                // For example, true gives "success", false gives "danger", and any
                                // non-bool value gives null, so it renders as plain text.
                                string? chipVariant = isBool ? ((bool)value ? "success" : "danger") : null;

                                builder.OpenElement(5, "div");
                                builder.AddAttribute(6, "class", "agent-info-row");
                                builder.AddAttribute(7, "b-qmizjgd8mq");
                                builder.OpenElement(8, "span");
                                builder.AddAttribute(9, "class", "agent-info-label");
                                builder.AddAttribute(10, "b-qmizjgd8mq");
                                // The property name is the resource key, so a missing translation
                                // shows the raw property name.
                                builder.AddContent(11, (string)Localizer[prop.Name]);
                                builder.CloseElement();
                                builder.AddMarkupContent(12, "\r\n                        ");
                                builder.OpenElement(13, "span");
                                builder.AddAttribute(14, "class", "agent-info-value");
                                builder.AddAttribute(15, "b-qmizjgd8mq");
                                if (chipVariant != null)
                                {
                                    builder.OpenElement(16, "span");
                                    builder.AddAttribute(17, "class", "status-chip status-chip--" + chipVariant);
                                    builder.AddAttribute(18, "b-qmizjgd8mq");
                                    builder.OpenElement(19, "i");
                                    // The icon class follows the chip variant, so a true value
                                    // gets the mark icon and a false value gets the cross icon.
                                    builder.AddAttribute(20, "class", chipVariant == "success" ? "brilalin-rounded-mark" : "brilalin-circle-cross");
                                    builder.AddAttribute(21, "b-qmizjgd8mq");
                                    builder.CloseElement();
                                    builder.AddMarkupContent(22, "\r\n                                    ");
                                    // Bool values show their ToString text, "True" or "False",
                                    // next to the icon.
                                    builder.AddContent(23, rawValue);
                                    builder.CloseElement();
                                }
                                else
                                {
                                    builder.AddContent(24, rawValue);
                                }
                                // Closes the value span, and the next line closes the row div
                                // opened for this property.
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                        }
                    }
                }
                builder.CloseElement();
            }
        }

    }
}
