/*
 * A persistent popup that shows a message by setting the label and replaying its Animation. EndMsg
 * hides the label again.
 */
using UnityEngine;

public class PopupPanel : MonoBehaviour
{
	private static PopupPanel Instance = null;

	public static PopupPanel instance {
		get {
			if(null == Instance) {
				Instance = FindObjectOfType(typeof(PopupPanel)) as PopupPanel;
				if(null == Instance) {
					Instance = new GameObject("PopupPanel").AddComponent<PopupPanel>();
				}
			}
			return Instance;
		}		
	}

	public UILabel _label;
	Animation anim;
	
	void Start()
	{
		anim = GetComponent<Animation>();
		if(Instance != null && Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			Instance = FindObjectOfType(typeof(PopupPanel)) as PopupPanel;
			if(null == Instance) {
				Instance = new GameObject("PopupPanel").AddComponent<PopupPanel>();
			}
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public void ShowMsg(string msg)
	{
		// Stopping first makes a new message restart the animation from the beginning, even if one
		// is already playing.
		anim.Stop();
		_label.gameObject.SetActive(true);
		_label.text = msg;
		anim.Play();
	}

	public void EndMsg()
	{
		_label.gameObject.SetActive(false);
	}
}
