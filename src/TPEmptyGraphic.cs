using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// <para>This module is used to add a clickable area to images</para>
/// <para>Grant it the same size as your image if it's an image, for example.</para>
/// <para> This class is meant for IGameClickEvents script</para>
/// </summary>
public class TPEmptyGraphic : Graphic
{
    /// <summary>
    /// Empty mesh: draws nothing but keeps a Graphic rect for raycasts, so the area can still
    /// receive clicks.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
