/*
 * Gives access to the current vehicle's HUD data and a callback for when a vehicle is ready.
 */
using System;
using VehicleDatabase;

namespace TellaDor.Storage.Hardwares
{
    public interface IHardwareStorage
    {
        UserVehicleHelper StaticInfo { get; }
        void SubscribeVehicleReady(Action onVehicleReady);
    }
}
