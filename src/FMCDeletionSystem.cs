/*
 * Runs the CLR key as a two-step action. CLR with an empty scratchpad arms deletion and shows
 * "CLR"; CLR while armed, or with any text showing, disarms and clears the scratchpad. While
 * armed, the next line select key on a page the routing system accepts looks up the waypoint named
 * on that line. A discontinuity is deleted, a removable waypoint becomes a discontinuity and the
 * page is redrawn, and any other waypoint shows "NOT ALLOWED". The armed flag is static and is
 * reset in Awake.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

/// <summary>
/// The MCDU's CLR key: clears the scratchpad, or arms deletion of the line whose key is pressed
/// next on the F-PLN page.
/// </summary>
public class FMCDeletionSystem : MonoBehaviour
{
    private static bool _awaitingDeletion;

    private void Awake()
    {
        _awaitingDeletion = false;
    }

    private void Start()
    {
        FmclrButton.OnFMCLRClicked += OnFMCLRClickedListener;
    }

    private void OnDestroy()
    {
        FmclrButton.OnFMCLRClicked -= OnFMCLRClickedListener;
    }

    public static bool GetAwaitingDeletion() => _awaitingDeletion;

    public static void PressCLR()
    {
        // This reads the shown text, not the keypad, so a message such as "NOT ALLOWED" counts as
        // text: CLR then only clears it, and a second CLR is needed to arm.
        if (!_awaitingDeletion && FMCScreenRenderer.Instance.scratchpad.text == "")
        {
            _awaitingDeletion = true;
            FMCScreenRenderer.Instance.ThrowFMCMessage("CLR");
        }
        else
        {
            _awaitingDeletion = false;
            FMCScreenRenderer.Instance.ClearKeypad();
        }
    }

    private void OnFMCLRClickedListener(FmclrButton clickedLr, string keypad)
    {
        // A key pressed on another page leaves deletion armed.
        if (!_awaitingDeletion || !FMCRoutingSystem.OnAppropriatePage()) return;

        // Disarming before the lookup ends the deletion even when no waypoint is found, and
        // clearing also removes the "CLR" message.
        _awaitingDeletion = false;
        FMCScreenRenderer.Instance.ClearKeypad();

        // The name is the sub text up to the first tab, e.g. "AAA\tX" gives "AAA"; with no tab,
        // the whole sub text is used.
        string waypointName = clickedLr.GetReader().GetSubText().Split('\t')[0];
        FlightplanWaypoint waypoint = FMCRoutingSystem.instance.TryGetWaypointFromLR(waypointName, clickedLr.GetFmclrid());
        if (waypoint == null) return;

        if (waypoint.IsDiscontinuity())
        {
            FMCRoutingSystem.instance.DeleteDiscontinuity(waypoint);
        }
        else if (waypoint.IsRemovable())
        {
            waypoint.ConvertToDiscontinuity();
            FMCController.Instance.RefreshFMCPage();
        }
        else
        {
            FMCScreenRenderer.Instance.ThrowFMCMessage("NOT ALLOWED");
        }
    }
}
