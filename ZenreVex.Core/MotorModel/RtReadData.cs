/*
 * Holds one real-time reading: a status TS plus power, strength, position, speed, RFD, energy and
 * time as floats and a count as int. Each value is kept in a private field behind a short-named
 * property. ToString builds a single space-separated log line from the fields.
 */
namespace ZenreVex.Core.MotorModel;

public class RtReadData
{
    public Enum_Rt_Data_Type TS { get; set; }

    private float power;
    public float Po
    {
        get { return power; }
        set { power = value; }
    }

    private float strength;
    public float St
    {
        get { return strength; }
        set { strength = value; }
    }

    private float pos;
    public float Pos
    {
        get { return pos; }
        set { pos = value; }
    }

    private float speed;
    public float Sp
    {
        get { return speed; }
        set { speed = value; }
    }

    private float rfd;
    public float RFD
    {
        get { return rfd; }
        set { rfd = value; }
    }

    private float energy;
    public float En
    {
        get { return energy; }
        set { energy = value; }
    }

    private int count;
    public int Co
    {
        get { return count; }
        set { count = value; }
    }



    private float time;
    public float Ti
    {
        get { return time; }
        set { time = value; }
    }

    /// <summary>
    /// Every value prints with F2 under the current culture, the integer count included, so 5 shows
    /// as 5.00 and a comma may replace the decimal point.
    /// </summary>
    public override string ToString()
    {
        return $"Status:{TS.ToString()} " +
               $"power:{power.ToString("F2")} " +
               $"strength:{strength.ToString("F2")} " +
               $"pos:{pos.ToString("F2")} " +
               $"speed:{speed.ToString("F2")} " +
               $"rfd:{rfd.ToString("F2")} " +
               $"energe:{energy.ToString("F2")}  " +
               $"count:{count.ToString("F2")}  " +
               $"time:{time.ToString("F2")}  ";
    }


}
