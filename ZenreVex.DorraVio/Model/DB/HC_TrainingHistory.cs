/*
 * Holds one training-history record: identifiers, work mode, start and stop times, counts, peaks,
 * and JSON strings for point and summary data. Only pullCount, maxPower and timeCount go through
 * toolkit-generated properties, so only those raise change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using ZenreVex.Core.MotorModel;


namespace ZenreVex.DorraVio.Model.DB
{
    public partial class HC_TrainingHistory : ObservableObject
    {
        public int trainingID { get; set; }

        /// <summary>
        /// 本次训练离线时的guid
        /// </summary>
        public Guid guid { get; set; }

        /// <summary>
        /// 数据库LineIndex
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 人员ID（未启用）
        /// </summary>
        public int userId { get; set; }

        public Enum_Motor_WorkMode modeName { get; set; }

        /// <summary>
        /// 开始训练本次循环的时间
        /// </summary>
        public DateTime startTrainingTime { get; set; }

        /// <summary>
        /// 停止训练本次循环的时间
        /// </summary>
        public DateTime stopTrainingTime { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        [ObservableProperty]
        public int pullCount;

        /// <summary>
        /// 循环次数
        /// </summary>
        public int groupCount { get; set; }
        /// <summary>
        /// The toolkit generates a MaxPower property from this field; assign through that property
        /// so bindings are notified, since writing the public field directly raises nothing.
        /// </summary>
        [ObservableProperty]
        public double maxPower;
        public double maxSpeed { get; set; }
        /// <summary>
        /// Generates TimeCount; as with the other observable fields, set the property rather than
        /// the field to raise notifications.
        /// </summary>
        [ObservableProperty]
        public TimeSpan timeCount;

        /// <summary>
        /// Json序列化
        /// </summary>
        public string pointData { get; set; }

        /// <summary>
        /// 本组汇总数据的Json字符串
        /// </summary>
        public string summaryResult { get; set; }
    }
}
