// Stand-in for NGUI, the user-interface package: only the members this project calls, done
// plainly. There is no drawing: a label holds its text and a bar its value.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>No atlas stands in, so there is no native size to take.</summary>
	public void MakePixelPerfect()
	{
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	/// <summary>Kept between 0 and 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText;
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public string normalSprite;
}

/// <summary>
/// Lays the active children out in a column on the update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		int row = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * row++, 0);
	}
}

/// <summary>
/// Hands the OnClick and OnPress messages that a tap sends to its object on to the delegates.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public static class NGUITools
{
	/// <summary>An instance of the prefab under the parent, with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = new Vector3(0, 0, 0);
		t.localEulerAngles = new Vector3(0, 0, 0);
		t.localScale = new Vector3(1, 1, 1);
		go.layer = parent.layer;
		return go;
	}

	/// <summary>The first active camera whose culling mask holds the layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (GameObject go in Engine.objects)
		{
			Camera cam = go.GetComponent<Camera>();
			if (cam != null && go.activeInHierarchy && (cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
