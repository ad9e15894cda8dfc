using System.Xml.Linq;
using Xunit;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool.Attributes;

namespace SwimTraining.Tests;

// The program's two language dictionaries, read as XML: the alarm and calibration texts are looked
// up by the keys the Core code names, and the language switch removes a dictionary by its LangName.
public class LanguageDictionaryTests
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

    private static Dictionary<string, string> Load(string lang) =>
        XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Lang", lang + ".xaml")).Root!
            .Elements().ToDictionary(e => (string)e.Attribute(X + "Key")!, e => e.Value);

    [Theory]
    [InlineData("zh_cn")]
    [InlineData("en_us")]
    public void DictionaryHoldsTheAlarmAndCalibrationTextsUnderItsLangName(string lang)
    {
        var texts = Load(lang);

        Assert.Equal(lang, texts["LangName"]);
        var alarms = Enum.GetValues<Enum_Motor_Alarm>().Select(MotorErrorCodeAnalyzer.GetErrorDescription)
            .Append(MotorErrorCodeAnalyzer.GetErrorDescription((Enum_Motor_Alarm)1));
        var calibrations = Enum.GetValues<Enum_Calib_Status>().Select(s => s.GetCachedDescription());
        foreach (string key in alarms.Concat(calibrations))
        {
            Assert.False(string.IsNullOrWhiteSpace(texts.GetValueOrDefault(key)), key);
        }
    }

    [Fact]
    public void BothDictionariesHoldTheSameKeys()
    {
        Assert.Equal(Load("zh_cn").Keys.Order(), Load("en_us").Keys.Order());
    }
}
