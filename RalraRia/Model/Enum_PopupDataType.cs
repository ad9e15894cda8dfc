namespace RalraRia.Model;

/// <summary>
/// 弹出图表显示的数据
/// </summary>
public enum Enum_PopupDataType
{
    PeakPower,
    PeakSpeed,
    StrokeDist,
}
