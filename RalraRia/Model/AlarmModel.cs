/*
 * Holds whether an alarm is active and the names of the raised alarms; the name list starts empty
 * and can be replaced whole.
 */
using System.Collections.Generic;

namespace RalraRia.Model;

public class AlarmModel
{
    /// <summary>
    /// 是否报警
    /// </summary>
    private bool isAlarm = false;
    public bool IsAlarm
    {
        get => isAlarm;
        set => isAlarm = value;
    }

    /// <summary>
    /// 报警名称
    /// </summary>
     private List<string> alarmNames = new List<string>(); // 报警名称
     public List<string> AlarmNames
     {
         get => alarmNames;
         set => alarmNames = value;
     }
}
