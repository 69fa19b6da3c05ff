/*
 * Drives page 1 of the F-PLN category on the FMC. It lays the flight plan route's waypoints onto
 * the page's line readers at a scroll offset, and turns line clicks and scratchpad entries into
 * waypoint lookups, discontinuity swaps and insertions. Awake must set the static instance before
 * the static scroll methods run, and Start subscribes the listeners that OnDestroy removes. Each
 * redraw relinks waypoints to readers. TryGetFlightplanWaypointFromLrid then resolves a clicked or
 * typed line through those links, so input only reaches waypoints from the latest redraw. The
 * scroll offset, the fixed header/footer flags and the list of locked readers are shared by every
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_;
using Code.SOLNETIA_Code.Flight_Plan;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

/// <summary>
/// Implements IFmcReaderLockAuthor, so a reader locked with this object as author asks
/// RequestUnlockReader before it lets go.
/// </summary>
public class FMCRoutingSystem : MonoBehaviour, IFmcReaderLockAuthor
{
    /// <summary>
    /// Set by Awake. ScrollWaypoints and ResetScroller are static and reach all state through this,
    /// so calling them on the page before any Awake would dereference null.
    /// </summary>
    public static FMCRoutingSystem instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// True only when the current page is in the F_PLN category and the renderer reports page
    /// number 1. Scrolling, redraws and line handling are all gated on it.
    /// </summary>
    public static bool OnAppropriatePage()
    {
        return FMCController.Instance.GetCurrentPage().GetFMCPageCategory() == FMCPage.FMCPageCategory.F_PLN &&
               FMCScreenRenderer.GetPageNumber() == 1;
    }

    public static bool AppropriateInputFlow()
    {
        return FMCInputManager.GetInputFlow() == FMCInputManager.InputFlow.WAYPOINT;
    }

    /// <summary>
    /// FMCPageLoadListener sets the WAYPOINT input flow whenever this page loads, so both halves
    /// normally hold together while the page is shown.
    /// </summary>
    public static bool AppropriateContext()
    {
        return OnAppropriatePage() && AppropriateInputFlow();
    }

    private FMCScreenUIElement TopReader()
    {
        // The FP1 reader. SetHeaderText writes its main text, and with a fixed header it also
        // shows the first route waypoint.
        return FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP1);
    }

    private FMCScreenUIElement BottomReader()
    {
        // The FP6 reader. Update compares its subtext with the last waypoint name to stop
        // scrolling down, and a fixed footer shows the destination on it.
        return FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP6);
    }

    /// <summary>
    /// Erases whatever waypoint it is given from the global route, without checking that it really
    /// is a discontinuity.
    /// </summary>
    public void DeleteDiscontinuity(FlightplanWaypoint wp)
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        route.EraseWaypoint(wp);
    }

    /// <summary>
    /// Resolves a typed name against the complete route, upper-casing both sides so case doesn't
    /// matter. A regular name returns the first waypoint whose real name matches, so with
    /// duplicates the earliest in the route wins. The discontinuity string instead returns the
    /// discontinuity linked to line id. Any other input logs an error and gives null. A valid name
    /// with no match also returns null, but without the log.
    /// </summary>
    public FlightplanWaypoint TryGetWaypointFromLR(string waypointName, FmclrButton.FmclrSide id)
    {
        waypointName = waypointName.ToUpper();

        bool waypointRegex = Regex.Match(waypointName, FMCRegex.GetWaypointRegex()).Success;
        // The discontinuity check is made separately from the regex, so the discontinuity string
        // is never looked up by name even if it also matches the waypoint pattern.
        bool pointerIsDiscontinuity = FlightplanWaypoint.GetDiscontinuityString().ToUpper() == waypointName;

        if (waypointRegex && !pointerIsDiscontinuity)
        {
            FlightplanWaypoint[] completeWaypoints = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute()
                .GetCompleteRouteWaypoints();
            foreach (FlightplanWaypoint waypoint in completeWaypoints)
            {
                // find waypoint by name.
                if (waypoint.GetWaypointRealName().ToUpper() == waypointName)
                {
                    return waypoint;
                }
            }
        }
        else if (pointerIsDiscontinuity)
        {
            // Every discontinuity carries the same name, so the name cannot pick one; the reader
            // side it was drawn on does.
            FlightplanWaypoint[] discos = GetFlightplanDiscontinuities();
            foreach (FlightplanWaypoint waypoint in discos)
            {
                // find waypoint by discontinuity.
                if (waypoint.GetLinkedReader() != null && waypoint.GetLinkedReader().ButtonLRSide == id)
                {
                    return waypoint;
                }
            }
        }

        else
        {
            Debug.LogError("Invalid waypoint Entry for: " + waypointName + " : invalid WP name.");
            return null;
        }

        return null;
    }


    /// <summary>
    /// Gets the flightplanWaypoint defined in the LR which the id points to.
    /// </summary>
    /// <param name="id">Side ID of the target FMCScreenUIElement.</param>
    /// <returns></returns>
    public static FlightplanWaypoint TryGetFlightplanWaypointFromLrid(FmclrButton.FmclrSide id)
    {
        // Only waypoints still in the complete route are searched, so a reader linked to a
        // waypoint that has since been erased resolves to null.
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        FlightplanWaypoint[] waypoints = route.GetCompleteRouteWaypoints();
        // Returns the first waypoint linked to that side. Each redraw first clears the links of the
        // one before, so only a waypoint shown on that line can match.
        foreach (FlightplanWaypoint waypoint in waypoints)
        {
            if (waypoint.GetLinkedReader() == null)
            {
                continue;
            }

            if (waypoint.GetLinkedReader().ButtonLRSide == id)
            {
                Debug.Log("Retrieved waypoint from (" + id + "): " + waypoint.GetWaypointRealName());
                return waypoint;
            }
        }

        Debug.Log("Retrieved NULL waypoint from (" + id + ")");
        return null;
    }

    /// <summary>
    /// Collects discontinuities in route order; an empty route or one without breaks gives an empty
    /// array, not null.
    /// </summary>
    public FlightplanWaypoint[] GetFlightplanDiscontinuities()
    {
        FlightplanWaypoint[] waypoints = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute()
            .GetCompleteRouteWaypoints();
        List<FlightplanWaypoint> discos = new List<FlightplanWaypoint>();
        foreach (FlightplanWaypoint waypoint in waypoints)
        {
            if (waypoint.IsDiscontinuity())
            {
                discos.Add(waypoint);
            }
        }

        Debug.Log($"Retrieved {discos.Count} discontinuities.");
        return discos.ToArray();
    }

    /// <summary>
    /// ScrollWaypoints(0) forces the offset to 0 and redraws. Off the page it only logs an error
    /// and leaves the offset as is.
    /// </summary>
    public static void ResetScroller()
    {
        ScrollWaypoints(0);
    }

    public bool GetFixedFooter()
    {
        return fixedFooter;
    }

    public bool GetFixedHeader()
    {
        return fixedHeader;
    }

    /// <summary>
    /// Nothing scrolls until the origin is initialized, and then only when the route holds more
    /// than six waypoints.
    /// </summary>
    private bool Scrollable()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        bool bOriginInitialized = route.GetOriginData().IsInitialized();

        if (!bOriginInitialized) return false;

        return route.GetCompleteRouteWaypoints().Length > 6;
    }

    /// <summary>
    /// The maximum offset leaves six waypoints below it. With ten waypoints it is 10 - 6 = 4, so
    /// the last view starts at index 4 and ends at index 9. A non-scrollable route gives 0.
    /// </summary>
    public int GetMaxScrollIndex()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        return Scrollable() ? route.GetCompleteRouteWaypoints().Length - 6 : 0;
    }

    public int GetMinScrollIndex()
    {
        return 0;
    }

    /// <summary>
    /// Raised with DiscontinuityReplacementArgs after a discontinuity swap and with
    /// WaypointInsertionArgs after InsertWaypoint. The former must therefore convert to
    /// WaypointInsertionArgs.
    /// </summary>
    public static event Action<WaypointInsertionArgs> OnWaypointInserted;

    // Start is called before the first frame update
    void Start()
    {
        // The events subscribed here are static, so the matching Unsubscribe in OnDestroy is what
        // stops a destroyed component from still receiving callbacks.
        Subscribe();
    }

    /// <summary>
    /// Rebuilds the route from the current origin and destination airports with empty waypoint
    /// arrays, leaving only the two airports. Because the enroute array is empty, the constraint
    /// step inside ConstructRoute logs an error and sets nothing.
    /// </summary>
    private void CreateFakeRoute()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        StructuredRouteArgs args = new StructuredRouteArgs(route.GetOriginData().GetSelectedAirport(),
            new FlightplanWaypoint[] { },
            new FlightplanWaypoint[] { },
            new FlightplanWaypoint[] { },
            new FlightplanWaypoint[] { },
            route.GetDestinationData().GetSelectedAirport());
        ConstructRoute(args);
    }

    /// <summary>
    /// Clears the enroute data first, then stamps constraints on the incoming enroute waypoints
    /// before storing them. The airports are written next, then the departure, enroute and arrival
    /// waypoint lists.
    /// </summary>
    private void ConstructRoute(StructuredRouteArgs args)
    {
        FlightplanRoute route = GlobalFlightData
            .Instance._flightplanProfile.GetRoute();
        route.GetEnrouteData().ClearAllData();
        CreateFakeConstraintsForWaypoints(args.GetEnrouteWaypoints());
        route.GetOriginData().SetSelectedAirport(args.GetOrigin().GetAirportJS());
        route.GetDestinationData().SetSelectedAirport(args.GetDestination().GetAirportJS());
        route.GetDepartureProcedureData().SetWaypoints(args.GetDepartureWaypoints());
        route.GetEnrouteData().SetEnrouteWaypoints(args.GetEnrouteWaypoints());
        route.GetArrivalProcedureData().SetWaypoints(args.GetArrivalWaypoints());
    }

    /// <summary>
    /// Gives each waypoint a speed and altitude constraint. Null or empty input logs an error and
    /// returns without touching anything.
    /// </summary>
    private void CreateFakeConstraintsForWaypoints(params FlightplanWaypoint[] points)
    {
        if (points == null || points.Length == 0)
        {
            Debug.LogError("Provided no Flightplan waypoints to set constraints to.");
            return;
        }

        foreach (FlightplanWaypoint waypoint in points)
        {
            // Unity's integer Random.Range excludes its upper bound, so speeds fall in 220–250.
            int speed = UnityEngine.Random.Range(220, 251);
            speed = 5 * (speed / 5); // round down to a multiple of 5

            // Altitudes fall in 5000–15000 and are rounded down to a multiple of 50: 12349 becomes
            // 50 * 246 = 12300.
            int alt = UnityEngine.Random.Range(5000, 15001);
            alt = 50 * (alt / 50);

            waypoint.SetConstraints(speed, alt);
        }

        Debug.Log($"Generated constraints for {points.Length} waypoints.");
    }

    /// <summary>
    /// Parameterless so it can be subscribed to OnFmcInitRequestFlightDataFinished, which rebuilds
    /// the route once initial flight data is in.
    /// </summary>
    private void CreateFpRoute()
    {
        CreateFakeRoute();
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    // Update is called once per frame
    void Update()
    {
        // Only frames with a fresh key press are handled, so holding an arrow scrolls one step,
        // not one per frame.
        if (Input.anyKeyDown)
        {
            // Arrows scroll only on the page with a scrollable route. Any other key press with a
            // nonzero offset resets it to 0 and calls UpdateWaypoints, which off the page returns
            // at once, leaving just the reset.
            if (Scrollable() && OnAppropriatePage())
            {
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
                    // Down is refused once the bottom reader's cleaned subtext equals the last
                    // waypoint's cleaned name. ScrollWaypoints still also stops at
                    // GetMaxScrollIndex.
                    string bottomSubText = FMCStringUtility.CleanString(BottomReader().GetSubText().ToUpper());
                    string lastWaypointName = FMCStringUtility.CleanString(
                        route.GetCompleteRouteWaypoints()[route.GetCompleteRouteWaypoints().Length - 1]
                            .GetWaypointRealName());
                    if (!(bottomSubText == lastWaypointName))
                    {
                        ScrollWaypoints(1);
                    }
                    else
                    {
                        Debug.Log("Reached bottom of scroll, unable to scroll waypoints further.");
                    }
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    ScrollWaypoints(-1);
                }
            }
            else
            {
                if (scroller != 0)
                {
                    scroller = 0;
                    UpdateWaypoints();
                }
            }
        }
    }

    /// <summary>
    /// Takes waypoint scroll position and increments it by the given value.
    /// </summary>
    /// <param name="increments">Value to increment by.</param>
    public static void ScrollWaypoints(int increments)
    {
        // Off the page this logs an error and returns without moving or redrawing.
        if (!OnAppropriatePage())
        {
            Debug.LogError("Attempting to scroll waypoints outside of appropriate page.");
            return;
        }

        // A step that is already at the matching bound returns without a redraw. For example,
        // pressing up at offset 0 does nothing visible.
        if (increments > 0)
        {
            if (instance.scroller == instance.GetMaxScrollIndex()) return;
        }
        else if (increments < 0)
        {
            if (instance.scroller == instance.GetMinScrollIndex()) return;
        }
        else if (increments == 0)
        {
            // Zero is a reset request: the offset is set to 0, the following += 0 leaves it, and
            // the page redraws.
            instance.scroller = 0;
        }

        instance.scroller += increments;
        // Clamping also absorbs large steps and a shrunken route. With offset 3, maximum 4 and a
        // step of 5, the value 8 becomes 4.
        instance.scroller = Mathf.Clamp(instance.scroller, instance.GetMinScrollIndex(),
            instance.GetMaxScrollIndex());
        Debug.Log($"Scrolled waypoints by [{increments}]");

        instance.UpdateWaypoints();
    }

    /// <summary>
    /// Overrides must keep Unsubscribe removing exactly the handlers added here.
    /// </summary>
    protected virtual void Subscribe()
    {
        FMCPageManager.OnFMCPageLoaded += FMCPageLoadListener;
        FMCDataWriter.OnFMCDataWritten += OnFMCDataWritten;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished += CreateFpRoute;
        FmclrButton.OnFMCLRClicked += OnFMCLRClickedListener;
        FMCInputManager.OnFMCLRInput += OnFMCLRInputListener;
    }

    protected virtual void Unsubscribe()
    {
        FMCPageManager.OnFMCPageLoaded -= FMCPageLoadListener;
        FMCInitializerSystem.OnFmcInitRequestFlightDataFinished -= CreateFpRoute;
        FmclrButton.OnFMCLRClicked -= OnFMCLRClickedListener;
        FMCInputManager.OnFMCLRInput -= OnFMCLRInputListener;
        FMCDataWriter.OnFMCDataWritten -= OnFMCDataWritten;
    }

    protected virtual bool CheckIsHeader(FmclrButton clickedLr)
    {
        // The header line is protected only while fixedHeader is set, which starts false.
        return GetFixedHeader() && clickedLr.GetFmclrid() == FmclrButton.FmclrSide.L1;
    }

    protected virtual bool CheckIsFooter(FmclrButton clickedLr)
    {
        // The footer line is protected while fixedFooter is set, which starts true, because L6
        // then shows the destination.
        return GetFixedFooter() && clickedLr.GetFmclrid() == FmclrButton.FmclrSide.L6;
    }

    /// <summary>
    /// Handles a line click on this page. While a deletion is pending it only logs and returns.
    /// Otherwise the clicked line's linked waypoint decides the action. A discontinuity tries to
    /// swap in the scratchpad text, a regular waypoint opens its data page, and an unlinked line
    /// just logs.
    /// </summary>
    protected virtual void OnFMCLRClickedListener(FmclrButton clickedLr, string keypad)
    {
        if (!AppropriateContext()) return;
        keypad = keypad.ToUpper();

        if (FMCDeletionSystem.GetAwaitingDeletion())
        {
            if (CheckIsHeader(clickedLr))
            {
                Debug.LogWarning("Attempting to delete a fixed header waypoint on L1. Aborting.");
            }
            else if (CheckIsFooter(clickedLr))
            {
                Debug.LogWarning("Attempting to delete a fixed footer waypoint on L6. Aborting.");
            }
            else
                Debug.LogWarning("Can not perform waypoint insertion during delete system await.");
            return;
        }

        // find waypoint first; if there is an indictated waypoint, turn OpenWaypointPage on clicking it.
        FlightplanWaypoint clickedWaypoint = TryGetFlightplanWaypointFromLrid(clickedLr.GetFmclrid());

        bool foundNaviPoint = clickedWaypoint != null;
        bool naviPointIsDiscontinuity = foundNaviPoint && clickedWaypoint.IsDiscontinuity();

        if (foundNaviPoint)
        {
            if (naviPointIsDiscontinuity)
            {
                Debug.Log($"Clicked a discontinuity waypoint: {clickedWaypoint.GetWaypointRealName()}");
                // open insertion system only if delete system is NOT active.
                if (!FMCDeletionSystem.GetAwaitingDeletion())
                {
                    FlightplanWaypoint insertedWaypoint;
                    if (TrySwapWaypointIntoDiscontinuityWaypoint(keypad, clickedWaypoint, out insertedWaypoint))
                    {
                        Debug.Log($"** Waypoint insertion attempt of [{insertedWaypoint.GetWaypointRealName()}] successful. **");
                    }
                    else
                    {
                        // An empty scratchpad just means the discontinuity was clicked without
                        // text, so the failure is not logged as an error.
                        if (keypad != "")
                        {
                            Debug.LogError($"** Waypoint insertion attempt of [{keypad}] failed. **");
                        }
                    }
                }
            }
            else
            {
                if (!TryOpenWaypoint(clickedWaypoint))
                {
                    Debug.LogError("Unable to open desired waypoint.");
                }
            }
        }
        else
        {
            Debug.Log("Found no waypoint on clicked LR.");
            return;
        }

        Debug.Log($"FMC Routing system listened to FMCLR click ({clickedLr.GetReader().GetSubText()}).");
    }

    /// <summary>
    /// If on route page, attempts to insert a waypoint to discontinuity position provided.
    /// Does NOT work if FMCDeletionSystem is active.
    /// </summary>
    /// <param name="keypad">Value of the UI Keypad</param>
    /// <param name="discontinuity_wp">Assumed discontinuity waypoint to insert after.</param>
    /// <param name="newWaypoint">Inserted uninitialized waypoint.</param>
    /// <returns></returns>
    protected virtual bool TrySwapWaypointIntoDiscontinuityWaypoint(string keypad, FlightplanWaypoint discontinuity_wp,
        out FlightplanWaypoint newWaypoint)
    {
        // A pending deletion makes this refuse before anything is checked or changed, with
        // newWaypoint set to null.
        if (FMCDeletionSystem.GetAwaitingDeletion())
        {
            newWaypoint = null;
            return false;
        }

        if (!discontinuity_wp.IsDiscontinuity())
        {
            Debug.LogError(
                "Unable to swap waypoint into FP: The assumed discontinuity waypoint is NOT a discontinuity.");
            newWaypoint = default;
            return false;
        }

        // The entry is upper-cased before the regex so lower-case typing is accepted.
        keypad = keypad.ToUpper();
        bool validWaypointKeypad = FlightplanWaypoint.CheckValidRegex(keypad);

        if (!validWaypointKeypad)
        {
            Debug.LogError("Incorrect waypoint name: " + keypad);
            newWaypoint = null;
            return false;
        }

        if (validWaypointKeypad)
        {
            Debug.LogWarning("Waypoint validation is not yet implemented.");

            string insertWaypointName = keypad;
            // The new waypoint's type comes from the first type whose pattern the name fits.
            WaypointType insertWaypointType = FlightplanWaypoint.GetFirstWaypointTypeForString(insertWaypointName);
            newWaypoint = new FlightplanWaypoint(insertWaypointName, insertWaypointType, true);
            Debug.Log(
                $"Ready to insert new waypoint: NAME [{insertWaypointName}] / TYPE [{insertWaypointType}].");

            FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();

            // The route itself does the replacement. Only on success is the scratchpad cleared and
            // the new waypoint recorded as last interacted, which later scratchpad insertions use
            // for their section. UpdateWaypoints then relinks the readers before the event fires.
            if (route.TryReplaceWaypoint(discontinuity_wp,
                    newWaypoint))
            {
                FMCScreenRenderer.Instance.ClearKeypad();
                FlightplanWaypoint.SetLastInteractedWaypoint(newWaypoint);
                UpdateWaypoints();
                // when a discontinuity is replaced, the new waypoint is added before the chosen discontinuity waypoint.
                // this event principally contains information about the replacement target and the waypoint itself.
                OnWaypointInserted?.Invoke(
                    new DiscontinuityReplacementArgs(discontinuity_wp, newWaypoint));
            }
            else
            {
                Debug.LogError("Waypoint replacement failure.");
                return false;
            }

            return true;
        }

        Debug.LogError("The inserted waypoint name failed regex testing. Aborting.");
        newWaypoint = default;

        return false;
    }

    /// <summary>
    /// Records the waypoint as last interacted before loading the selection page.
    /// InsertNewWaypointFromString and InsertWaypoint read it later to decide where a scratchpad
    /// entry goes. The subtext names the type, for example "&lt;User DATA&gt;".
    /// </summary>
    protected virtual bool TryOpenWaypoint(FlightplanWaypoint targetWaypoint)
    {
        if (targetWaypoint == null) return false;
        FlightplanWaypoint.SetLastInteractedWaypoint(targetWaypoint);
        string titleText = targetWaypoint.GetWaypointRealName();
        string subtext = $"<{targetWaypoint.GetWaypointType()} DATA>";

        Debug.Log($"Waypoint data to be shown: {titleText} // {subtext}");

        FMCPageManager.LoadWaypointSelectionPage(titleText, subtext);

        Debug.Log(
            $"Opening waypoint data FMC page for waypoint {targetWaypoint.GetWaypointRealName()}.");
        return true;
    }

    /// <summary>
    /// Handles scratchpad input sent to a line. On the waypoint selection page, a line whose data
    /// channel is WAYPOINT_INSERT inserts the text and returns. On the route page, with no deletion
    /// pending, only a line without a linked waypoint is handled, appending after the waypoint on
    /// the line above.
    /// </summary>
    protected virtual void OnFMCLRInputListener(string input, FmclrButton.FmclrSide LRID, FMCInputManager.InputFlow flow)
    {
        input = input.ToUpper();

        switch (FMCController.Instance.GetCurrentPage().GetFMCPageCategory())
        {
            // scratchpad insertion of new waypoint.
            case FMCPage.FMCPageCategory.WAYPOINTSEL:
                FmclrButton.FmcFunc correspondingDataChannel =
                    FMCScreenRenderer.Instance.GetUIReaderDataChannel(LRID);
                if (correspondingDataChannel == FmclrButton.FmcFunc.WAYPOINT_INSERT)
                {
                    InsertNewWaypointFromString(input, WaypointType.User);
                    return;
                }

                break;
        }

        if (AppropriateContext() && !FMCDeletionSystem.GetAwaitingDeletion())
        {
            FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
            FlightplanWaypoint waypointReference = TryGetFlightplanWaypointFromLrid(LRID);


            if (waypointReference == null)
            {
                Debug.Log($"inserting waypoint {input} into new line...");
                // L2 through L6 use the line directly above. Any other side, L1 included, falls
                // back to L2, the line below it.
                FmclrButton.FmclrSide referenceID = FmclrButton.FmclrSide.L2;
                switch (LRID)
                {
                    case FmclrButton.FmclrSide.L2:
                        referenceID = FmclrButton.FmclrSide.L1;
                        break;

                    case FmclrButton.FmclrSide.L3:
                        referenceID = FmclrButton.FmclrSide.L2;
                        break;

                    case FmclrButton.FmclrSide.L4:
                        referenceID = FmclrButton.FmclrSide.L3;
                        break;

                    case FmclrButton.FmclrSide.L5:
                        referenceID = FmclrButton.FmclrSide.L4;
                        break;

                    case FmclrButton.FmclrSide.L6:
                        referenceID = FmclrButton.FmclrSide.L5;
                        break;
                }

                Debug.Log($"Insertion current LRID = {LRID}, REF_ID = {referenceID}");
                // Example: typing on an empty L4 takes the waypoint linked to L3 as the reference.
                FlightplanWaypoint reference_waypoint = TryGetFlightplanWaypointFromLrid(referenceID);

                bool foundReference = reference_waypoint != null;

                if (foundReference)
                {
                    // The duplicate check only compares with the waypoint directly above, not the
                    // whole route.
                    if (reference_waypoint.GetWaypointRealName().ToUpper() == input)
                    {
                        Debug.Log(
                            $"Waypoint {reference_waypoint.GetWaypointRealName()} already exists. cant duplicate.");
                        return;
                    }

                    // A discontinuity above is refused, so such a gap must be filled through a
                    // click on its own line.
                    if (reference_waypoint.IsDiscontinuity())
                    {
                        Debug.LogError(
                            "You are skipping a discontinuity above, please consider adding on the discontinuity line.");
                        return;
                    }

                    Debug.Log($"Found insertion reference waypoint: {reference_waypoint.GetWaypointRealName()}");
                }

                bool regexValidWaypointName = FlightplanWaypoint.CheckValidRegex(input);
                Debug.Log($"Inserted waypoint valid regex = {regexValidWaypointName}.");
                
                // Insertion needs both a reference and a valid name, so an unlinked line above
                // blocks it even for a valid name.
                bool insertWaypointSuccess = foundReference && regexValidWaypointName;
                
                Debug.Log($"Inserted waypoint success = {insertWaypointSuccess}.");

                if (insertWaypointSuccess)
                {
                    FlightplanSection referenceSection =
                        reference_waypoint.GetWaypointFlightplanSection();

                    // Entries typed here always become User waypoints, placed by the reference's
                    // section rather than at a line index.
                    FlightplanWaypoint wpt = new FlightplanWaypoint(input, WaypointType.User, true);
                    route.AddWaypoint(wpt, referenceSection);

                    FMCController.Instance.RefreshFMCPage();
                    FMCScreenRenderer.Instance.ClearKeypad();
                    Debug.Log("Added waypoint to new line.");
                }
                else
                {
                    Debug.LogError("Error adding waypoint: no reference waypoint above.");
                }
            }
        }

        Debug.Log("Routing system listened to FMCLR input.");
    }

    /// <summary>
    /// Any data write on any channel triggers a redraw. UpdateWaypoints ignores it unless this page
    /// is showing.
    /// </summary>
    protected virtual void OnFMCDataWritten(FmclrButton.FmcFunc channel, FMCProcessedInformation info)
    {
        UpdateWaypoints();
    }

    /// <summary>
    /// A route that passes ValidRouteStructure is drawn in full; any other shows the empty page
    /// with an error.
    /// </summary>
    protected virtual void UpdateWaypoints()
    {
        if (!OnAppropriatePage()) return;
        if (GlobalFlightData.Instance.GetFlightplanProfile().GetRoute().ValidRouteStructure())
        {
            CreateOrUpdateRoutePage();
        }
        else
        {
            CreateEmptyRoutePage();
        }
    }

    /// <summary>
    /// Every route reader gets a blank main text and dashed subtext, and the FMC shows a "NO F-PLN
    /// FOUND." error.
    /// </summary>
    private void CreateEmptyRoutePage()
    {
        FMCScreenUIElement[] waypointReaders = GetAppropriateWaypointReaders();
        foreach (FMCScreenUIElement reader in waypointReaders)
        {
            reader.SetMainText(" ");
            reader.SetSubText("-----");
        }

        FMCScreenRenderer.Instance.ThrowFMCError("NO F-PLN FOUND.");
        Debug.Log("Cleared F-PLN waypoints page. No route found.");
    }

    /// <summary>
    /// Builds the page in four passes. First it unlinks every waypoint so old links can't answer
    /// lookups. Then it links each route reader to the waypoint at its index plus the offset.
    /// Readers left unused are blanked. Last, FP1 and FP6 are bound to the first and last waypoint
    /// when the header or footer is fixed.
    /// </summary>
    private void CreateOrUpdateRoutePage()
    {
        FlightplanRoute route = GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        SetHeaderText();
        FlightplanWaypoint[] waypoints =
            GlobalFlightData.Instance._flightplanProfile.GetRoute().GetCompleteRouteWaypoints();
        FMCScreenUIElement[] appropriateReaders =
            GetAppropriateWaypointReaders(); // filter keypad and placeholder readers.
        foreach (FlightplanWaypoint point in waypoints)
        {
            point.SetFMCReader(null);
        }

        for (int i = 0; i <= appropriateReaders.Length - 1; i++)
        {
            // Reader i shows waypoint i + scroller. At offset 2, reader 0 shows waypoint 2;
            // indices past the route's end leave their reader unlinked.
            int counter = i + scroller;
            if (counter > waypoints.Length - 1)
            {
                continue;
            }

            FlightplanWaypoint waypoint = waypoints[counter];
            // With a fixed footer, destination-section waypoints get no scrolling line, since the
            // footer reader shows the destination.
            if (waypoint.GetWaypointFlightplanSection() == FlightplanSection.Destination && fixedFooter)
            {
            }
            else
            {
                waypoint.SetFMCReader(appropriateReaders[i]);
                // The reader is locked directly with this object as author. This bypasses this
                // class's LockReader, so the reader is not added to _slaveReaders.
                waypoint.GetLinkedReader().LockReader(this);

                if (waypoint.IsDiscontinuity())
                {
                    waypoint.GetLinkedReader().SetSubText(waypoint.GetWaypointDisplayName());
                }
                else
                {
                    int timeToWaypoint = UnityEngine.Random.Range(30, 60);
                    string subText = waypoint.GetWaypointRealName() +
                                     $"\t   00{timeToWaypoint}z \t      {waypoint.GetConstraintString()}";

                    // Only the very first route row, at offset 0 on reader 0, is coloured light
                    // blue; all other rows are green.
                    if (scroller == 0 && i == 0)
                    {
                        waypoint.GetLinkedReader().SetColorMain("lightblue");
                    }
                    else
                    {
                        waypoint.GetLinkedReader().SetColorMain("green");
                    }

                    // The first row's main text is left as it was, such as the column header that
                    // SetHeaderText writes when that row is the top reader.
                    if (scroller != 0 || i != 0) waypoint.GetLinkedReader().SetMainText(waypoint.GetWaypointTitle());
                    waypoint.GetLinkedReader().SetSubText(subText);
                }
            }
        }

        // Readers that no waypoint linked to in this pass get an empty subtext. For example, a
        // route of four waypoints on six readers leaves two readers blank.
        foreach (FMCScreenUIElement reader in appropriateReaders)
        {
            bool clean = false;
            foreach (FlightplanWaypoint point in waypoints)
            {
                if (point.GetLinkedReader() == reader)
                {
                    clean = true;
                }
            }

            if (!clean)
            {
                reader.SetEmptySubText();
            }
        }

        FMCScreenUIElement fromUIReader = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP1);
        FlightplanWaypoint fromPoint = route.GetCompleteRouteWaypoints()[0];
        // With a fixed header, FP1 shows the first waypoint with fixed time and distance figures
        // and is linked to it.
        if (fixedHeader)
        {
            fromUIReader.SetColorMain("lightblue");
            fromUIReader.SetSubText(fromPoint.GetWaypointRealName() + "\t1234z\t00.0\t00.0");
            fromPoint.SetFMCReader(fromUIReader);
        }

        FMCScreenUIElement toUIReader = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.FP6);
        FlightplanWaypoint toPoint = route.GetCompleteRouteWaypoints()[route.GetCompleteRouteWaypoints().Length - 1];
        // With a fixed footer, FP6 gets column titles and the last waypoint, and is linked to it
        // so clicks on L6 resolve to the destination.
        if (fixedFooter)
        {
            toUIReader.SetMainText(" DEST\tTIME\tDIST\tEFOB");
            toUIReader.SetColorMain("lightblue");
            toUIReader.SetSubText(toPoint.GetWaypointRealName() + "\t1234z\t00.0\t00.0");
            toPoint.SetFMCReader(toUIReader);
        }

        FlightplanWaypoint[] completeRoute = route.GetCompleteRouteWaypoints();
        // Any other waypoint still linked to a fixed FP1 or FP6 reader is unlinked, so those lines
        // resolve only to the first and last waypoints.
        foreach (FlightplanWaypoint fway in completeRoute)
        {
            bool isFrom = fway == fromPoint;
            bool isTo = fway == toPoint;
            if (isFrom || isTo)
            {
                continue;
            }

            if (fway.GetLinkedReader() == fromUIReader && fixedHeader)
            {
                fway.SetFMCReader(null);
            }
            else if (fway.GetLinkedReader() == toUIReader && fixedFooter)
            {
                fway.SetFMCReader(null);
            }
        }

        Debug.Log("Successfully built flight plan route page.");
    }

    protected void SetHeaderText()
    {
        // The column header shows only at the top of the list; scrolled views blank it.
        string text = scroller == 0 ? "\t    UTC\t       SPD/ALT" : " ";
        TopReader().SetMainText(text);
    }

    /// <summary>
    /// On this page it sets the WAYPOINT input flow and pulls a stale offset back into range, then
    /// always calls UpdateWaypoints. For example, offset 5 with a route shrunk to 8 waypoints has
    /// maximum 2, so the offset becomes 2.
    /// </summary>
    protected virtual void FMCPageLoadListener(FMCPage page)
    {
        if (OnAppropriatePage())
        {
            FMCInputManager.SetInputFlow(FMCInputManager.InputFlow.WAYPOINT);
            if (scroller != 0)
            {
                if (scroller > GetMaxScrollIndex())
                {
                    scroller = GetMaxScrollIndex();
                }
                else if (scroller < GetMinScrollIndex())
                {
                    scroller = GetMinScrollIndex();
                }
            }
        }

        UpdateWaypoints();
    }

    /// <summary>
    /// A reader locked by another author gets an unlock request, but this call returns without
    /// adding it even when that request succeeds, so a second call is needed. A reader already
    /// locked by this object is left as is.
    /// </summary>
    public void LockReader(FMCScreenUIElement reader)
    {
        if (reader.ReaderLocked())
        {
            if (!(reader.GetReaderLockAuthor() == this))
            {
                if (!reader.TryUnlockReader())
                {
                    Debug.LogError("Trying to unlock reader failed. Aborting adding as slave reader.");
                }
            }

            return;
        }

        _slaveReaders.Add(reader);
        reader.LockReader(this);
        Debug.Log("Added slave reader successfully.");
    }

    /// <summary>
    /// Returns a new array, so callers can't change the internal list through it.
    /// </summary>
    public FMCScreenUIElement[] GetLockedReaders()
    {
        return _slaveReaders.ToArray();
    }

    /// <summary>
    /// Keeps the non-null readers whose data channel is a flight plan route element, in the
    /// renderer's order. The render loop's index i follows this order.
    /// </summary>
    protected FMCScreenUIElement[] GetAppropriateWaypointReaders()
    {
        var list = FMCScreenRenderer.Instance.GetButtonUIReaders().ToList();
        List<FMCScreenUIElement> routeReaders = new List<FMCScreenUIElement>();
        for (int i = 0; i <= list.Count - 1; i++)
        {
            if (list[i] != null)
            {
                if (FMCPageElement.IsFlightPlanRouteElement(list[i].GetDataChannel()))
                {
                    routeReaders.Add(list[i]);
                }
            }
        }

        routeReaders.TrimExcess();
        return routeReaders.ToArray();
    }

    /// <summary>
    /// Whatever type is passed in, the name's format decides the final type. An airport match takes
    /// precedence over a VOR match, and a name matching neither is rejected without inserting.
    /// </summary>
    protected virtual void InsertNewWaypointFromString(string waypointName, WaypointType waypointType)
    {
        waypointName = waypointName.ToUpper();
        WaypointType initialType = waypointType;

        bool isAirport = Regex.IsMatch(waypointName, FMCRegex.GetAirportRegex());
        bool isNAVAID = Regex.IsMatch(waypointName, FMCRegex.GetVORRegex());

        bool isPossiblyValid = isAirport || isNAVAID;
        if (!isPossiblyValid)
        {
            Debug.LogError($"Can not insert {waypointName} as waypoint name: invalid Airport/NAVAID format.");
            return;
        }

        if (isAirport)
        {
            waypointType = WaypointType.Airport;
        }
        else if (isNAVAID)
        {
            waypointType = WaypointType.Vordme;
        }

        if (isPossiblyValid)
        {
            Debug.Log(
                $"Self-corrected waypoint [{waypointName}] from waypoint type: [{initialType}] to: [{waypointType}]");
        }

        FlightplanWaypoint insertable = new FlightplanWaypoint(waypointName, waypointType, true);
        // The section is copied from the last interacted waypoint, so one must have been set
        // first, as TryOpenWaypoint or a discontinuity swap does.
        insertable.SetWaypointFlightplanSection(FlightplanWaypoint.GetLastInteractedWaypoint()
            .GetWaypointFlightplanSection());

        InsertWaypoint(insertable);
    }

    /// <summary>
    /// The target defaults to the last interacted waypoint, and its section picks the insertion
    /// method. SID and STAR report success from their own insert; Enroute checks afterwards that
    /// the waypoint is present. Approach throws NotImplementedException. A Destination target or
    /// any other section leaves success false and shows the "CANT INSERT AFTER DESTINATION."
    /// message.
    /// </summary>
    protected virtual void InsertWaypoint(FlightplanWaypoint wpt,
        FlightplanWaypoint customTarget = null)
    {
        if (customTarget == null)
        {
            customTarget = FlightplanWaypoint.GetLastInteractedWaypoint();
            Debug.Log("Waypoint insertion system appointed {} as insertion target.");
        }

        FlightplanSection section = customTarget.GetWaypointFlightplanSection();

        // The route here comes from FMCFlightplan.instance rather than from GlobalFlightData,
        // which the other methods in this class use.
        FlightplanRoute route = FMCFlightplan.instance.GetRoute();

        bool success = false;

        switch (section)
        {
            case FlightplanSection.Origin:
                // An origin target puts the waypoint against the first SID waypoint if there is
                // one. Otherwise it goes against the first enroute waypoint, or is appended to an
                // empty enroute list, both with offset -1 where the Enroute case uses 0. This
                // branch always counts as success.
                bool originHasSID = route.GetDepartureProcedureData().GetAllWaypoints().Length != 0;
                if (originHasSID)
                {
                    route.GetDepartureProcedureData().InsertWaypoint(wpt, route.GetDepartureProcedureData().GetAllWaypoints()[0],
                        -1);
                } else 
                {
                    if (route.GetEnrouteData().GetAllWaypoints().Length != 0)
                    {
                        route.GetEnrouteData().InsertWaypoint(wpt, route.GetEnrouteData().GetAllWaypoints()[0],
                            -1);
                    } else
                    {
                        route.GetEnrouteData().AddWaypoint(wpt);
                    }
                }
                
                success = true;

                break;

            case FlightplanSection.SID:
                success = route.GetDepartureProcedureData().TryInsertNextWaypoint(wpt, customTarget);
                break;

            case FlightplanSection.Enroute:
                route.GetEnrouteData().InsertWaypoint(wpt, customTarget,
                    0);
                success = route.GetEnrouteData().HasWaypoint(wpt);
                break;

            case FlightplanSection.STAR:
                success = route.GetArrivalProcedureData().TryInsertNextWaypoint(wpt, customTarget);

                break;

            case FlightplanSection.Approach:
                throw new NotImplementedException("Approach section of PF not yet implemented.");
        }

        if (success)
        {
            // On success it returns to the page shown before the selection page, raises
            // OnWaypointInserted and clears the scratchpad.
            FMCController.Instance.LoadFMCPage(FMCController.Instance.GetPreviousPage(), true);
            OnWaypointInserted?.Invoke(new WaypointInsertionArgs(wpt));
            FMCScreenRenderer.Instance.ClearKeypad();
            Debug.Log($"Inserted waypoint {wpt.GetWaypointRealName()} at section: {section}");
        }
        else
        {
            FMCScreenRenderer.Instance.ThrowFMCMessage("CANT INSERT AFTER DESTINATION.");
            Debug.Log($"Failed insertion for waypoint {wpt.GetWaypointRealName()} at section: {section}");
        }
    }

    

    /// <summary>
    /// Readers this object does not hold in _slaveReaders are always released. Its own readers are
    /// refused while F_PLN page 1 is showing, and are unlocked and dropped from the list on any
    /// other page.
    /// </summary>
    public bool RequestUnlockReader(FMCScreenUIElement reader)
    {
        bool appropriatePage = FMCController.Instance.GetCurrentPage().GetFMCPageCategory() ==
                               FMCPage.FMCPageCategory.F_PLN
                               && FMCScreenRenderer.GetPageNumber() == 1;
        bool unlock = !appropriatePage;

        bool accepted = unlock || !_slaveReaders.Contains(reader);
        if (_slaveReaders.Contains(reader))
        {
            if (unlock)
            {
                reader.UnlockAsAuthor(this);
                Debug.LogWarning(GetUnlockMessage(reader));
                _slaveReaders.Remove(reader);
            }
            else
            {
                Debug.LogWarning(GetLockMessage(reader));
            }
        }

        if (accepted)
        {
            Debug.Log($"{this} Accepted unlocking reader.");
        }
        else
        {
            Debug.Log($"{this} Rejected unlocking reader.");
        }

        return accepted;
    }

    /// <summary>
    /// Refuses every request from other code to change a reader's subtext.
    /// </summary>
    public bool RequestModifyReaderSubtext(FMCScreenUIElement reader, string value)
    {
        return false;
    }

    public string GetUnlockMessage(FMCScreenUIElement reader)
    {
        return $"Unlocked reader {reader.ButtonLRSide} by {this}";
    }

    public string GetLockMessage(FMCScreenUIElement reader)
    {
        return $"Denied to unlock {reader} by {this} - conditions not met.";
    }

    public int GetLockGameTime()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Readers added through this class's LockReader; RequestUnlockReader removes them once it
    /// releases them.
    /// </summary>
    private List<FMCScreenUIElement> _slaveReaders = new List<FMCScreenUIElement>();
    private int lockGameTime = 0;
    /// <summary>
    /// Index in the complete route of the waypoint on the first route reader. ScrollWaypoints and
    /// page loads keep it between 0 and GetMaxScrollIndex.
    /// </summary>
    private int scroller = 0;
    /// <summary>
    /// True by default: the destination sits on the FP6 footer and is left out of the scrolling
    /// rows.
    /// </summary>
    private bool fixedFooter = true;
    /// <summary>
    /// False by default, so FP1 scrolls with the route instead of pinning the first waypoint.
    /// </summary>
    private bool fixedHeader = false;
}
