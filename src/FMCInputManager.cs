/*
 * Relays a scratchpad entry and the line key it was pressed on to OnFMCLRInput listeners, tagged
 * with the current input flow. The flow starts as DEFAULT on Awake and changes only through
 * SetInputFlow.
 */
using System;
using UnityEngine;

public class FMCInputManager : MonoBehaviour
{
    public enum InputFlow
    {
        DEFAULT,
        WAYPOINT
    }

    public static event Action<string, FmclrButton.FmclrSide, InputFlow> OnFMCLRInput;

    private static InputFlow _inputFlow;

    private void Awake()
    {
        _inputFlow = InputFlow.DEFAULT;
    }

    public static InputFlow GetInputFlow() => _inputFlow;
    public static void SetInputFlow(InputFlow flow) => _inputFlow = flow;

    public static void SendInput(string input, FmclrButton.FmclrSide side)
    {
        OnFMCLRInput?.Invoke(input, side, _inputFlow);
    }
}
