/*
 * Transport contract: Start takes one string parameter and returns success, and control and data
 * are reported through separate events.
 */
using ZenreVex.Core.MotorModel;
using System;

namespace ZenreVex.Core.Interfaces
{
    public interface ICommunication
    {
        event EventHandler<CommunicationControlEvent> ControlEventHandler;
        event EventHandler<CommunicationDataEvent> DataEventHandler;

        bool Start(string param);
        void Stop(); 
    }
}
