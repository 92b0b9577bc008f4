// Stand-in for NGUI 3.x UICamera: selection, key and controller navigation, current camera and touch state (no event raycasting here).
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
	static GameObject mSelected, mSeen;
	static Vector2 mAxes;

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

	// The device's pointer is the current touch (one pointer here). The first enabled UICamera handles keys and
	// controller: arrows and the UI axes move the selection, Return or the pad's first button press and click it.
	void Update()
	{
		currentTouch.pos = Input.mousePosition;
		if (list[0] != this) return;
		Vector2 axes = new Vector2(Input.GetAxis("UIHorizontal"), Input.GetAxis("UIVertical"));
		Vector2 dir = new Vector2(Step(axes.x, mAxes.x, KeyCode.RightArrow, KeyCode.LeftArrow), Step(axes.y, mAxes.y, KeyCode.UpArrow, KeyCode.DownArrow));
		mAxes = axes;
		// A move starts from the selection shown at the end of the last frame, not from one made earlier in this frame.
		GameObject next = mSelected == null || mSelected != mSeen || dir == Vector2.zero ? null : Nearest(dir);
		if (next != null) selectedObject = next;
		if (mSelected != null && (Input.GetKeyDown(KeyCode.Return) || Input.buttons.down.Contains("joystick 1 button 0")))
			mSelected.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (mSelected != null && (Input.GetKeyUp(KeyCode.Return) || Input.buttons.up.Contains("joystick 1 button 0")))
		{
			mSelected.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			mSelected.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	void LateUpdate() { mSeen = mSelected; }

	// 1 or -1 when a key goes down or the axis passes half way this frame, else 0.
	static float Step(float axis, float last, KeyCode plus, KeyCode minus)
	{
		if (Input.GetKeyDown(plus) || (axis > 0.5f && last <= 0.5f)) return 1f;
		if (Input.GetKeyDown(minus) || (axis < -0.5f && last >= -0.5f)) return -1f;
		return 0f;
	}

	// The nearest active UIKeyNavigation object within 45 degrees of the direction, by position in this camera's view.
	// An object is passed over while the UICamera of its hierarchy is disabled (as an overlay disables the others').
	GameObject Nearest(Vector2 dir)
	{
		Vector2 from = cachedCamera.WorldToScreenPoint(mSelected.transform.position);
		GameObject best = null;
		float min = float.MaxValue;
		foreach (UIKeyNavigation nav in (UIKeyNavigation[])FindObjectsOfType(typeof(UIKeyNavigation)))
		{
			UICamera owner = nav.transform.root.GetComponentInChildren<UICamera>();
			if (owner == null || !owner.enabled) continue;
			Vector2 d = (Vector2)cachedCamera.WorldToScreenPoint(nav.transform.position) - from;
			if (Vector3.Dot(d, dir) <= Mathf.Abs(d.x * dir.y - d.y * dir.x) || d.magnitude >= min) continue;
			min = d.magnitude;
			best = nav.gameObject;
		}
		return best;
	}

	void OnDisable()
	{
		list.Remove(this);
		if (current == this) current = null;
	}
}
