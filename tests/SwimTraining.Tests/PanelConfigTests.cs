/*
 * Reads the shipped panel configuration through the training data model and checks each mode's
 * level ranges. GetPanelParams reads the section for whatever LastWorkMode holds at call time, so
 * the mode has to be set first. A panel name, mode or file that the configuration lacks gives null
 * instead of an exception.
 */
using RalraRia.Model.Swim;
using Xunit;
using ZenreVex.Core.MotorModel;

namespace SwimTraining.Tests;

// The shipped Assets/PanelConfig/Swim/PanelConfig.json, copied beside the tests by the program's
// project, read through the training data model as the main view model creates it.
public class PanelConfigTests
{
    private const string ConfigPath = "Assets/PanelConfig/Swim/PanelConfig.json";

    [Theory]
    [InlineData(Enum_Motor_WorkMode.M12, 1, 12, 1, 10)]
    [InlineData(Enum_Motor_WorkMode.M13, 1, 13, 1, 10)]
    [InlineData(Enum_Motor_WorkMode.Isokinetic, 1, 10, 1, 8)]
    public void EachOfferedModeHasItsLevelLimits(Enum_Motor_WorkMode mode, int boatingMin, int boatingMax, int eccMin, int eccMax)
    {
        // LastWorkMode chooses which mode's section the next GetPanelParams call reads.
        var data = new Swim_TrainingDataModel(ConfigPath) { LastWorkMode = mode };

        var boating = data.GetPanelParams("BoatingLevel");
        var ecc = data.GetPanelParams("EccSpeedLevel");

        Assert.Equal((boatingMin, boatingMax), (boating.MinValue, boating.MaxValue));
        Assert.Equal((eccMin, eccMax), (ecc.MinValue, ecc.MaxValue));
        // Each default has to lie inside its own range.
        Assert.InRange(boating.DefaultValue, boating.MinValue, boating.MaxValue);
        Assert.InRange(ecc.DefaultValue, ecc.MinValue, ecc.MaxValue);
    }

    [Fact]
    public void PanelOrModeTheFileLacksGivesNull()
    {
        var data = new Swim_TrainingDataModel(ConfigPath) { LastWorkMode = Enum_Motor_WorkMode.M12 };
        Assert.Null(data.GetPanelParams("Speed"));

        // 99 is not a defined mode, so the panel that was found a moment ago is now null.
        data.LastWorkMode = (Enum_Motor_WorkMode)99;
        Assert.Null(data.GetPanelParams("BoatingLevel"));

        // A missing file gives null when queried, not an exception from the constructor.
        Assert.Null(new Swim_TrainingDataModel("Assets/PanelConfig/Missing.json").GetPanelParams("BoatingLevel"));
    }
}
