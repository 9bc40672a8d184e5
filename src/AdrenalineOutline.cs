/*
 * Switches the renderer between two materials to follow the global adrenaline mode. The
 * usingAdrenalineMaterial flag makes each swap happen once per mode change instead of every frame.
 */
using UnityEngine;

public class AdrenalineOutline : MonoBehaviour
{
    public Material normalMaterial;
    public Material adrenalineMaterial;
    bool usingAdrenalineMaterial = false;

    void Update()
    {
        // Entry waits for AdrenalineManager.isAnimating to clear. Leaving the mode restores the
        // normal material at once.
        if (AdrenalineManager.inAdrenalineMode && !AdrenalineManager.isAnimating && !usingAdrenalineMaterial)
        {
            renderer.material = adrenalineMaterial;
            usingAdrenalineMaterial = true;
        }

        if (!AdrenalineManager.inAdrenalineMode && usingAdrenalineMaterial)
        {
            renderer.material = normalMaterial;
            usingAdrenalineMaterial = false;
        }
    }
}
