using Code.SOLNETIA_Code.FMC.FMC_Code.Data__FMC_;
using UnityEngine;

/// <summary>
/// Builds the FMC in place of its scene: adds its components to this GameObject and shows the INIT
/// page.
/// </summary>
public class FMCStartup : MonoBehaviour
{
    private void Awake()
    {
        gameObject.AddComponent<GlobalFlightData>();
        gameObject.AddComponent<FMCScreenRenderer>();
        gameObject.AddComponent<FMCController>();
        gameObject.AddComponent<FMCPageManager>();
        gameObject.AddComponent<FMCInputManager>();
        gameObject.AddComponent<FMCDataWriter>();
        gameObject.AddComponent<FMCInitializerSystem>();
        gameObject.AddComponent<FMCRoutingSystem>();
        // Added after FMCRoutingSystem, whose click listener must still see the deletion pending.
        gameObject.AddComponent<FMCDeletionSystem>();
        FMCPageManager.LoadPage(FMCPage.FMCPageCategory.INIT);
    }
}
