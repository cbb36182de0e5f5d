/*
 * Gives the user's speed limit as the limit of the lane nearest the main vehicle's position.
 * OrderBy is stable, so on equal distances the first listed lane wins, and an empty lane array
 * makes First throw InvalidOperationException.
 */
using System.Linq;
using VehicleDynamics;

namespace TellaDor.Services
{
    public interface ITrafficService
    {
        float GetUserLaneSpeed();
    }

    public class TrafficService : ITrafficService
    {
        private readonly IVehicleService _vehicleService;
        private readonly TrafficLane[] _lanes;

        public TrafficService(IVehicleService vehicleService, TrafficLane[] lanes)
        {
            _vehicleService = vehicleService;
            _lanes = lanes;
        }

        public float GetUserLaneSpeed()
        {
            var position = _vehicleService.MainVehicle.transform.position;
            return _lanes.OrderBy(lane => lane.DistanceTo(position)).First().speedLimit;
        }
    }
}
