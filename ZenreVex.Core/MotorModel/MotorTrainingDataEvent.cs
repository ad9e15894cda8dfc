/*
 * Pairs a motor index with a training sample that starts out non-null.
 */
namespace ZenreVex.Core.MotorModel;

public class MotorTrainingDataEvent
{
    public Enum_Motor_Index_Flag MotorId { get; set; }
    public RtReadData TrainingData { get; set; } = new RtReadData();
}
