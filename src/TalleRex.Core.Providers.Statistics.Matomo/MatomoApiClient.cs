using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.Statistics.Matomo.Models;

namespace TalleRex.Core.Providers.Statistics.Matomo
{
    /// <summary>
    /// Typed HTTP client for the Matomo Reporting API.
    /// </summary>
    public class MatomoApiClient : IDisposable
    {
        // Single shared HttpClient across MatomoApiClient instances. The
        // shared-client pattern avoids the HttpClient socket-pool exhaustion
        // anti-pattern (each `HttpClient` instance has its own handler /
        // socket pool; spinning up a new one per provider call leaks sockets
        // under load).
        private static readonly HttpClient _httpClient = new HttpClient();

        private readonly string _baseUrl;
        private readonly string _tokenAuth;

        public MatomoApiClient( string matomoUrl, string tokenAuth )
        {
            if ( string.IsNullOrWhiteSpace( matomoUrl ) )
                throw new ArgumentNullException( nameof( matomoUrl ) );

            // The trailing slash is trimmed because Post appends "/index.php". A base ending in
            // '/' would otherwise produce "//index.php".
            _baseUrl = matomoUrl.TrimEnd( '/' );
            // A null token is still sent, as an empty token_auth field, because Post always adds
            // that field.
            _tokenAuth = tokenAuth ?? string.Empty;
        }

        // -------------------------------------------------------------------------
        // Sites
        // -------------------------------------------------------------------------

        public List<MatomoSiteResponse> GetAllSites()
        {
            // An install without sites may answer with an empty JSON array `[]`.
            // Guard before deserializing so the empty case returns an empty list.
            var raw = Post<JToken>( "SitesManager.getAllSites", Array.Empty<(string, string)>() );
            // An empty response body deserializes to null. Both null and an empty array return an
            // empty list instead of going through ToObject.
            if ( raw is null || ( raw.Type == JTokenType.Array && !raw.HasValues ) )
                return new List<MatomoSiteResponse>();
            return raw.ToObject<List<MatomoSiteResponse>>( JsonSerializer.CreateDefault() )
                ?? new List<MatomoSiteResponse>();
        }

        public MatomoSiteResponse? GetSiteById( int idSite )
        {
            var raw = Post<JToken>( "SitesManager.getSiteFromId",
                ("idSite", idSite.ToString()) );
            // A null response gives null. Any other object is mapped field by field, and fields it
            // lacks keep their defaults.
            return raw?.ToObject<MatomoSiteResponse>();
        }

        public List<int> GetSiteIdsByUrl( string url )
        {
            // An error object is turned into InvalidOperationException by ThrowOnError before the
            // JArray conversion is attempted.
            var raw = Post<JArray>( "SitesManager.getSitesIdFromSiteUrl",
                ("url", url) );
            if ( raw is null || raw.Count == 0 )
                return new List<int>();
            var result = new List<int>();
            foreach ( var item in raw )
            {
                var idToken = item[ "idsite" ];
                // Entries without an "idsite" key are skipped instead of failing the whole lookup.
                var id = idToken is null ? (int?)null : idToken.Value<int>();
                if ( id.HasValue )
                    result.Add( id.Value );
            }
            return result;
        }

        /// <summary>Creates a new website and returns the new idSite.</summary>
        public int AddSite( string siteName, string siteUrl, string timezone )
        {
            // "urls[0]" is the indexed form-field syntax that PHP reads as an array, so the site
            // gets one URL. A blank timezone falls back to "UTC".
            var raw = Post<JObject>( "SitesManager.addSite",
                ("siteName", siteName),
                ("urls[0]", siteUrl),
                ("timezone", string.IsNullOrWhiteSpace( timezone ) ? "UTC" : timezone) );

            if ( raw is null )
                throw new InvalidOperationException( "Matomo returned an empty response for addSite." );

            // Matomo returns {"value": n}
            var value = raw[ "value" ];
            if ( value is not null )
            {
                return value.Value<int>();
            }

            throw new InvalidOperationException( $"Unexpected addSite response: {raw}" );
        }

        public void UpdateSite( int idSite, string siteName, string siteUrl )
        {
            // The response body is ignored. Failures surface only as an HTTP status exception or
            // as the error object ThrowOnError turns into an exception.
            Post<JObject>( "SitesManager.updateSite",
                ("idSite", idSite.ToString()),
                ("siteName", siteName),
                ("urls[0]", siteUrl) );
        }

        public void DeleteSite( int idSite )
        {
            Post<JObject>( "SitesManager.deleteSite",
                ("idSite", idSite.ToString()) );
        }

        // -------------------------------------------------------------------------
        // User management
        // -------------------------------------------------------------------------

        public void CreateUser( string login, string password, string email, string alias )
        {
            // A null alias falls back to the login.
            Post<JObject>( "UsersManager.addUser",
                ("userLogin", login),
                ("password", password),
                ("email", email),
                ("alias", alias ?? login) );
        }

        public void DeleteUser( string login )
        {
            Post<JObject>( "UsersManager.deleteUser",
                ("userLogin", login) );
        }

        /// <summary>
        /// Returns an API token for the given login.
        /// </summary>
        /// <remarks>
        /// <c>UsersManager.createAppSpecificTokenAuth</c> is tried first. When Matomo reports
        /// that this method is not found in the plugin API, the legacy
        /// <c>UsersManager.generateTokenAuth</c> endpoint is used instead.
        /// The <c>passwordConfirmation</c> argument is the user's current plaintext password.
        /// </remarks>
        public string GenerateTokenAuth( string userLogin, string passwordConfirmation )
        {
            // The fallback depends on the message text that ThrowOnError builds from Matomo's
            // error. Only a message containing "not found in plugin" switches to the legacy
            // endpoint.
            try
            {
                var rawPrimary = Post<JObject>( "UsersManager.createAppSpecificTokenAuth",
                    ("userLogin", userLogin),
                    ("passwordConfirmation", passwordConfirmation),
                    ("description", "TalleRex Browse") );
                var primaryToken = rawPrimary?[ "value" ]?.Value<string>();
                if ( !string.IsNullOrEmpty( primaryToken ) )
                    return primaryToken!;
                // This message lacks the filter phrase. It therefore escapes the catch and does
                // not trigger the legacy fallback.
                throw new InvalidOperationException( "Matomo returned an empty token from createAppSpecificTokenAuth." );
            }
            catch ( InvalidOperationException ex ) when ( ex.Message.Contains( "not found in plugin", StringComparison.OrdinalIgnoreCase ) )
            {
                // The Matomo install lacks createAppSpecificTokenAuth; use the legacy endpoint below.
            }

            var rawLegacy = Post<JObject>( "UsersManager.generateTokenAuth",
                ("userLogin", userLogin),
                ("passwordConfirmation", passwordConfirmation) );
            var legacyToken = rawLegacy?[ "value" ]?.Value<string>();
            if ( string.IsNullOrEmpty( legacyToken ) )
                throw new InvalidOperationException( "Matomo returned an empty token from generateTokenAuth." );
            return legacyToken!;
        }

        // -------------------------------------------------------------------------
        // Per-user site access
        // -------------------------------------------------------------------------

        /// <summary>
        /// Grants the named user access to the specified site.
        /// Access level <c>view</c> allows REST-API calls for that site.
        /// </summary>
        public void SetUserSiteAccess( string login, int idSite )
        {
            // This uses the same endpoint as RevokeUserSiteAccess; only the access value differs.
            // One idSite is sent per call.
            Post<JObject>( "UsersManager.setUserAccess",
                ("userLogin", login),
                ("access", "view"),
                ("idSites", idSite.ToString()) );
        }

        /// <summary>
        /// Revokes the named user's access to the specified site.
        /// </summary>
        public void RevokeUserSiteAccess( string login, int idSite )
        {
            Post<JObject>( "UsersManager.setUserAccess",
                ("userLogin", login),
                ("access", "noaccess"),
                ("idSites", idSite.ToString()) );
        }

        // -------------------------------------------------------------------------
        // HTTP helper
        // -------------------------------------------------------------------------

        private T Post<T>( string method, params (string key, string value)[] extraParams )
        {
            // Every request carries these four fields. Caller parameters are appended after them
            // and are not checked for duplicate keys.
            var fields = new List<KeyValuePair<string, string>>
            {
                new( "module",      "API" ),
                new( "method",      method ),
                new( "format",      "JSON" ),
                new( "token_auth",  _tokenAuth )
            };

            foreach ( var (key, value) in extraParams )
                fields.Add( new( key, value ?? string.Empty ) );

            var url     = _baseUrl + "/index.php";
            var content = new FormUrlEncodedContent( fields );
            // The call blocks until the response arrives because the public methods are
            // synchronous.
            var response = _httpClient.PostAsync( url, content ).GetAwaiter().GetResult();
            // A non-2xx status throws HttpRequestException before the body is read.
            response.EnsureSuccessStatusCode();
            var json = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // This runs before typed deserialization, so an error object surfaces as an exception
            // carrying Matomo's message and the method name.
            ThrowOnError( json, method );
            // An empty body yields null despite the ! operator. Callers check the result for null.
            return JsonConvert.DeserializeObject<T>( json )!;
        }

        private static void ThrowOnError( string json, string method )
        {
            if ( string.IsNullOrWhiteSpace( json ) )
                return;

            // Only attempt parse when the payload looks like a JSON object.
            if ( !json.TrimStart().StartsWith( "{" ) )
                return;

            try
            {
                var obj = JObject.Parse( json );
                // Only objects with "result":"error" (any case) throw. Success objects such as
                // {"value": n} pass through.
                if ( string.Equals( obj[ "result" ]?.Value<string>(), "error", StringComparison.OrdinalIgnoreCase ) )
                {
                    var message = obj[ "message" ]?.Value<string>() ?? "Unknown error";
                    throw new InvalidOperationException(
                        $"Matomo API error ({method}): {message}" );
                }
            }
            catch ( JsonException )
            {
                // Not a JSON object — let deserialization handle it.
            }
        }

        public void Dispose()
        {
            // Shared static HttpClient — DO NOT dispose here. Disposing would
            // poison every other live MatomoApiClient instance in the
            // application process; the shared client lives until process exit.
        }
    }
}
