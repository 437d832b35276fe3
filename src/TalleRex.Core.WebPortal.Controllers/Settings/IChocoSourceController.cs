namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

    /// <summary>
    /// Actions of the WebPortal server's ChocoSourceController, called by the client through its proxy.
    /// </summary>
    public interface IChocoSourceController
    {
        Task<TablePagedDataUi<ChocoSourceUi>> GetChocoSourcePaged(ChocoSourceTableFilter filter);

        Task<TablePagedDataUi<ChocoPackageUi>> GetChocoPackagesPaged(ChocoPackagesTableFilter filter);

        Task<ChocoSourceUi> GetChocoSourceById(int id);

        Task<int> CreateChocoSource(ChocoSourceUi chocoSource);

        Task UpdateChocoSource(ChocoSourceUi chocoSource);

        Task DeleteChocoSource(int chocoId);

        Task UpdateChocoPackages(int[] packageIds, ChocoPackageStatusUi status);
    }
}
