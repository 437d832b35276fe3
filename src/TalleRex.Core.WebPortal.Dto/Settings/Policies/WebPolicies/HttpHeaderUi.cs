/*
 * Adds an SslOnly flag to KeyValueUi for one custom header entry.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class HttpHeaderUi : KeyValueUi
    {
        public bool SslOnly { get; set; }
    }
}
