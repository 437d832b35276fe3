/*
 * Holds a restricted flag and an allowed host list that starts as an empty array.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Database
{
    public class MySqlServiceHostConfigUi
    {
        public bool Restricted { get; set; }
        public string[] AllowedHosts { get; set; } = Array.Empty<string>();
    }
}
