/*
 * Drives a live FMC in xUnit tests by building a GameObject with the startup component and calling
 * its Unity messages by hand, since no frame loop runs. Route state lives in the
 * `GlobalFlightData` singleton, so helpers set and read it there. Other helpers load pages, type
 * into the keypad, press line keys and read back the rendered line text. Parallel test runs are
 * disabled because every test shares that global FMC state.
 */
using System;
using System.Linq;
using Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the FMC through its start component, as the example does, and tears it down after the test.
/// </summary>
public abstract class FmcTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own GameObject and its own
    /// startup run.
    /// </summary>
    private readonly GameObject _fmc = new GameObject("FMC");

    protected FmcTest()
    {
        _fmc.AddComponent<FMCStartup>();
        // `SendMessage` calls `Start` right away, so the FMC is ready when the derived test body
        // begins.
        _fmc.SendMessage("Start");
    }

    public void Dispose()
    {
        // Sending `OnDestroy` tears down the FMC after each test, before the next test starts a
        // new one.
        _fmc.SendMessage("OnDestroy");
    }

    /// <summary>
    /// Read fresh from the singleton on each access, so it reflects whatever route the FMC
    /// currently holds.
    /// </summary>
    protected static FlightplanRoute Route => GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

    protected static void SetRoute(string origin, string destination, params string[] enroute)
    {
        Route.GetOriginData().SetSelectedAirport(new AirportJSON { ident = origin });
        Route.GetDestinationData().SetSelectedAirport(new AirportJSON { ident = destination });
        // Each enroute name becomes a User-type waypoint, and the list replaces the previous
        // enroute points.
        Route.GetEnrouteData().SetEnrouteWaypoints(
            enroute.Select(name => new FlightplanWaypoint(name, WaypointType.User)).ToArray());
    }

    protected static void Page(FMCPage.FMCPageCategory category) => FMCPageManager.LoadPage(category);
    protected static void Type(string text) => FMCScreenRenderer.Instance.TypeKeypad(text);
    protected static void Press(FmclrButton.FmclrSide side) => FMCScreenRenderer.Instance.GetButton(side).Press();
    protected static void Clr() => FMCDeletionSystem.PressCLR();

    protected void Key(KeyCode key)
    {
        // The key is held only for a single `Update` message, so each call counts as one press.
        Input.PressKey(key);
        _fmc.SendMessage("Update");
        Input.ReleaseKeys();
    }

    protected static string MainText(FmclrButton.FmclrSide side) => Line(side).mainText.text;
    protected static string SubText(FmclrButton.FmclrSide side) => Line(side).subText.text;
    protected static string Scratchpad => FMCScreenRenderer.Instance.scratchpad.text;

    /// <summary>
    /// The waypoint name a route line shows.
    /// </summary>
    protected static string Name(FmclrButton.FmclrSide side) => SubText(side).Split('\t')[0];

    /// <summary>
    /// The side's integer value is used as the index into the renderer's array of line readers.
    /// </summary>
    private static FMCScreenUIElement Line(FmclrButton.FmclrSide side) =>
        FMCScreenRenderer.Instance.GetButtonUIReaders()[(int)side];
}
