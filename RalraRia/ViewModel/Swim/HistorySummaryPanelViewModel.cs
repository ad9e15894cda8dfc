/*
 * Holds one past session's summary for a list row and turns its print and delete buttons into
 * messages carrying the session guid, which the history screen handles.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.MotorModel;
using ZenreVex.DorraVio.MotorModel.DB;
using RalraRia.Messenger;
using RalraRia.Model;
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace RalraRia.ViewModel.Swim
{
    public partial class HistorySummaryPanelViewModel : Horizontal_ViewModelBase
    {
        /// <summary>
        /// Guid text identifying the session; it is the only value the print and delete messages
        /// carry.
        /// </summary>
        [ObservableProperty]
        string guid;

        [ObservableProperty]
        Enum_Motor_WorkMode mode;

        [ObservableProperty]
        DateTime startTime;

        [ObservableProperty]
        int pullCount;

        [ObservableProperty]
        double maxPower;

        [ObservableProperty]
        TimeSpan timeCount;

        HC_DbContext dbContext;
        public HistorySummaryPanelViewModel()
        {
            this.dbContext = HC_DbContext.GetInstance();
        }
        /// <summary>
        /// Only the guid is sent; the receiver loads the full record from the database itself.
        /// </summary>
        [RelayCommand]
        void GoPrintView()
        {
            WeakReferenceMessenger.Default.Send(new PrintHistoryRecordMessage(this.guid));
        }
        [RelayCommand]
        void DeleteHistory()
        {
            WeakReferenceMessenger.Default.Send(new DeleteHistoryRecordMessage(this.guid));
        }
        /// <summary>
        /// Drops every messenger registration held by this instance.
        /// </summary>
        public override void Dispose()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
    }
}
