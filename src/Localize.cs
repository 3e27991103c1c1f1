using UnityEngine;

/// <summary>
/// This class automatically localizes a label, sprite, or widget on enable.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class Localize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	public string value
	{
		set
		{
			// A null or empty lookup changes nothing, so the widget keeps its current text or
			// sprite.
			if (!string.IsNullOrEmpty(value))
			{
				UIWidget w = GetComponent<UIWidget>();
				UILabel lbl = w as UILabel;
				UISprite sp = w as UISprite;

				// Update the text
				if (lbl != null)
				{
					// If this is a label used by input, we should localize its default value instead
					UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

					if (input != null && input.label == lbl)
						 input.defaultText = value;
					else lbl.text = value;
				}
				else if (sp != null)
				{
					// If this sprite is used by a UIButton, we should update its normal sprite as well
					UIButton btn = NGUITools.FindInParents<UIButton>(sp.gameObject);
					if (btn != null && btn.tweenTarget == sp.gameObject) btn.normalSprite = value;
					sp.spriteName = value;
					// Resizes the sprite to the new sprite's native size.
					sp.MakePixelPerfect();
				}
			}
		}
	}

	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>

	void OnEnable () { if (mStarted) OnLocalize(); }

	/// <summary>
	/// Localize the widget on start.
	/// </summary>

	void Start ()
	{
		// OnEnable runs before Start and skips localizing until this flag is set. Later enables
		// then refresh the text.
		mStarted = true;
		OnLocalize();
	}

	/// <summary>
	/// This function is called when the localization language changes.
	/// </summary>

	void OnLocalize ()
	{
		// If no localization key has been specified, use the label's text as the key
		if (string.IsNullOrEmpty(key))
		{
			UILabel lbl = GetComponent<UILabel>();
			// The label's text is stored as the key. Later passes look up that same key, not the
			// translated text.
			if (lbl != null) key = lbl.text;
		}

		// If we still don't have a key, leave the value as blank
		if (!string.IsNullOrEmpty(key)) 
			value = DataManager.localization.Get(key);
	}
}
