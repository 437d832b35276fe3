using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds
{
    [Route("/settings/choco-feeds/add")]
    [Layout(typeof(MainLayout))]
    [Authorize]
    public partial class Add
    {
        /// <summary>
        /// One instance is bound to the form for the whole page. After plain Save the entered
        /// values stay, and saving again submits the same data once more.
        /// </summary>
        private readonly ChocoSourceUi _chocoSource = new ChocoSourceUi();

        // Признаки загрузки для кнопок "Сохранить" и "Сохранить и выйти"
        private bool _isSaveProcessing;
        private bool _isSaveAndExitProcessing;

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Inject]
        public IChocoSourceController ChocoSourceController { get; set; }

        private EditForm _form;
        private SubmitButtonsPanel _submitButtonsPanel;

        private void NavigateToChocoFeedsGrid()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.ChocoSources_Index));
        }

        private async Task SaveChocoSource()
        {
            // Because the spinner is declared inside the try, it is disposed on leaving the block,
            // so it is already hidden when the error toast in the catch appears.
            try
            {
                // Показываем спиннер.
                await using var spinner = await JsHelper.ShowSpinner(Js);

                // В зависимости от кнопки, нажатой пользователем, включаем (или выключаем) подгрузку данных
                _isSaveProcessing = _submitButtonsPanel.IsSaveSubmit;
                // Both flags are set before validation, so the button spinner also flashes when
                // validation fails; finally then clears them.
                _isSaveAndExitProcessing = _submitButtonsPanel.IsSaveAndExitSubmit;

                // Валидируем форму.
                if (await _form.Validate() == false)
                    return;

                // Создаём новый экземпляр ChocoSource.
                await ChocoSourceController.CreateChocoSource(_chocoSource);

                // Сообщаем, что всё прошло успешно.
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Message_ChocoSourceCreateSuccess"));

                // Возвращаемся в грид фидов, если в форме была нажата кнопка "Сохранить и выйти"
                if (_submitButtonsPanel.IsSaveAndExitSubmit)
                    NavigateToChocoFeedsGrid();
            }
            catch (Exception error)
            {
                // Сообщаем, что возникла ошибка.
                await ErrorHelper.ToastError(Js, error, LocalizationHelper.Localize(this, "Message_ChocoSourceCreateError"));
            }
            finally
            {
                // Вне зависимости от кнопки, прячем загрузку данных
                _isSaveProcessing = false;
                // Finally runs on the early return after failed validation as well as on errors,
                // so the inputs and buttons always unlock.
                _isSaveAndExitProcessing = false;
            }
        }
    }
}
