using System;
using UnityEngine;

/// <summary>
/// A line select key of the MCDU, beside its screen line.
/// </summary>
public class FmclrButton : MonoBehaviour
{
    public enum FmclrSide
    {
        L1, L2, L3, L4, L5, L6,
        R1, R2, R3, R4, R5, R6
    }

    /// <summary>
    /// The data channel a page gives a line.
    /// </summary>
    public enum FmcFunc
    {
        NONE,
        FP1, FP2, FP3, FP4, FP5, FP6,
        WAYPOINT_INSERT,
        FROM_TO
    }

    public static event Action<FmclrButton, string> OnFMCLRClicked;

    public FMCScreenUIElement reader;

    public FmclrSide GetFmclrid() => reader.ButtonLRSide;
    public FMCScreenUIElement GetReader() => reader;

    public void Press()
    {
        string scratchpad = FMCScreenRenderer.Instance.GetKeypad();
        OnFMCLRClicked?.Invoke(this, scratchpad);
        if (scratchpad != "")
        {
            FMCInputManager.SendInput(scratchpad, GetFmclrid());
        }
    }
}
