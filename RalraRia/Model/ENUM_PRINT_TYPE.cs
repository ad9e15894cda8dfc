namespace RalraRia.Model;

/// <summary>
/// 打印页面的来源
/// </summary>
public enum ENUM_PRINT_TYPE
{
    /// <summary>
    /// 训练结束后打印
    /// </summary>
    AfterTrainingPrint,
    /// <summary>
    /// 从历史记录页面打印
    /// </summary>
    AfterHistoryPage,
}
