/*
 * Creates the flight plan profile on Awake and publishes itself and the profile through static
 * fields, so components added later reach the route through Instance.
 */
using UnityEngine;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_
{
    public class GlobalFlightData : MonoBehaviour
    {
        public static GlobalFlightData Instance;

        public FMCFlightplan _flightplanProfile;

        private void Awake()
        {
            Instance = this;
            _flightplanProfile = new FMCFlightplan();
            FMCFlightplan.instance = _flightplanProfile;
        }

        public FMCFlightplan GetFlightplanProfile() => _flightplanProfile;
    }
}
