using System;
using System.Net;
using TalleRex.Base;
using TalleRex.Base.Log;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Core.Providers.Statistics.Matomo;

namespace TalleRex.Core.Providers.Statistics.Matomo
{
    /// <summary>
    /// Matomo (formerly Piwik) implementation of the TalleRex Statistics provider.
    /// Communicates with a self-hosted Matomo instance via HTTP REST calls.
    /// One Matomo site corresponds to one TalleRex.StatsSite entity.
    /// </summary>
    public class MatomoProvider : HostingServiceProviderBase, IStatisticsServer
    {
        // -------------------------------------------------------------------------
        // Provider-settings accessors
        // -------------------------------------------------------------------------

        protected string MatomoUrl =>
            ProviderSettings["MatomoUrl"]?.TrimEnd( '/' ) ?? string.Empty;

        protected string TokenAuth =>
            ProviderSettings["TokenAuth"] ?? string.Empty;

        protected string LogWildcard =>
            ProviderSettings["LogWildcard"] ?? "u_ex*.log";

        /// <summary>
        /// HTML-decoded so entities such as &amp;amp; in the stored template become literal
        /// characters before the placeholders are substituted.
        /// </summary>
        protected string StatisticsUrlTemplate =>
            WebUtility.HtmlDecode( ProviderSettings["StatisticsURL"] ?? string.Empty );

        protected int LogDeleteDays
        {
            get
            {
                var val = ProviderSettings["LogDeleteDays"];
                // A missing or non-numeric value leaves days at 0.
                int.TryParse( val, out int days );
                return days;
            }
        }

        protected bool BuildUncLogsPath =>
            string.Equals( ProviderSettings["BuildUncLogsPath"], "true", StringComparison.OrdinalIgnoreCase );

        protected string TimeZone
        {
            get
            {
                var val = ProviderSettings["TimeZoneId"];
                // A blank value falls back to "UTC", the same default the client uses in AddSite.
                return string.IsNullOrWhiteSpace( val ) ? "UTC" : val!;
            }
        }

        /// <summary>
        /// Number of recorders configured for the provider. Default 2 when the
        /// setting is missing or not a positive number.
        /// </summary>
        protected int Recorders
        {
            get
            {
                var val = ProviderSettings["Recorders"];
                int.TryParse( val, out int n );
                // "0", "-3", "abc" or a missing setting all give 2.
                return n > 0 ? n : 2;
            }
        }

        /// <summary>
        /// Whether to ingest bot user-agents into Matomo reports. Default false.
        /// </summary>
        protected bool EnableBots =>
            string.Equals( ProviderSettings["EnableBots"], "true", StringComparison.OrdinalIgnoreCase );

        /// <summary>
        /// Whether to ingest HTTP 4xx/5xx ("error") visits into Matomo. Default true.
        /// </summary>
        protected bool EnableHttpErrors =>
            !string.Equals( ProviderSettings["EnableHttpErrors"], "false", StringComparison.OrdinalIgnoreCase );

        /// <summary>
        /// Whether to ingest static-asset requests (CSS / JS / images / fonts / etc.) into
        /// Matomo. Default false.
        /// </summary>
        protected bool EnableStatic =>
            string.Equals( ProviderSettings["EnableStatic"], "true", StringComparison.OrdinalIgnoreCase );

        // -------------------------------------------------------------------------
        // HostingServiceProviderBase / IStatisticsServer overrides
        // -------------------------------------------------------------------------

        public override bool IsInstalled() => true;

        /// <summary>
        /// Only StatsSite items are deleted, and null entries fail the type test. Each failure is
        /// logged, so the remaining items are still processed.
        /// </summary>
        public override void DeleteServiceItems( ServiceProviderItem[] items )
        {
            if ( items is null )
                throw new ArgumentNullException( nameof( items ) );

            foreach ( var item in items )
            {
                if ( item is StatsSite site )
                {
                    try
                    {
                        DeleteSite( site.SiteId );
                    }
                    catch ( Exception ex )
                    {
                        TalleRex.Base.Log.Log.WriteError( $"Error deleting Matomo site '{item.Name}'", ex );
                    }
                }
            }
        }

        public StatsServer[] GetServers()
        {
            return new StatsServer[]
            {
                new StatsServer
                {
                    // There is one fixed entry with id 1. Ip holds the configured base URL, not an
                    // address.
                    ServerId = 1,
                    Name     = "Matomo",
                    Ip       = MatomoUrl,
                }
            };
        }

        public string[] GetSites()
        {
            var client = CreateClient();
            var sites  = client.GetAllSites();
            var names  = new System.Collections.Generic.List<string>( sites.Count );

            foreach ( var site in sites )
            {
                // Sites with an empty name are left out, so the array can be shorter than the site
                // list.
                if ( !string.IsNullOrEmpty( site.Name ) )
                    names.Add( site.Name );
            }

            return names.ToArray();
        }

        public string GetSiteId( string siteName )
        {
            var client = CreateClient();
            // http is tried first and https only when http finds nothing. When several sites
            // match, the first id is returned.
            var ids    = client.GetSiteIdsByUrl( "http://" + siteName );

            // Also try https variant
            if ( ids.Count == 0 )
                ids = client.GetSiteIdsByUrl( "https://" + siteName );

            return ids.Count > 0 ? ids[ 0 ].ToString() : null;
        }

        /// <summary>
        /// The viewer login is this prefix plus the numeric site id; id 42 gives "mspctrl_v_42".
        /// GetFreshViewerToken and DeleteSite both rely on this one-viewer-per-site naming.
        /// </summary>
        private const string ViewerLoginPrefix = "mspctrl_v_";

        public StatsSite GetSite( string siteId )
        {
            // A non-numeric id returns null without any API call.
            if ( !int.TryParse( siteId, out int id ) )
                return null;

            var client   = CreateClient();
            var response = client.GetSiteById( id );

            if ( response is null )
                return null;

            var site = new StatsSite
            {
                Name       = response.Name,
                SiteId     = response.IdSite.ToString(),
                TimeZoneId = 0,
            };

            // Build the statistics URL, substituting viewer credentials if requested.
            var url = StatisticsUrlTemplate;
            if ( !string.IsNullOrEmpty( url ) )
            {
                url = StringUtils.ReplaceStringVariable( url, "MatomoUrl", MatomoUrl );
                // The caller's siteId string is substituted as given, not response.IdSite.
                url = StringUtils.ReplaceStringVariable( url, "site_id",   siteId );

                // [viewer_token_auth] — revoke any existing per-site viewer, then create
                // a fresh one so every portal visit gets an up-to-date token.
                if ( url.Contains( "[viewer_token_auth]" ) )
                {
                    // Every call recreates the viewer, so a link built earlier for this site stops
                    // working. When token generation fails, the placeholder is replaced with an
                    // empty string and the link is still returned.
                    var token = GetFreshViewerToken( client, id );
                    url = url.Replace( "[viewer_token_auth]", token ?? string.Empty );
                }
            }

            site.StatisticsUrl = url;
            return site;
        }

        /// <summary>
        /// Revokes any existing per-site viewer, creates a new ephemeral viewer with a
        /// fresh password, grants it view access, and returns its token_auth.
        /// Returns null on failure.
        /// </summary>
        private string GetFreshViewerToken( MatomoApiClient client, int idSite )
        {
            var viewerLogin = ViewerLoginPrefix + idSite;
            // The password is 38 characters: 32 upper-case hex, 4 lower-case hex, then "7!". That
            // mixes upper and lower case, digits and a symbol.
            var password    = Guid.NewGuid().ToString( "N" ).ToUpper() + Guid.NewGuid().ToString( "N" ).Substring( 0, 4 ) + "7!";

            try
            {
                // Revoke existing viewer so its token is permanently invalidated.
                try { client.DeleteUser( viewerLogin ); } catch { }

                client.CreateUser( viewerLogin, password,
                    viewerLogin + "@noreply.local",
                    alias: $"TalleRex Viewer {idSite}" );
                // View access is granted before the token is requested, so the token is scoped to
                // a user who can already read this site.
                client.SetUserSiteAccess( viewerLogin, idSite );

                // The password just set is passed as the confirmation and must match it.
                return client.GenerateTokenAuth( viewerLogin, password );
            }
            catch ( Exception ex )
            {
                TalleRex.Base.Log.Log.WriteError( $"Matomo: failed to generate viewer token for idSite={idSite}.", ex );
                // If a failure happens after CreateUser, the user stays in place until the next
                // visit or DeleteSite removes it.
                return null;
            }
        }

        public string AddSite( StatsSite site )
        {
            if ( site is null )
                throw new ArgumentNullException( nameof( site ) );

            var client    = CreateClient();
            var siteUrl   = "http://" + site.Name;

            var newId = client.AddSite( site.Name, siteUrl, TimeZone );
            return newId.ToString();
        }

        public void UpdateSite( StatsSite site )
        {
            if ( site is null )
                throw new ArgumentNullException( nameof( site ) );

            // A non-numeric SiteId is ignored silently instead of throwing.
            if ( !int.TryParse( site.SiteId, out int id ) )
                return;

            var client  = CreateClient();
            var siteUrl = "http://" + site.Name;

            client.UpdateSite( id, site.Name, siteUrl );
        }

        public void DeleteSite( string siteId )
        {
            // A non-numeric id returns without contacting Matomo.
            if ( !int.TryParse( siteId, out int id ) )
                return;

            var client = CreateClient();

            // Delete the per-site ephemeral viewer first so no orphaned users remain.
            try { client.DeleteUser( ViewerLoginPrefix + id ); } catch { }

            // Viewer deletion errors are swallowed above, including when no viewer exists, so the
            // site is still deleted.
            client.DeleteSite( id );
        }

        // -------------------------------------------------------------------------
        // Helpers
        // -------------------------------------------------------------------------

        private MatomoApiClient CreateClient() =>
            new MatomoApiClient( MatomoUrl, TokenAuth );
    }
}
