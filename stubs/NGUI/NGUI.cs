// Replacement for the NGUI toolkit (outside code): a small working version of the widgets, buttons and
// the UICamera's mouse events, with only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public float alpha = 1f;

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}

	public virtual void MakePixelPerfect() { }

	public Vector3[] localCorners {
		get {
			float left = -((int)pivot % 3) * width / 2f, bottom = -(2 - (int)pivot / 3) * height / 2f;
			return new[] { new Vector3(left, bottom), new Vector3(left, bottom + height), new Vector3(left + width, bottom + height), new Vector3(left + width, bottom) };
		}
	}

	public Vector3[] worldCorners => localCorners.Select(transform.TransformPoint).ToArray();
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;

	public override void MakePixelPerfect() {
		if (sprite2D != null) SetDimensions((int)sprite2D.rect.width, (int)sprite2D.rect.height);
	}
}

public class UISpriteData {
	public string name;
	public int width, height;
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;

	public override void MakePixelPerfect() {
		var data = atlas == null ? null : atlas.spriteList.Find(s => s.name == spriteName);
		if (data != null) SetDimensions(data.width, data.height);
	}
}

public class UIPanel : MonoBehaviour {
	public Vector4 baseClipRegion;
}

public class EventDelegate {
	Action mCallback;
	public EventDelegate(Action callback) { mCallback = callback; }
	public void Execute() { mCallback(); }

	public static void Execute(List<EventDelegate> list) {
		foreach (var d in list.ToArray()) d.Execute();
	}
}

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color hover, pressed, disabledColor;

	/// <summary>
	/// Empty here, so hover, pressed and disabledColor change nothing; NGUI's UIButton tints its
	/// target with these colors on hover, press and disable.
	/// </summary>
	protected virtual void OnPress(bool isPressed) { }
	protected virtual void OnDragOut() { }

	protected virtual void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UICamera : MonoBehaviour {
	public bool useMouse = true, useTouch = true, useKeyboard = true, useController = true;
	GameObject mPressed, mHover;
	Vector3 mPressPosition;
	bool mDragging;

	/// <summary>
	/// Hits come from boxes on this camera's layer rather than raycasts, and no OnHover is sent.
	/// Any mouse movement while pressed starts a drag and cancels OnClick, whereas NGUI's UICamera
	/// sends OnHover and uses drag and click thresholds.
	/// </summary>
	void Update() {
		if (!useMouse && !useTouch) return;
		var point = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		var hit = Collider.Enabled<Collider>().FirstOrDefault(c => c.gameObject.layer == gameObject.layer && c.Contains(point));
		var hover = hit == null ? null : hit.gameObject;
		if (Input.GetMouseButtonDown(0)) {
			mPressed = hover;
			mPressPosition = Input.mousePosition;
			mDragging = false;
			Notify(mPressed, "OnPress", true);
		}
		else if (Input.GetMouseButton(0) && mPressed != null) {
			if (!mDragging && (Input.mousePosition.x != mPressPosition.x || Input.mousePosition.y != mPressPosition.y)) {
				Notify(mPressed, "OnDragStart");
				mDragging = true;
			}
			if (mDragging && hover != mHover) {
				Notify(mHover, "OnDragOut");
				Notify(hover, "OnDragOver");
			}
		}
		if (Input.GetMouseButtonUp(0) && mPressed != null) {
			if (mDragging) Notify(mPressed, "OnDragEnd");
			Notify(mPressed, "OnPress", false);
			if (!mDragging && hover == mPressed) Notify(mPressed, "OnClick");
			mPressed = null;
		}
		mHover = hover;
	}

	static void Notify(GameObject target, string message, object value = null) {
		if (target != null) target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
}
