/*
 * Renders a tab body as one div of link buttons, one per Exchange Online feature, each shown only
 * when its Control constant is present in the inherited MenuItems collection. For each visible
 * entry, the inherited BuildUrl turns the same constant into the link target, and
 * LocalizationHelper supplies the label using a key tied to this type. The tab keeps no state of
 * its own, so what appears and where each link points depend on MenuItems and BuildUrl at the
 * moment the tree is built. Links appear in the fixed order of the checks below, whatever the
 * order of entries in MenuItems.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

/// <summary>
/// Adds no fields or parameters, and its only override is the render method, so all other
/// behaviour, including MenuItems and BuildUrl, comes from BaseTab.
/// </summary>
public class ExchangeOnlineTab:BaseTab
{
    /// <summary>
    /// Each call rebuilds the whole tree, and Blazor compares it with the previous one by sequence
    /// number. A link that drops out of MenuItems between renders is removed, and one that appears
    /// is inserted, without disturbing the others.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The wrapper div is emitted on every render, so an empty MenuItems yields an empty div
        // with the exchange class rather than no markup at all.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "exchange");
        __builder.AddAttribute(2, "b-h98z0n04zk");
        // Each block uses six consecutive sequence numbers: 3 to 8 here, 9 to 14 in the next
        // block, and so on up to 75 to 80. These must stay fixed literals that are unique within
        // this method. A new link needs its own unused range, because reusing or computing numbers
        // would make the diff match the wrong elements.
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoMailboxes)) {
            __builder.OpenComponent<LinkButton>(3);
            // The same constant drives both the visibility check and BuildUrl, so the link target
            // corresponds to the entry that allowed it to show. TypeCheck only pins the argument
            // to string and passes the value through unchanged.
            __builder.AddComponentParameter(4, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoMailboxes)));
            __builder.AddComponentParameter(5, "IconClass", 
                      "brilalin-mailbox"
            );
            // Every link shares this class, so styling is uniform and only the icon and label tell
            // the entries apart.
            __builder.AddComponentParameter(6, "Class", "organizations-item");
            // The label is supplied as a child fragment, so the lambda, and with it the
            // localization lookup, runs when LinkButton renders its content rather than here. The
            // closure passes this so the lookup is tied to ExchangeOnlineTab.
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(8, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"Mailboxes")
                );
            }
            ));
            // Closing the component ends the parameters and child content added since
            // OpenComponent. Every Open inside an if must be closed inside that same if, so the
            // tree stays balanced whether or not the entry shows.
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoJournalingRules)) {
            __builder.OpenComponent<LinkButton>(9);
            __builder.AddComponentParameter(10, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoJournalingRules)));
            __builder.AddComponentParameter(11, "IconClass", 
                      "brilalin-book-o"
            );
            __builder.AddComponentParameter(12, "Class", "organizations-item");
            __builder.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(14, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"JournalingRules")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoRetentionPolicyTags)) {
            __builder.OpenComponent<LinkButton>(15);
            __builder.AddComponentParameter(16, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoRetentionPolicyTags)));
            __builder.AddComponentParameter(17, "IconClass", 
                      "brilalin-mark"
            );
            __builder.AddComponentParameter(18, "Class", "organizations-item");
            __builder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(20, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"RetentionPolicyTags")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoContacts)) {
            __builder.OpenComponent<LinkButton>(21);
            __builder.AddComponentParameter(22, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoContacts)));
            __builder.AddComponentParameter(23, "IconClass", 
                      "brilalin-book"
            );
            __builder.AddComponentParameter(24, "Class", "organizations-item");
            __builder.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(26, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"Contacts")
                );
            }
            ));
            __builder.CloseComponent();
        }
        // This constant puts ExchangeOnline in its name where most checks here use the Eo infix.
        // Names are taken as they stand from Control, so a search for one naming pattern alone
        // misses entries.
        if(MenuItems.Contains(Control.SpaceExchangeServer_ExchangeOnlineMailboxRules)) {
            __builder.OpenComponent<LinkButton>(27);
            __builder.AddComponentParameter(28, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_ExchangeOnlineMailboxRules)));
            // This icon class is also used for transport rules, and brilalin-mailbox-o is shared
            // by distribution lists and mail-enabled security groups, so an icon does not identify
            // a single entry.
            __builder.AddComponentParameter(29, "IconClass", 
                      "brilalin-notepad"
            );
            __builder.AddComponentParameter(30, "Class", "organizations-item");
            __builder.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(32, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"MailboxRules")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoStorageUsage)) {
            __builder.OpenComponent<LinkButton>(33);
            __builder.AddComponentParameter(34, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoStorageUsage)));
            __builder.AddComponentParameter(35, "IconClass", 
                      "brilalin-storage"
            );
            __builder.AddComponentParameter(36, "Class", "organizations-item");
            __builder.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(38, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"StorageUsage")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoDlists)) {
            __builder.OpenComponent<LinkButton>(39);
            __builder.AddComponentParameter(40, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoDlists)));
            __builder.AddComponentParameter(41, "IconClass", 
                      "brilalin-mailbox-o"
            );
            __builder.AddComponentParameter(42, "Class", "organizations-item");
            __builder.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The key DistributionLists differs from the constant suffix EoDlists. Keys are
                // plain strings, so renaming a constant leaves its label lookup unchanged.
                __builder2.AddContent(44, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"DistributionLists")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoTransportRules)) {
            __builder.OpenComponent<LinkButton>(45);
            __builder.AddComponentParameter(46, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoTransportRules)));
            __builder.AddComponentParameter(47, "IconClass", 
                      "brilalin-notepad"
            );
            __builder.AddComponentParameter(48, "Class", "organizations-item");
            __builder.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(50, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"TransportRules")
                );
            }
            ));
            __builder.CloseComponent();
        }
        // Uses the SpaceExchangeOnline_ prefix rather than SpaceExchangeServer_, as the
        // disclaimers check does, yet it goes through the same MenuItems test and BuildUrl as
        // every other entry.
        if(MenuItems.Contains(Control.SpaceExchangeOnline_EmailSignatureManagement)) {
            __builder.OpenComponent<LinkButton>(51);
            __builder.AddComponentParameter(52, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeOnline_EmailSignatureManagement)));
            __builder.AddComponentParameter(53, "IconClass", 
                      "brilalin-sign"
            );
            __builder.AddComponentParameter(54, "Class", "organizations-item");
            __builder.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The label key SignatureManagement drops the Email part of the constant name, so
                // the constant and the resource entry have to be matched by hand.
                __builder2.AddContent(56, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"SignatureManagement")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoDynamicDistributionLists)) {
            __builder.OpenComponent<LinkButton>(57);
            __builder.AddComponentParameter(58, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoDynamicDistributionLists)));
            __builder.AddComponentParameter(59, "IconClass", 
                      "brilalin-mailbox-arrow"
            );
            __builder.AddComponentParameter(60, "Class", "organizations-item");
            __builder.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(62, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"DynamicDistributionLists")
                );
            }
            ));
            __builder.CloseComponent();
        }
        // This link is separate from the retention policy tags link above. Each check is
        // independent, so any subset of the entries, including both retention links, can show at
        // once.
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoRetentionPolicy)) {
            __builder.OpenComponent<LinkButton>(63);
            __builder.AddComponentParameter(64, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoRetentionPolicy)));
            __builder.AddComponentParameter(65, "IconClass", 
                      "brilalin-policy"
            );
            __builder.AddComponentParameter(66, "Class", "organizations-item");
            __builder.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(68, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"RetentionPolicy")
                );
            }
            ));
            __builder.CloseComponent();
        }
        if(MenuItems.Contains(Control.SpaceExchangeOnline_Disclaimers)) {
            __builder.OpenComponent<LinkButton>(69);
            __builder.AddComponentParameter(70, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeOnline_Disclaimers)));
            __builder.AddComponentParameter(71, "IconClass", 
                      "brilalin-note"
            );
            __builder.AddComponentParameter(72, "Class", "organizations-item");
            __builder.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(74, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"Disclaimers")
                );
            }
            ));
            __builder.CloseComponent();
        }
        // This is the last entry, so its range ends at sequence 80, and a link appended after it
        // should start at 81 to keep the ranges distinct.
        if(MenuItems.Contains(Control.SpaceExchangeServer_EoMailEnabledSecurityGroups)) {
            __builder.OpenComponent<LinkButton>(75);
            __builder.AddComponentParameter(76, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EoMailEnabledSecurityGroups)));
            __builder.AddComponentParameter(77, "IconClass", 
                      "brilalin-mailbox-o"
            );
            __builder.AddComponentParameter(78, "Class", "organizations-item");
            __builder.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(80, 
                                              LocalizationHelper.Localize<ExchangeOnlineTab>(this,"MailEnabledSecurityGroups")
                );
            }
            ));
            __builder.CloseComponent();
        }
        // Closes the wrapper div opened at the start. It must stay the final call so that every
        // link button is nested inside it.
        __builder.CloseElement();
    }
}
