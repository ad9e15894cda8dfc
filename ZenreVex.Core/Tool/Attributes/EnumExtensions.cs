/*
 * Resolves an enum value's [Description] text, falling back to the member name, and memoizes each
 * result in a static dictionary keyed by the type's full name and the value's name.
 */
using System.ComponentModel;
using System.Reflection;

namespace ZenreVex.Core.Tool.Attributes;

public static class EnumExtensions
{
  private static readonly Dictionary<string, string> _cache = new();

  public static string GetCachedDescription(this Enum en)
  {
    // 使用类型全名 + 枚举名作为缓存键
    string key = $"{en.GetType().FullName}:{en}";

    if (!_cache.TryGetValue(key, out var description))
    {
      var field = en.GetType().GetField(en.ToString());
      var attr = field?.GetCustomAttribute<DescriptionAttribute>();
      description = attr?.Description ?? en.ToString();
      _cache[key] = description;
    }

    return description;
  }
}
