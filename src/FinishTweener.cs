using UnityEngine;

public class FinishTweener : MonoBehaviour {

	public GameObject  _childObject;
	
	// Update is called once per frame
	void Update () {
		
		// This runs every frame, so a new looping 3-second half-turn tween is requested on each
		// frame.
		iTween.RotateTo(_childObject, iTween.Hash("y", 180f, "time", 3f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}
}
