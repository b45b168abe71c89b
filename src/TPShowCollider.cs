using UnityEngine;

[ExecuteInEditMode]
public class TPShowCollider : MonoBehaviour
{
    [System.Serializable]
    public class TPShowColliderDebug
    {
    }
    public TPShowColliderDebug CustomDebug;

#if UNITY_EDITOR
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.3f);
        Gizmos.matrix = transform.localToWorldMatrix;
        var bc = GetComponent<BoxCollider>();
        if (bc != null) {
            Gizmos.DrawCube(bc.center, bc.size);
        }

        var sc = GetComponent<SphereCollider>();
        var cc = GetComponent<CapsuleCollider>();

        if (sc != null || cc != null) {
            Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.2f);
            if (transform.localRotation != Quaternion.identity)
            {
                Gizmos.DrawWireMesh(InternalPrimitiveInstances._Sphere, sc ? sc.center : cc.center, new Quaternion(), new Vector3(2.5f, 2.5f, 2.5f));
            }
            else
            {
                if (sc != null)
                {
                    Gizmos.DrawSphere(sc.center, sc.radius);
                }
                else
                {
                    Gizmos.DrawCube(cc.center, new Vector3(0.0f, cc.height, 0.0f));
                    Gizmos.DrawSphere(cc.center + Vector3.up * (cc.height / 2 - cc.radius), cc.radius);
                    Gizmos.DrawSphere(cc.center - Vector3.up * (cc.height / 2 - cc.radius), cc.radius);
                }
            }
        }
    }

#endif
}
