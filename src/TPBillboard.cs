/*
 * Turns this object every frame, in edit mode too, to face a camera, which falls back to the main
 * camera at Start when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TPBillboard : MonoBehaviour
{
	public Camera CameraToLookAt;

	private void Start()
	{
		if(CameraToLookAt == null)
			CameraToLookAt = Camera.main;
	}

	void Update ()
	{
		transform.LookAt(CameraToLookAt.transform);
	}

	public static void SetCamForAllTPBillboards(Camera newCam)
	{
		TPBillboard[] tempTable = FindObjectsOfType(typeof(TPBillboard)) as TPBillboard[];
		foreach(var currBillboard in tempTable)
			currBillboard.CameraToLookAt = newCam;
	}
}
