namespace Code.SOLNETIA_Code.Flight_Plan
{
    public class CompanyRoute
    {
        private string _coRouteID = "";

        /// <summary>
        /// The id is both idents and the number, e.g. LFPG, EGLL and 0 give "LFPGEGLL0".
        /// </summary>
        public void SetCoRouteID(AirportJSON origin, AirportJSON destination, int number)
        {
            _coRouteID = origin.ident + destination.ident + number;
        }

        public string GetCoRouteID() => _coRouteID;
    }
}
