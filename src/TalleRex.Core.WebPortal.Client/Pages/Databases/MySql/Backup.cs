/*
 * Routable page for backing up a MySQL database. It wraps the shared BackupDatabase component in a
 * div and passes the query-string package id and database id, with an empty container class and a
 * cleared submit container style.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;


namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySql
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/databases/my-sql/backup")]
    public class Backup : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }


        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int DatabaseId { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-sql-edit my-sql-backup");

            builder.OpenComponent<BackupDatabase>(3);
            builder.AddComponentParameter(4, "PackageId", PackageId);
            builder.AddComponentParameter(5, "DatabaseId", DatabaseId);
            // An empty ContainerClass and true for ClearSubmitContainerStyle replace
            // BackupDatabase's own defaults for these two settings.
            builder.AddComponentParameter(6, "ContainerClass", "");
            builder.AddComponentParameter(7, "ClearSubmitContainerStyle", true);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
