/*
 * Places a UI element at a world target's screen position, 60 pixels higher plus the _pos offset.
 * It does this once in Start, or every frame when _isMove is true.
 */
using UnityEngine;

public class HudText : MonoBehaviour
{
	public GameObject _target;
	public Vector2 _pos;
	public bool _isMove=false;

	Camera _guiCamera;

	void Start()
	{
		_guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

		if(_isMove == false) {
			// Projects the target through the main camera, then converts the result back through
			// the NGUI camera with screen z set to 0.
			Vector3 pos = Camera.main.WorldToScreenPoint(_target.transform.position);
			this.transform.position = _guiCamera.ScreenToWorldPoint(new Vector3(pos.x + _pos.x, pos.y + 60 + _pos.y, 0f));
		}
	}
	
	void Update()
	{
		if(_isMove == true) {
			Vector3 pos = Camera.main.WorldToScreenPoint(_target.transform.position);
			this.transform.position = _guiCamera.ScreenToWorldPoint(new Vector3(pos.x + _pos.x, pos.y + 60 + _pos.y, 0f));
		}		
	}
}
