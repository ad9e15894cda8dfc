/*
 * Base view model holding the training data and the power unit, with empty subscribe and
 * unsubscribe hooks that derived view models override to handle motor messages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.DorraVio.MotorModel;

namespace RalraRia.Model;

public partial class Horizontal_ViewModelBase : ObservableObject
{
    [ObservableProperty]
    private TrainingDataModelBase trainingData;

    // H C 动力单元
    private HC_PowerUnit powerUnit;
    public HC_PowerUnit PowerUnit { get => powerUnit; set => powerUnit = value; }

    /// <summary>
    /// 订阅电机消息
    /// </summary>
    public virtual void SubscribeMotorMessage()
    {
    }

    /// <summary>
    /// 取消订阅所有
    /// </summary>
    public virtual void UnsubscribeMotorMessage()
    {
    }

    public virtual void Dispose()
    {
        // Drops every WeakReferenceMessenger registration made for this instance, whatever its
        // message type.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
}
