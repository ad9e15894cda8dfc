namespace RalraRia.Model;

/// <summary>
/// The pages MainViewModel builds; a name is also the page's class name under
/// RalraRia.View.{product}.
/// </summary>
public enum EnumUcType
{
    ModelSelectView,
    DefaultView,
    FreeModelView,
    ManualModelView,
    ProModelView,
    RacingLaneModelView,
    FileCopyView,
    OffLineUpdateView,
    SingleMotorTestView,
    SpeedPowerTestView,
    VersionView,
    RTData,
    AboutView,
    SystemSettingView,
    TrainingView,
    HistoryView,
    PrintView,
}
