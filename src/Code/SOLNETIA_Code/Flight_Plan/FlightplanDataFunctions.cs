using System.Collections.Generic;
using UnityEngine;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    public static class FlightplanDataFunctions
    {
        /// <summary>
        /// Puts X right after Y in the list.
        /// </summary>
        public static bool TryInsertNextWaypoint(List<FlightplanWaypoint> list, FlightplanWaypoint X,
            FlightplanWaypoint Y)
        {
            int indexOfY = list.IndexOf(Y);

            if (indexOfY < 0)
            {
                Debug.LogError("Can not insert " + X.GetWaypointRealName() + ": the section does not hold " +
                               Y.GetWaypointRealName() + ".");
                return false;
            }

            list.Insert(indexOfY + 1, X);
            return true;
        }
    }
}
