/*
 * Describes a training mode as the work mode it applies to plus a list of adjustable parameter
 * panels, each with limits, a default, a step and display details.
 */
using ZenreVex.Core.MotorModel;
using System.Collections.Generic;

namespace ZenreVex.DorraVio.Model
{
    public class TrainingModeConfig
    {
        /// <summary>
        /// 训练模式ID
        /// </summary>
        public Enum_Motor_WorkMode ModeId { get; set; }

        /// <summary>
        /// 选项面板容器
        /// </summary>
        public List<AdjustPanelParams> ListPanels { get; set; } = new List<AdjustPanelParams>();
    }
    /// <summary>
    /// Limits and default are integers while the step is a double; the class only holds values and
    /// does not enforce any ordering between them.
    /// </summary>
    public class AdjustPanelParams
    {
        /// <summary>
        /// 参数最大值
        /// </summary>
        public int MaxValue { get; set; }
        public int MinValue { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public int DefaultValue { get; set; }
        /// <summary>
        /// 标题资源
        /// </summary>
        public string TitleResName { get; set; }
        public string PanelName { get; set; }
        public bool Visibility { get; set; }
        public double StepValue { get; set; }
    }
}
