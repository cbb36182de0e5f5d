/*
 * Tracks the main vehicle and runs each vehicle-ready callback once. Callbacks given before the
 * first Spawn are queued and run when that Spawn finishes; callbacks given later run immediately.
 * Each Spawn raises OnStartSpawn, places the vehicle, sets MainVehicle and then raises
 * OnCompletedSpawn. It also serves that vehicle's HUD data as IHardwareStorage.
 */
using System;
using TellaDor.Storage.Hardwares;
using UnityEngine;
using VehicleDatabase;

namespace VehicleDynamics
{
    public class VehicleService : IVehicleService, IHardwareStorage
    {
        private Action _onVehicleReady;
        private bool _isVehicleReady;

        public event Action OnStartSpawn;
        public event Action OnCompletedSpawn;

        public Vehicle MainVehicle { get; private set; }

        /// <summary>
        /// Creates a new wrapper on every read and needs MainVehicle, so a Spawn must come first.
        /// </summary>
        public UserVehicleHelper StaticInfo => new UserVehicleHelper(MainVehicle.HudData);

        public void SubscribeVehicleReady(Action onVehicleReady)
        {
            if (_isVehicleReady)
            {
                onVehicleReady();
            }
            else
            {
                _onVehicleReady += onVehicleReady;
            }
        }

        public void Spawn(Vehicle vehicle, Vector3 position, Quaternion rotation)
        {
            OnStartSpawn?.Invoke();
            vehicle.transform.position = position;
            vehicle.transform.rotation = rotation;
            MainVehicle = vehicle;
            OnCompletedSpawn?.Invoke();

            // Only the first Spawn fires the queued callbacks; clearing the delegate afterwards
            // keeps a later Spawn from running them again.
            if (!_isVehicleReady)
            {
                _isVehicleReady = true;
                _onVehicleReady?.Invoke();
                _onVehicleReady = null;
            }
        }
    }
}
