/*
 * An AI route: one waypoint places a guard, more waypoints a patrol that starts at the first.
 */
using System.Collections.Generic;

namespace NRDataLibrary
{
    public class RouteData
    {
        public List<WaypointData> Waypoints { get; set; }

        public int WaypointsCount
        {
            get { return Waypoints.Count; }
        }

        public RouteEnumerator GetEnumerator()
        {
            return new RouteEnumerator(Waypoints);
        }
    }

    public class WaypointData
    {
        public Transform Transform { get; set; }
    }

    /// <summary>
    /// The enumerator of a route's waypoints, standing on the first one; after the last it goes
    /// round to the first again.
    /// </summary>
    public class RouteEnumerator
    {
        private readonly List<WaypointData> _waypoints;
        private int _index;

        public RouteEnumerator(List<WaypointData> waypoints)
        {
            _waypoints = waypoints;
        }

        public WaypointData Current
        {
            get { return _waypoints[_index]; }
        }

        public bool MoveNext()
        {
            _index = (_index + 1) % _waypoints.Count;
            return true;
        }
    }
}
