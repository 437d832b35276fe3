/*
 * Routable page that shows the shared AddEditDatabase component for a MySQL database, inside a div
 * with the my-sql-edit class. The package id and database id come from the query string and are
 * passed through unchanged. The page also passes the MySQL resource group and four MySQL control
 * keys, for index, add/edit, backup and restore, as AddEditDatabase parameters.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;


namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySql
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/databases/my-sql/add-edit")]
    public class AddEdit : ComponentBase
    {
        /// <summary>
        /// If the query string has no packageId, this keeps the int default of 0; the id parameter
        /// below behaves the same way.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }


        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int DatabaseId { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-sql-edit");

            // Render tree sequence numbers are fixed literals so that Blazor's diffing can match
            // frames between renders; they don't have to be contiguous.
            builder.OpenComponent<AddEditDatabase>(3);
            builder.AddComponentParameter(4, "PackageId", PackageId);
            builder.AddComponentParameter(5, "DatabaseId", DatabaseId);
            builder.AddComponentParameter(6, "ResourceGroup", ResourceGroupsUi.MySQL);
            builder.AddComponentParameter(7, "IndexControl", Control.SpaceMySQL_Index);
            builder.AddComponentParameter(8, "AddEditControl", Control.SpaceMySQL_AddEdit);
            builder.AddComponentParameter(9, "BackupControl", Control.SpaceMySQL_Backup);
            builder.AddComponentParameter(10, "RestoreControl", Control.SpaceMySQL_Restore);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
