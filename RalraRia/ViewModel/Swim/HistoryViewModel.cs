/*
 * Pages through stored swim sessions, building one summary panel per row, and handles the panels'
 * print and delete messages. Every page change and every deletion runs InitPageShow, which
 * recounts the records, recomputes the page count, clamps the current page and reloads the rows,
 * so the list follows the database after each step. Printing copies a stored record's motor
 * curves, mode and start time into the shared training data and then switches to the print view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.MotorModel.DB;
using ZenreVex.DorraVio.Model.DB;
using RalraRia.Messenger;
using RalraRia.Model;
using RalraRia.Model.Swim;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalraRia.ViewModel.Swim
{
    public partial class HistoryViewModel : Horizontal_ViewModelBase
    {
        HC_DbContext dbContext;

        /// <summary>
        /// One-based page number; it becomes 0 when there are no records.
        /// </summary>
        [ObservableProperty]
        int currPage = 1;
        [ObservableProperty]
        int pageShowCount = 5;
        [ObservableProperty]
        int pageCount;

        [ObservableProperty]
        ObservableCollection<HistorySummaryPanelViewModel> panelViewModelCollection = new ObservableCollection<HistorySummaryPanelViewModel>();
        public ICommand ViewLoadCommand { get; }
        public HistoryViewModel()
        {
            this.dbContext = HC_DbContext.GetInstance();
            this.ViewLoadCommand = new RelayCommand<Grid>(ViewLoad);
            // Panels send these messages with their guid, and this view model does the database
            // work for them.
            WeakReferenceMessenger.Default.Register<PrintHistoryRecordMessage>(this, (r, m) => { PrintRecord(m.Value); });
            WeakReferenceMessenger.Default.Register<DeleteHistoryRecordMessage>(this, (r, m) => { DeleteRecord(m.Value); });

        }
        /// <summary>
        /// Rebuilds the page whenever ViewLoadCommand executes.
        /// </summary>
        void ViewLoad(Grid grid)
        {
            InitPageShow();
        }
        void PrintRecord(string guid)
        {
            try
            {
                Swim_TrainingDataModel trainingData = (Swim_TrainingDataModel)TrainingData;
                var record = dbContext.GetHistoryDetail(guid, 0);

                // pointData holds JSON for a list of per-motor point lists. Index 0 goes to motor
                // 1 and index 1 to motor 2; a record with fewer lists throws here, is logged
                // below, and the view switch is never sent.
                var pointList = JsonConvert.DeserializeObject<List<List<ZenreVex.Core.Device.CleanDeviceData>>>(record.pointData);

                trainingData.Motor1_Data = pointList[0];
                trainingData.Motor2_Data = pointList[1];

                trainingData.PrintType = ENUM_PRINT_TYPE.AfterHistoryPage;

                trainingData.LastWorkMode = record.modeName;
                trainingData.LastTrainingStartTime = record.startTrainingTime;

                WeakReferenceMessenger.Default.Send(new ChangeViewMessage(EnumUcType.PrintView));
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString());
            }

        }

        /// <summary>
        /// On success the page is rebuilt. If the deleted row was the only one on the last page,
        /// InitPageShow steps back a page: for example, 11 records become 10, PageCount drops from
        /// 3 to 2 and CurrPage 3 becomes 2. On failure only the fail notice is shown and the list
        /// is not reloaded.
        /// </summary>
        void DeleteRecord(string guid)
        {
            try
            {
                this.dbContext.DeleteRecord(guid);
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(Application.Current.Resources["Notice_DeleteSuccess"] as string));

                InitPageShow();
            }
            catch (Exception ex)
            {
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(Application.Current.Resources["Notice_DeleteFail"] as string));
                LogHelper.Error(ex);
            }
        }
        private void ReadHistorySummaryFromDB(int pageIndex)
        {
            var swimTrainingDataModel = (Swim_TrainingDataModel)TrainingData;
            // Takes pageShowCount rows after skipping (CurrPage - 1) * pageShowCount, so page 3 at
            // 5 per page skips 10.
            var historyData = dbContext.GetHistorySummaryDataAsync(this.pageShowCount, (CurrPage - 1) * pageShowCount);

            // The old panels are cleared before the null check, so a null result leaves an empty
            // list.
            this.PanelViewModelCollection.Clear();

            if (historyData == null)
            {
                return;
            }
            foreach (var item in historyData)
            {
                HistorySummaryPanelViewModel panelViewModel = new HistorySummaryPanelViewModel();
                panelViewModel.StartTime = item.startTrainingTime;
                panelViewModel.TimeCount = item.TimeCount;
                panelViewModel.MaxPower = item.MaxPower;
                panelViewModel.Guid = item.guid.ToString();
                panelViewModel.Mode = item.modeName;
                panelViewModel.PullCount = item.PullCount;
                this.PanelViewModelCollection.Add(panelViewModel);
            }
        }
        void InitPageShow()
        {
            // Divides as doubles so Ceiling rounds up a partial page: 12 records at 5 per page
            // give 2.4 and a PageCount of 3.
            double d = (double)this.dbContext.GetHistoryCount() / pageShowCount;

            this.PageCount = (int)System.Math.Ceiling(d);
            PageCheck();
            this.ReadHistorySummaryFromDB(currPage);
        }

        [RelayCommand]
        void GoPrevPage()
        {
            // At the first page nothing reloads and only a notice is shown.
            if (this.CurrPage > 1)
            {
                CurrPage--;
                InitPageShow();
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(Application.Current.Resources["Notice_AlreadyFirstPage"] as string));

            }
        }
        [RelayCommand]
        void GoNextPage()
        {
            if (this.CurrPage < this.pageCount)
            {
                CurrPage++;
                InitPageShow();
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage(Application.Current.Resources["Notice_AlreadyLastPage"] as string));
            }
        }
        [RelayCommand]
        void GoFirstPage()
        {
            CurrPage = 1;
            InitPageShow();
        }
        [RelayCommand]
        void GoLastPage()
        {
            CurrPage = this.pageCount;
            InitPageShow();
        }
        void PageCheck()
        {
            // Clamps CurrPage to 0 when there are no records, to 1 if it was 0 but records now
            // exist, and to PageCount if it runs past the end. For example, page 4 with a
            // PageCount of 3 becomes 3; otherwise the page is unchanged.
            CurrPage = this.PageCount == 0 ? 0 : this.CurrPage == 0 ? 1 : this.CurrPage > this.PageCount ? this.PageCount : this.CurrPage;
        }
        [RelayCommand]
        void GoBack()
        {
            WeakReferenceMessenger.Default.Send(new GoBackViewMessage(EnumUcType.HistoryView));
        }
    }
}
