/*
 * Turns objects to face the main camera in LateUpdate. The two camera-derived rotations are static
 * and shared by all instances. The first instance to run in a frame recomputes them, and the
 * others reuse that frame's values.
 */
using UnityEngine;

public class BillboardNode : MonoBehaviour
{
	public enum BillboardMode
	{
		Camera,
		Up,
		RigidCamera,
		Center,
		RigidCenter
	}

	private static Quaternion cameraRotation;

	private static Quaternion upRotation;

	private static int lastFrameCount = -1;

	public BillboardNode.BillboardMode mode;

	private void Start()
	{
		if (Camera.main == null)
		{
			base.enabled = false;
		}
	}

	private void UpdateRotations()
	{
		if (Camera.main)
		{
			// The extra 180-degree yaw points the object's forward axis back toward the camera.
			BillboardNode.cameraRotation = Camera.main.transform.rotation * Quaternion.Euler(0f, 180f, 0f);
			Vector3 forward = Camera.main.transform.forward;
			forward.y = 0f;
			// When the camera looks straight up or down, the flattened forward vector is zero. In
			// that case upRotation keeps its previous value, so LookRotation never receives a zero
			// vector.
			if (forward.sqrMagnitude > float.Epsilon)
			{
				BillboardNode.upRotation = Quaternion.LookRotation(forward) * Quaternion.Euler(0f, 180f, 0f);
			}
		}
		BillboardNode.lastFrameCount = Time.frameCount;
	}

	private void LateUpdate()
	{
		if (BillboardNode.lastFrameCount != Time.frameCount)
		{
			this.UpdateRotations();
		}
		switch (this.mode)
		{
		case BillboardNode.BillboardMode.Camera:
			base.transform.rotation = BillboardNode.cameraRotation;
			break;
		case BillboardNode.BillboardMode.Up:
			base.transform.rotation = BillboardNode.upRotation;
			break;
		}
	}
}
