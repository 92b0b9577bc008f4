// Stand-in for NGUI 3.x UICamera: selection, current camera and touch state (no event raycasting here).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Controller }

	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static ControlScheme currentScheme;
	static GameObject mSelected;

	public LayerMask eventReceiverMask = -1;
	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = null;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			mSelected = value;
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		for (int i = 0; i < list.Count; i++)
		{
			UICamera cam = list[i];
			if (cam == null || !cam.enabled || !cam.gameObject.activeSelf) continue;
			Camera c = cam.cachedCamera;
			if ((c != null && (c.cullingMask & mask) != 0) || cam.gameObject.layer == layer) return cam;
		}
		return null;
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		if (current == null) current = this;
	}

	// The device's pointer is the current touch (one pointer here).
	void Update() { currentTouch.pos = Input.mousePosition; }

	void OnDisable()
	{
		list.Remove(this);
		if (current == this) current = null;
	}
}
