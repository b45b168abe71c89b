/*
 * Scrolls the main texture of this object's material by DeltaOffset times SpeedMultiplier in each
 * frame. The step is per frame, not per second, so the speed follows the frame rate.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TPAnimTextureOffset : MonoBehaviour
{
    private Material _mat;

    public Vector2 DeltaOffset = new Vector2(0.1f, 0.1f);
    public float SpeedMultiplier = 1.0f;
    
    protected void Awake()
    {
        // Renderer.material gives this renderer its own material instance, so objects that share
        // the material do not scroll.
        _mat = GetComponent<Renderer>().material;
    }

    protected void Update()
    {
        if (_mat == null) {
            enabled = false;
            return;
        }

        _mat.mainTextureOffset += DeltaOffset * SpeedMultiplier;
    }
    
    [System.Serializable]
    public class TPAnimTextureOffsetDebug
    {
    
    }
    public TPAnimTextureOffsetDebug CustomDebug;
}
