/*
 * Shows either the main panel or the play panel of the lobby. Tapping the play button sets
 * _panelType to PLAY and plays the main camera's PlayBtn_In clip, then a coroutine checks every
 * frame until that clip has stopped before it switches the panels to match _panelType. Start needs
 * an active MainCamera that carries an Animation, and StatusPanel.instance must already be set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Owns the Camp panels and switches them once the main camera's clip has played.
/// </summary>
public class LobbyManager : MonoBehaviour
{
	public GlobalEnum.MAIN_PANEL_TYPE _panelType;
	public GameObject _mainPanel;
	public GameObject _playPanel;
	public GameObject _btnPlay;

	Animation _cameraAnim;

	void Start()
	{
		_cameraAnim = Camera.main.gameObject.GetComponent<Animation>();
		UIEventListener.Get(_btnPlay).onClick = this.OnBtnPlay;

		StatusPanel.instance.UpdateStatus();
	}

	void OnBtnPlay(GameObject btnObj)
	{
		_panelType = GlobalEnum.MAIN_PANEL_TYPE.PLAY;
		SoundManager.instance.PlaySound(GlobalEnum.SOUND_TYPE.CLICK);
		_cameraAnim.Play("PlayBtn_In");
		StartChangePanel("PlayBtn_In");
	}

	public void StartChangePanel(string aniName)
	{
		StartCoroutine(ChangePanel(aniName));
	}

	IEnumerator ChangePanel(string aniName)
	{
		while(_cameraAnim.IsPlaying(aniName)) {
			yield return null;
		}
		_mainPanel.SetActive(_panelType == GlobalEnum.MAIN_PANEL_TYPE.MAIN);
		_playPanel.SetActive(_panelType == GlobalEnum.MAIN_PANEL_TYPE.PLAY);
	}
}
