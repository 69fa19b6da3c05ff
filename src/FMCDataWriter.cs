using System;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using UnityEngine;

/// <summary>
/// Writes input pressed on a line that carries a data channel and tells the channel's listeners.
/// </summary>
public class FMCDataWriter : MonoBehaviour
{
    public static event Action<FmclrButton.FmcFunc, FMCProcessedInformation> OnFMCDataWritten;

    private void Start()
    {
        FMCInputManager.OnFMCLRInput += OnFMCLRInputListener;
    }

    private void OnDestroy()
    {
        FMCInputManager.OnFMCLRInput -= OnFMCLRInputListener;
    }

    private void OnFMCLRInputListener(string input, FmclrButton.FmclrSide side, FMCInputManager.InputFlow flow)
    {
        FmclrButton.FmcFunc channel = FMCScreenRenderer.Instance.GetUIReaderDataChannel(side);
        if (channel == FmclrButton.FmcFunc.NONE) return;

        Debug.Log($"Wrote [{input}] on data channel {channel}.");
        OnFMCDataWritten?.Invoke(channel, new FMCProcessedInformation(input));
    }
}
