/*
 * Treats a uint alarm code as a set of Enum_Motor_Alarm bit masks. AnalyzeErrorCode splits a code
 * into the members whose bits it shares, and GetErrorDescription turns one member into its name
 * text. SetErrorFlag and ClearErrorFlag add or remove a member's bits with OR and AND-NOT.
 * SetErrorFlag changes the caller's variable through ref, while ClearErrorFlag returns a new value
 * and leaves its argument alone, so its result must be assigned back.
 */
namespace ZenreVex.Core.MotorModel;
public class MotorErrorCodeAnalyzer
{

    /// <summary>
    /// 解析当前 errorCode 并返回所有匹配的标志位
    /// </summary>
    /// <param name="errorCode">电机的错误码值（例如 0x0005 + 0x0020）</param>
    /// <returns>返回匹配的所有标志位</returns> 
    public static List<Enum_Motor_Alarm> AnalyzeErrorCode(uint errorCode, bool haveNoError)
    {
        List<Enum_Motor_Alarm> matchedFlags = new List<Enum_Motor_Alarm>();
        // A zero code short-circuits: haveNoError decides whether callers get an explicit
        // Motor_Alarm_None entry or an empty list.
        if (errorCode == 0)
        {
            if (haveNoError)
            {
                matchedFlags.Add(Enum_Motor_Alarm.Motor_Alarm_None);
            }
            return matchedFlags;
        }

        // 遍历所有标志位，检查哪个是当前 errorCode 的一部分
        foreach (Enum_Motor_Alarm error in Enum.GetValues(typeof(Enum_Motor_Alarm)))
        {
            // Motor_Alarm_None is skipped here, so it can only appear through the zero branch
            // above.
            if (error == Enum_Motor_Alarm.Motor_Alarm_None)
                continue;

            // 检查是否设置了该标志位
            if ((errorCode & (uint)error) != 0)
            {
                // A member is added if it shares any bit with the code, so a multi-bit member
                // matches on one bit alone; bits no member covers are dropped, and results follow
                // Enum.GetValues order, which sorts by unsigned value.
                matchedFlags.Add(error);
            }
        }

        return matchedFlags;
    }

    /// <summary>
    /// 将错误标志位的枚举转换成相应的描述文本
    /// </summary>
    /// <param name="error">错误标志位</param>
    /// <returns>错误描述文本</returns>
    public static string GetErrorDescription(Enum_Motor_Alarm error)
    {
        switch (error)
        {
            case Enum_Motor_Alarm.Motor_Alarm_None:
                return "Motor_Alarm_None";
            case Enum_Motor_Alarm.Motor_Alarm_OverSpeed:
                return "Motor_Alarm_OverSpeed";
            case Enum_Motor_Alarm.Motor_Alarm_OverStrength:
                return "Motor_Alarm_OverStrength";
            case Enum_Motor_Alarm.Motor_Alarm_OverStroke:
                return "Motor_Alarm_OverStroke";
            case Enum_Motor_Alarm.Motor_Alarm_GoHome_TimeOut:
                return "Motor_Alarm_GoHome_TimeOut";
            case Enum_Motor_Alarm.Motor_Alarm_OffLine:
                return "Motor_Alarm_OffLine";
            case Enum_Motor_Alarm.Motor_Alarm_EmergencyStop:
                return "Motor_Alarm_EmergencyStop";
            default:
                // Undefined values and codes with several bits set, cast to the enum, land here.
                return "Motor_Alarm_UnKnowError";
        }
    }

    /// <summary>
    /// 设置错误码中的标志位
    /// </summary>
    /// <param name="currentCode">当前错误码</param>
    /// <param name="errorToSet">需要设置的错误标志位</param>
    public static  void SetErrorFlag(ref uint currentCode, Enum_Motor_Alarm errorToSet)
    {
        // 设置指定的错误标志位
        currentCode |= (uint)errorToSet;
    }

    /// <summary>
    /// 清除错误码中的标志位
    /// </summary>
    /// <param name="currentCode">当前错误码</param>
    /// <param name="errorToClear">需要清除的错误标志位</param>
    /// <returns>清除后的错误码</returns>
    public static uint ClearErrorFlag(uint currentCode, Enum_Motor_Alarm errorToClear)
    {
        // 清除指定的错误标志位
        return currentCode & ~(uint)errorToClear;
    }
}
