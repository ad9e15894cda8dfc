/*
 * Contract for the motor power unit. It is started and stopped with a string parameter and driven
 * by setters that each name a motor with Enum_Motor_Index_Flag. It reports back through four
 * events: control, training data, actual position and alarms. Getters read back the start
 * positions and the auto-calibration flag.
 */
using ZenreVex.Core.MotorModel;
using System;

namespace ZenreVex.Core.Interfaces
{
    public interface IPowerUnit
    {
        event EventHandler<MotorControlEvent> MotorControlEventHandler;
        event EventHandler<MotorTrainingDataEvent> MotorTrainingDataEventHandler;
        event EventHandler<MotorActPosEvent> MotorActPosEventHandler;
        event EventHandler<MotorAlarmEvent> MotorAlarmEventHandler;

        void Start(string param);
        void Stop();


        void Set_Auto_Calib(Enum_Motor_Index_Flag MotorId, bool flag);

        void Set_Start_Training(Enum_Motor_Index_Flag MotorId, Enum_Motor_WorkMode mode);

        void Set_TestMode(Enum_Motor_Index_Flag MotorId, Enum_Test_Mode_Type testMode);

        void Set_Pause_Training(Enum_Motor_Index_Flag MotorId, bool isPause);

        void Set_ConZero(Enum_Motor_Index_Flag MotorId);
        void Set_MotorZero(Enum_Motor_Index_Flag MotorId);

        void Set_StartPos(Enum_Motor_Index_Flag MotorId, int pos);
        /// <summary>
        /// The isCon flag here and on Set_Strength picks the direction a value applies to, like
        /// isCon on CleanDeviceData.
        /// </summary>
        void Set_Speed(Enum_Motor_Index_Flag MotorId, bool isCon, double speed);
        void Set_Strength(Enum_Motor_Index_Flag MotorId, bool isCon, double strength);

        void Set_ElasticityLevel(Enum_Motor_Index_Flag MotorId, int level);
        void Set_WaterResistanceLevel(Enum_Motor_Index_Flag MotorId, int level);

        void Set_EccSpeedLevel(Enum_Motor_Index_Flag MotorId, int level);

        /// <summary>
        /// Set_Product is the only setter that names no motor.
        /// </summary>
        void Set_Product(Enum_Product_Type type);

        int Get_StartConPos(Enum_Motor_Index_Flag motorId);
        int Get_StartEccPos(Enum_Motor_Index_Flag motorId);
        bool Get_AutoCalibFlag(Enum_Motor_Index_Flag motorId);

    }
}
