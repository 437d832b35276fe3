/*
 * Gathers the namespaces shared by the demo pages: HTTP JSON calls, authorization, forms, routing,
 * virtualization, JavaScript interop, the simple table component and the demo data types.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
