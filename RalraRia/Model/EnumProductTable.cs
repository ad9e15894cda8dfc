namespace RalraRia.Model;

/// <summary>
/// 产品；名称即页面的命名空间段
/// </summary>
public enum EnumProductTable
{
    Swim,
}
