/*
 * SQLite row for the system settings. Its properties share the model's names, so AutoMapper maps
 * them by name. No defaults are set here, so values come from the mapped model.
 */
using AutoMapper;
using SQLite;
using System.ComponentModel.DataAnnotations;

namespace ZenreVex.Core.DbModel
{
    /// <summary>
    /// The startup query also writes this table name literally, so renaming it means changing that
    /// SQL too.
    /// </summary>
    [Table("SystemSettings_DTO")]
    public class SystemSettings_DTO
    {
        /// <summary>
        /// Primary key lets InsertOrReplaceAsync replace the single row, id 0.
        /// </summary>
        [PrimaryKey, Column("settingsId")]
        public int settingsId { get; set; }

        [Column("motor1_ConStartPos")]
        public int motor1_ConStartPos { get; set; }
        [Column("motor2_ConStartPos")]
        public int motor2_ConStartPos { get; set; }
        [Column("motor1_AutoCalib")]
        public bool motor1_AutoCalib { get; set; }
        [Column("motor2_AutoCalib")]
        public bool motor2_AutoCalib { get; set; }
        [Column("maxHistoryRecord")]
        public int maxHistoryRecord { get; set; }
    }
}
