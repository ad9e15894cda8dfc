/*
 * Shared observable training state: the device's online flag and status, engineering mode, the
 * update flag, the last work mode, both motors' data, print type and training start time. Setting
 * UserConfigFilePath reads a JSON file under the application base directory into PanelConfig.
 * GetPanelParams then looks up a panel's settings for the current LastWorkMode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using ZenreVex.Core.Device;
using ZenreVex.Core.Model;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using ZenreVex.DorraVio.Model;
using Newtonsoft.Json;

namespace RalraRia.Model;

public partial class TrainingDataModelBase : ObservableObject
{
    /// <summary>
    /// 面板参数配置
    /// </summary>
    private List<TrainingModeConfig> panelConfig;
    public List<TrainingModeConfig> PanelConfig
    {
        get => panelConfig;
        set => panelConfig = value;
    }

    [ObservableProperty]
    private bool deviceOnline;

    [ObservableProperty]
    private EnumDeviceStatus deviceStatus = EnumDeviceStatus.Failure;

    /// <summary>
    /// 是否工程模式 设置模式
    /// </summary>
    [ObservableProperty]
    private bool engineeringMode;

    /// <summary>
    ///是否有新版本
    /// </summary>
    [ObservableProperty]
    private bool haveNewVersion;

    /// <summary>
    /// 最后训练模式
    /// </summary>
    [ObservableProperty]
    private Enum_Motor_WorkMode lastWorkMode;

    /// <summary>
    /// 用户配置文件路径
    /// </summary>
    private string userConfigFilePath;
    public string UserConfigFilePath
    {
        get => userConfigFilePath;
        set
        {
            userConfigFilePath = value;
            // The value is joined to the application base directory by plain string concatenation,
            // so it is treated as a path relative to that directory.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + value;
            LogHelper.Error("读取用户配置地址:" + Environment.NewLine + filePath);
            if (filePath != null && filePath != string.Empty && File.Exists(filePath))
            {
                try
                {
                    string txt = ToolClass.ReadStringFromFile(filePath);
                    // JSON text of null leaves PanelConfig null, which GetPanelParams treats as
                    // having no config.
                    PanelConfig = JsonConvert.DeserializeObject<List<TrainingModeConfig>>(txt);
                    // Returning here skips the not-found log below. A read or parse error falls
                    // through instead, logs both messages and leaves PanelConfig unchanged.
                    return;
                }
                catch (Exception ex)
                {
                    LogHelper.Error("读取用户配置错误:" + Environment.NewLine + ex.Message);
                }
            }
            LogHelper.Error("读取用户配置 目录不存在:" + Environment.NewLine + filePath);
        }
    }

    /// <summary>
    /// 获取面板参数
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public AdjustPanelParams GetPanelParams(string panelName)
    {
        if (PanelConfig == null)
        {
            return null;
        }
        // Every mode whose ModeId equals LastWorkMode is checked in turn, and the first panel
        // named panelName is returned. If two entries share the mode and only the second has
        // "Speed", the second entry's panel is returned.
        foreach (TrainingModeConfig item in PanelConfig)
        {
            if (item.ModeId == LastWorkMode)
            {
                foreach (AdjustPanelParams panel in item.ListPanels)
                {
                    if (panel.PanelName == panelName)
                    {
                        return panel;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 1 机电动力单元 告诉机控数据
    /// </summary>
    [ObservableProperty]
    private List<CleanDeviceData> motor1_Data;

    /// <summary>
    /// 2 机电动力单元 告诉机控数据
    /// </summary>
    [ObservableProperty]
    private List<CleanDeviceData> motor2_Data;

    /// <summary>
    /// 打印类型
    /// </summary>
    [ObservableProperty]
    private ENUM_PRINT_TYPE printType;

    /// <summary>
    /// 最后一次 开始运动 开始训练的时间
    /// </summary>
    [ObservableProperty]
    private DateTime lastTrainingStartTime;
}
