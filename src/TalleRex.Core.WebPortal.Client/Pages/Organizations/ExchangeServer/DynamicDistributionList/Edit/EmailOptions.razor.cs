/*
 * Edits the email addresses of a dynamic distribution list on a routed Blazor page. It loads the
 * options model for OrgItemId and Identity, then lets the user append addresses, make one selected
 * address primary and remove selected non-primary ones. Nothing is saved until submit sends the
 * whole model. The table selection lives in _selected, is updated through OnSelectionChanged, and
 * is also read by the button-state checks, which apply the same rules as the actions they gate.
 * Each edit reloads _table.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;

[ Authorize ]
[ Layout ( typeof ( MainLayout ) ) ]
[ Route ( "/organizations/exchange-server/dynamic-distribution-list/email" ) ]
public partial class EmailOptions : EditBase
{
    EmailOptionsUi _model ;

    protected override async Task InitializeAsync ( )
    {
        // The model is loaded only when Identity is set; otherwise _model stays null.
        if ( Identity != null ) _model = await Controller.GetEmailOptions ( OrgItemId , Identity ) ;
    }

    async Task SetPrimary ( )
    {
        // Exactly one address must be selected, because only one can be primary.
        if ( _selected.Length != 1 )
        {
            await Js.ToastWarning ( this.Localize ( $"Warning.SetPrimary" ) ) ;
            return ;
        }

        if ( _model.EmailAddresses != null && _model.EmailAddresses.Any ( ) )
        {
            // Every address is reset, so the old primary loses the flag; selecting the second of
            // three leaves only that one primary.
            foreach ( var email in _model.EmailAddresses )
                email.IsPrimary = _selected.Contains ( email ) ;

            _table?.Reload ( true ) ;
        }
    }

    void Delete ( )
    {
        if ( _model.EmailAddresses != null && _model.EmailAddresses.Any ( ) )
        {
            // Primary addresses are dropped from the selection before removal; selecting the
            // primary and one other removes only the other.
            _model.EmailAddresses = _model.EmailAddresses
                .Except ( _selected.Where ( a => a.IsPrimary == false ) )
                .ToArray ( ) ;
        }

        _table?.Reload ( true ) ;
        StateHasChanged ( ) ;
    }

    EOEmailAdressEditor _emailEditor ;
    ISimpleTable _table ;
    /// <summary>
    /// Starts empty so the Length and Any checks work before the first selection event.
    /// </summary>
    ExchangeEmailAddressUi [ ] _selected = Array.Empty < ExchangeEmailAddressUi > ( ) ;

    void OnSelectionChanged ( ExchangeEmailAddressUi [ ] selectedItems ) { _selected = selectedItems ; }

    async Task AppendEmailAddress ( )
    {
        if ( _emailEditor != null )
        {
            if ( string.IsNullOrEmpty ( _emailEditor.Email.AccountName ) )
            {
                await Js.ToastWarning ( this.Localize ( $"Warning.EmailEmpty" ) ) ;
                return ;
            }

            // A null list counts as empty, and an appended address is never primary.
            _model.EmailAddresses = ( _model.EmailAddresses ?? Array.Empty < ExchangeEmailAddressUi > ( ) )
                .Append ( new ExchangeEmailAddressUi { EmailAddress = _emailEditor.Email.Email , IsPrimary = false
                } ).ToArray ( ) ;

            _table?.Reload ( true ) ;
            // Clearing AccountName empties the editor, so the same entry cannot be appended again
            // without retyping.
            _emailEditor.Email.AccountName = string.Empty ;

            StateHasChanged ( ) ;
        }
    }

    async Task SubmitAsync ( )
    {
        try
        {
            // The update runs through BackgroundActions with localized start, success and error
            // texts; an exception that escapes it becomes an error toast.
            await BackgroundActions.RunActionAsync ( async ( ) =>
            {
                await Controller.UpdateEmailOptions ( OrgItemId , _model ) ;
            } , this.Localize ( "Init.Email" ) , this.Localize ( "Success.Email" ) ,
                this.Localize ( "Error.Email" ) ) ;
        }
        catch ( Exception e ) { await Js.ToastError ( e ) ; }
    }

    bool IsPrimaryDisabled ( ) { return _selected.Length != 1 ; }

    bool IsDeleteDisabled ( )
    {
        // Delete stays disabled when nothing is selected or every selected address is primary,
        // since Delete would remove nothing.
        if ( _selected.Any ( ) ) return Array.TrueForAll ( _selected , s => s.IsPrimary ) ;

        return true ;
    }
}
