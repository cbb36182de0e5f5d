using UnityEngine;

namespace TellaDor.Services
{
    // A straight lane from this GameObject's position to endPoint, with its speed limit in km/h.
    public class TrafficLane : MonoBehaviour
    {
        public Vector3 endPoint;
        public float speedLimit = 50f;

        public float DistanceTo(Vector3 point)
        {
            var start = transform.position;
            var segment = endPoint - start;
            var lengthSquared = Vector3.Dot(segment, segment);
            var along = lengthSquared == 0 ? 0 : Mathf.Clamp(Vector3.Dot(point - start, segment) / lengthSquared, 0, 1);
            return Vector3.Distance(point, start + segment * along);
        }
    }
}
