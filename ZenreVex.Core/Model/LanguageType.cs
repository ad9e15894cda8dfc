/*
 * Supported interface languages, named by locale code: US English and Chinese (China).
 */
namespace ZenreVex.Core.Model
{
    public enum LanguageType
    {
        en_US ,
        zh_CN,
    }
}
