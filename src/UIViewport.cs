/*
 * Each LateUpdate, fits this camera's viewport to the screen rectangle between two world
 * transforms as seen by sourceCamera, and scales its orthographic size with that rectangle's
 * height. It disables the camera while topLeft is inactive.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();

		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Normalized viewport with a bottom origin. Screen height 1000, tl.y 800, br.y 300
				// gives y 0.3 and height 0.5, so fullSize 1 yields size 0.5.
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
					(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

				float size = fullSize * rect.height;

				// Writes only when a value changed.
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
