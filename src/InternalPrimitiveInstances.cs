using UnityEngine;

/// <summary>
/// The engine's built-in primitive meshes, loaded once on first use.
/// </summary>
public static class InternalPrimitiveInstances
{
    private static Mesh _sphere;

    public static Mesh _Sphere
    {
        get
        {
            if (_sphere == null)
            {
                _sphere = Resources.GetBuiltinResource<Mesh>("New-Sphere.fbx");
            }
            return _sphere;
        }
    }
}
