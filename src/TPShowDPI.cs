using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     Little script to show screen DPI
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (Text))]
public class TPShowDPI : MonoBehaviour
{
    private Text label;

    private void Awake()
    {
        label = GetComponent<Text>();
    }

    private void Update()
    {
        // Also runs in edit mode. Screen.dpi is 0 where the platform cannot report it.
        label.text = "DPI: " + Screen.dpi;
    }
}
