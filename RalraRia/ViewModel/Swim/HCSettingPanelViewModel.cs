/*
 * Binds one motor's settings on the power unit to a touch panel. The start position and
 * auto-calibration flag are read from the unit on construction and written back whenever they
 * change. Two commands zero the motor or its con position. The live position arrives through the
 * unit's shared position event, filtered to this panel's motor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZenreVex.Core.Interfaces;
using ZenreVex.Core.MotorModel;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace RalraRia.ViewModel.Swim
{
    public partial class HCSettingPanelViewModel : ObservableObject
    {
        IPowerUnit _powerUnit;


        Enum_Motor_Index_Flag _motorId;

        /// <summary>
        /// Live position shown on the panel, refreshed only by the position event handler below.
        /// </summary>
        [ObservableProperty]
        int motorConRealPos;

        double conStartPoint;

        /// <summary>
        /// The setter forwards the value to the unit truncated to an int, so 12.7 is sent as 12.
        /// </summary>
        public double ConStartPoint
        {
            get { return conStartPoint; }
            set
            {
                SetProperty(ref conStartPoint, value);
                if (_powerUnit != null)
                {
                    _powerUnit.Set_StartPos(_motorId, (int)value);
                }
            }
        }
        bool isAutoCalib;

        public bool IsAutoCalib
        {
            get { return isAutoCalib; }
            set
            {
                SetProperty(ref isAutoCalib, value);
                if (_powerUnit != null)
                {
                    _powerUnit.Set_Auto_Calib(_motorId, value);
                }
            }
        }
        /// <summary>
        /// Both properties are set through their setters, so the values just read are also written
        /// back to the unit. powerUnit must not be null here, because the getters are called on it
        /// before any null check.
        /// </summary>
        public HCSettingPanelViewModel(IPowerUnit powerUnit, Enum_Motor_Index_Flag motorId)
        {
            this._powerUnit = powerUnit;
            this._motorId = motorId;
            ConStartPoint = _powerUnit.Get_StartConPos(_motorId);
            IsAutoCalib = _powerUnit.Get_AutoCalibFlag(_motorId);
            SubscribeMotorMessage();
        }
        /// <summary>
        /// The event fires for every motor, so only events carrying this panel's motor id update
        /// the displayed position.
        /// </summary>
        private void PowerUnit_MotorActPosEventHandler(object? sender, ZenreVex.Core.MotorModel.MotorActPosEvent e)
        {
            if (e.MotorId == _motorId)
            {
                MotorConRealPos = e.MotorPos;
            }
        }
        ~HCSettingPanelViewModel()
        {
            UnsubscribeMotorMessage();
        }
        [RelayCommand]
        void SetMotorZero()
        {
            if (_powerUnit == null)
            {
                return;
            }
            _powerUnit.Set_MotorZero(_motorId);
        }
        [RelayCommand]
        void SetConZero()
        {
            if (_powerUnit == null)
            {
                return;
            }
            _powerUnit.Set_ConZero(_motorId);
        }
        /// <summary>
        /// Public so the owner can detach the handler itself; the finalizer calls it too.
        /// </summary>
        public void UnsubscribeMotorMessage()
        {
            if (_powerUnit != null)
            {
                _powerUnit.MotorActPosEventHandler -= PowerUnit_MotorActPosEventHandler;
            }
        }
        void SubscribeMotorMessage()
        {
            if (_powerUnit != null)
            {
                _powerUnit.MotorActPosEventHandler += PowerUnit_MotorActPosEventHandler;
            }
        }
    }
}
