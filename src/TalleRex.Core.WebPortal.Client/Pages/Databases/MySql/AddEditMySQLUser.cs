/*
 * Routable page for adding or editing a MySQL user. It wraps the shared AddEditUser component in a
 * div and gives it the user id and package id from the query string, the MySQL resource group and
 * the MySQL index and user add/edit control keys. It also passes query parameters for the index
 * target and two layout settings.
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
    [Route("/databases/my-sql/add-edit-user")]
    public class AddEditMySQLUser : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int SQLUserId { get; set; }


        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; } = default;


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Rebuilt on every render: one Tab entry whose value is the enum name of TabKey.Users,
            // handed to AddEditUser as IndexQueryParams.
            var indexQueryParams = new QueryParams
            {
                [QueryParam.Tab] = TabKey.Users.ToString()
            };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-sql-edit my-sql-user-edit");

            builder.OpenComponent<AddEditUser>(3);
            builder.AddComponentParameter(4, "SQLUserId", SQLUserId);
            builder.AddComponentParameter(5, "PackageId", PackageId);
            builder.AddComponentParameter(6, "ResourceGroup", ResourceGroupsUi.MySQL);
            builder.AddComponentParameter(7, "IndexControl", Control.SpaceMySQL_Index);
            builder.AddComponentParameter(8, "IndexQueryParams", indexQueryParams);
            builder.AddComponentParameter(9, "AddEditControl", Control.SpaceMySQLUsers_AddEdit);
            // Overrides AddEditUser's own ContainerClass and ClearSubmitContainerStyle values with
            // an empty class and true.
            builder.AddComponentParameter(10, "ContainerClass", "");
            builder.AddComponentParameter(11, "ClearSubmitContainerStyle", true);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
