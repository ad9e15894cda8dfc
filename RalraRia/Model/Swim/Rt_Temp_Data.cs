namespace RalraRia.Model.Swim;

/// <summary>
/// One arm's running averages and the maxima of its last stroke.
/// </summary>
public class Rt_Temp_Data
{
    public double AvgPower { get; set; }
    public float AvgSpeed { get; set; }
    public float AvgDisp { get; set; }
    public double PullMaxPower { get; set; }
    public float PullMaxSpeed { get; set; }
}
