/*
 * Maps enum values to their [Description] text and back by reflection; GetEnumByDescription
 * returns the first public field of T whose text matches exactly, case included, and throws
 * ArgumentException otherwise.
 */
using System.ComponentModel;
using System.Reflection;

namespace ZenreVex.Core.Tool.Attributes;

public static class DescriptionAttributeHelper
{
    public static string GetDescription(this Enum enumValue)
    {
        // Undefined or combined flag values have no matching field, so the member-name text is
        // returned instead.
        FieldInfo? field = enumValue.GetType().GetField(enumValue.ToString());
        DescriptionAttribute? attribute = field?.GetCustomAttribute<DescriptionAttribute>();
        return attribute?.Description ?? enumValue.ToString();
    }

    public static T GetEnumByDescription<T>(string description) where T : Enum
    {
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            DescriptionAttribute? attr = field.GetCustomAttribute<DescriptionAttribute>();
            if (attr?.Description == description)
            {
                return (T)field.GetValue(null)!;
            }
        }
        throw new ArgumentException("未找到匹配的枚举值");
    }


}
