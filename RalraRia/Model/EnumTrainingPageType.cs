/*
 * Lists the panels shown below the training screen, numbered zero to three.
 */
namespace RalraRia.Model;

/// <summary>
/// 训练画面下方显示的面板；值即切换按钮的参数
/// </summary>
public enum EnumTrainingPageType
{
    Chart = 0,
    Compare = 1,
    Data = 2,
    Power = 3,
}
