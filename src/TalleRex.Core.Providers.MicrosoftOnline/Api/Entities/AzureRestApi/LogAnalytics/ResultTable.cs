/*
 * One result table: its name, its column descriptions in Colunns, and rows held as arrays of
 * strings. Cells therefore stay text, not typed values, for callers to convert using the column
 * types.
 */
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class ResultTable
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("columns")]
        public ResultTableColumn[] Colunns { get; set; }

        [JsonProperty("rows")]
        public string[][] Rows { get; set; }
       
    }
}
