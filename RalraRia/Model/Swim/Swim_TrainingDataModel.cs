namespace RalraRia.Model.Swim;

/// <summary>
/// The swim product's training data; its panel config is read from the given file.
/// </summary>
public class Swim_TrainingDataModel : TrainingDataModelBase
{
    public Swim_TrainingDataModel(string configFilePath)
    {
        UserConfigFilePath = configFilePath;
    }
}
