/*
 * Settable description of the current product: its enum value, language name, maximum history
 * length and list of training-mode configurations.
 */
using System.Collections.Generic;
using ZenreVex.DorraVio.Model;

namespace RalraRia.Model;

/// <summary>
/// 当前产品的配置信息
/// </summary>
public class ProductInfo
{
    public EnumProductTable CurrProduct { get; set; }
    public string LangName { get; set; }
    public int MaxHistoryLength { get; set; }
    public List<TrainingModeConfig> ProductConfigs { get; set; }
}
