/*
 * Handles data written on the FROM_TO channel. The entry must split at '/' into exactly two parts,
 * each matching the airport pattern; otherwise "FORMAT ERROR" is shown and the route is left
 * alone. On success, the route's origin and destination get new airport records with those idents.
 * The raw entry is stored as the page element's sub text, so it shows again whenever the page is
 * redrawn. The page is then refreshed, the scratchpad cleared and
 * OnFmcInitRequestFlightDataFinished raised. Listening runs from Start to OnDestroy.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

/// <summary>
/// Takes the INIT page's FROM/TO as the route's origin and destination.
/// </summary>
public class FMCInitializerSystem : MonoBehaviour
{
    public static event Action OnFmcInitRequestFlightDataFinished;

    private void Start()
    {
        FMCDataWriter.OnFMCDataWritten += OnFMCDataWrittenListener;
    }

    private void OnDestroy()
    {
        FMCDataWriter.OnFMCDataWritten -= OnFMCDataWrittenListener;
    }

    private void OnFMCDataWrittenListener(FmclrButton.FmcFunc channel, FMCProcessedInformation info)
    {
        if (channel != FmclrButton.FmcFunc.FROM_TO) return;

        string[] airports = info.GetParts();
        // "LFPG/EGLL" gives two parts; "LFPG" or "LFPG/EGLL/X" fail on the count before any
        // pattern is tried.
        bool validAirports = airports.Length == 2 && Regex.IsMatch(airports[0], FMCRegex.GetAirportRegex()) &&
                             Regex.IsMatch(airports[1], FMCRegex.GetAirportRegex());
        if (!validAirports)
        {
            // The error message also empties the typed keypad, so the entry must be typed again.
            FMCScreenRenderer.Instance.ThrowFMCError("FORMAT ERROR");
            return;
        }

        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        route.GetOriginData().SetSelectedAirport(new AirportJSON { ident = airports[0] });
        route.GetDestinationData().SetSelectedAirport(new AirportJSON { ident = airports[1] });

        // This writes into the current page's definition, which ShowPage copies to the screen;
        // First throws if that page has no FROM_TO element.
        FMCController.Instance.GetCurrentPage().GetElements()
            .First(element => element.GetDataChannel() == FmclrButton.FmcFunc.FROM_TO).SetSubText(info.GetInput());
        FMCController.Instance.RefreshFMCPage();
        FMCScreenRenderer.Instance.ClearKeypad();
        Debug.Log($"Selected {airports[0]} to {airports[1]}; requesting the flight plan route.");
        // Raised only after a valid entry has been stored.
        OnFmcInitRequestFlightDataFinished?.Invoke();
    }
}
