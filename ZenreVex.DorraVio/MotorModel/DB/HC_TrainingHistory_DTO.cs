/*
 * Table row for one chunk of a training history. Rows sharing a guid belong to the same history
 * and index orders their pointData chunks, while the summary columns repeat on every chunk.
 */
using ZenreVex.Core.MotorModel;
using SQLite;
using System;

namespace ZenreVex.DorraVio.MotorModel.DB
{
    /// <summary>
    /// 训练历史
    /// </summary>
    [Table("TrainingHistory_DTO")]
    public class HC_TrainingHistory_DTO
    {
        /// <summary>
        /// Auto-incremented per row, so each chunk of a history gets its own key while guid
        /// identifies the history.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [Column("trainingID")]
        public int trainingID { get; set; }
        [Column("guid")]
        public Guid guid { get; set; }
        [Column("index")]
        public int index { get; set; }
        [Column("userId")]
        public int userId { get; set; }
        [Column("modeName")]
        public Enum_Motor_WorkMode modeName { get; set; }
        [Column("startTrainingTime")]
        public DateTime startTrainingTime { get; set; }
        [Column("stopTrainingTime")]
        public DateTime stopTrainingTime { get; set; }
        [Column("groupCount")]
        public int groupCount { get; set; }
        [Column("pullCount")]
        public int pullCount { get; set; }
        [Column("maxPower")]
        public double maxPower { get; set; }
        [Column("maxSpeed")]
        public double maxSpeed { get; set; }
        [Column("timeCount")]
        public TimeSpan timeCount { get; set; }
        [Column("pointData")]
        public string pointData { get; set; }
        [Column("summaryResult")]
        public string summaryResult { get; set; }
    }
}
