using UnityEngine;

public class MoveCamera : MonoBehaviour {

	public Transform _target;
	public float	_distance;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// The camera copies the target's position with a fixed height offset and no smoothing.
		transform.localPosition = new Vector3(_target.localPosition.x, _target.localPosition.y + _distance, _target.localPosition.z);
	}
}
