/*
 * Renders the cloud folders tab as a single container of up to four link buttons: shared folders,
 * dashboard, drive maps and personal folders. Each button is shown only when its Control value is
 * in MenuItems, and its URL comes from BuildUrl. The buttons appear in this fixed order, and the
 * container is left empty when none of the four controls is present.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class CloudFoldersTab : BaseTab
{
    /// <summary>
    /// Each block opens a LinkButton with the same organizations-item class and differs only in
    /// control, icon class and localization key. The fixed sequence numbers must stay stable across
    /// renders for diffing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "cloud-folders");
        __builder.AddAttribute(2, "b-q042lmcfw5");
        // The Control names are used exactly as declared; the dashboard and drive-maps entries are
        // spelled Enterprisestorage while the folder entries use EnterpriseStorage.
        if (MenuItems.Contains(Control.SpaceExchangeServer_EnterpriseStorageFolders))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(3);
            __builder.AddComponentParameter(4, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders)));
            __builder.AddComponentParameter(5, "IconClass", "brilalin-folders");
            __builder.AddComponentParameter(6, "Class", "organizations-item");
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // Labels are resolved by key against CloudFoldersTab with a null fallback.
                __builder2.AddContent(8, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<CloudFoldersTab>(this, "SharedFolders", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_EnterprisestorageDashboard))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(9);
            __builder.AddComponentParameter(10, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EnterprisestorageDashboard)));
            __builder.AddComponentParameter(11, "IconClass", "brilalin-dashboard");
            __builder.AddComponentParameter(12, "Class", "organizations-item");
            __builder.AddAttribute(13, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(14, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<CloudFoldersTab>(this, "Dashboard", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_EnterprisestorageDriveMaps))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(15);
            __builder.AddComponentParameter(16, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EnterprisestorageDriveMaps)));
            __builder.AddComponentParameter(17, "IconClass", "brilalin-drive-maps");
            __builder.AddComponentParameter(18, "Class", "organizations-item");
            __builder.AddAttribute(19, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(20, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<CloudFoldersTab>(this, "DriveMaps", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_EnterpriseStoragePersonalFolders))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(21);
            __builder.AddComponentParameter(22, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EnterpriseStoragePersonalFolders)));
            __builder.AddComponentParameter(23, "IconClass", "brilalin-folder-user");
            __builder.AddComponentParameter(24, "Class", "organizations-item");
            __builder.AddAttribute(25, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(26, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<CloudFoldersTab>(this, "PersonalFolders", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        // Closes the cloud-folders container opened at the start of the render.
        __builder.CloseElement();
    }
}
