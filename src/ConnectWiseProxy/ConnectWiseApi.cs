/*
 * Sets up the generated Manage client with JSON date handling: incoming dates parse as
 * DateTimeOffset, and outgoing DateTimeOffset values are written as UTC in a fixed
 * second-precision format with a trailing Z.
 */
using System;
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ConnectWiseProxy.GeneratedProxy;
using ConnectWiseProxy.Infrastructure;
using ConnectWiseProxy.Model;

namespace ConnectWiseProxy
{
    public class ConnectWiseApi : ConnectwiseManagePublicEndpointsClient
    {
        public ConnectWiseApi(string apiUrl, MemberApiCredentials credentials, HttpClient client) : base(apiUrl, credentials, client)
        {
            this.JsonSerializerSettings.ContractResolver = new NeverRequiredContractResolver();

            // Keeps the offset from the text instead of converting the value to a local DateTime.
            this.JsonSerializerSettings.DateParseHandling = DateParseHandling.DateTimeOffset;
            this.JsonSerializerSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            this.JsonSerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            this.JsonSerializerSettings.DateFormatString = "yyyy-MM-ddTHH:mm:ssZ";
            this.JsonSerializerSettings.Converters.Add(new UtcDateTimeOffsetConverter());
        }

        private class UtcDateTimeOffsetConverter : IsoDateTimeConverter
        {
            public UtcDateTimeOffsetConverter()
            {
                DateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
                // Shifts each value to UTC before formatting, so the literal Z in the format stays
                // true.
                DateTimeStyles = DateTimeStyles.AdjustToUniversal;
                Culture = CultureInfo.InvariantCulture;
            }

            /// <summary>
            /// Write-only: reading falls back to the serializer's own date parsing.
            /// </summary>
            public override bool CanRead => false;

            public override bool CanConvert(System.Type objectType) =>
                objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?);
        }
    }
}
