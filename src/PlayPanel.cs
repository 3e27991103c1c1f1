/*
 * Drives the mission-selection panel. It fills a grid with five randomly chosen missions and
 * stores the picked mission in DataManager.inGameDB through SetMissionLabel. Start shows an ad
 * before loading the InGame scene. Back and refresh reset destination and target to -1, which
 * OnBtnStart treats as no mission chosen.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlayPanel : MonoBehaviour
{
	public LobbyManager _lobbyManager;
	public GameObject _btnBack;
	public UIGrid _grid;

	public UILabel _titleLabel;
	public UILabel _contentLabel;

	public GameObject _btnStart;
	public GameObject _btnRefresh;

	Animation _cameraAnim;

	void Start()
	{
		_cameraAnim = Camera.main.gameObject.GetComponent<Animation>();
		UIEventListener.Get(_btnStart).onClick = this.OnBtnStart;
		UIEventListener.Get(_btnBack).onClick = this.OnBtnBack;
		UIEventListener.Get(_btnRefresh).onClick = this.OnBtnRefresh;

		MissionRefresh();
	}

	void MissionRefresh()
	{
		SetMissionLabel(string.Empty, 1, -1, -1, 0);
		DataManager.inGameDB._destinationIdx = -1;
		DataManager.inGameDB._targetIdx = -1;
		if (_grid.transform.childCount != 0) {
			foreach( Transform tr in _grid.transform) {
				Destroy(tr.gameObject);
			}
			// Destroy only takes effect at the end of the frame, so detaching now keeps the old
			// items out of the grid's repositioning.
			_grid.transform.DetachChildren();
		}
		
		for(int i=0; i< 5; ++i) {
			// Picks with replacement, so the same mission can appear more than once. The exclusive
			// upper bound keeps the index inside the array.
			int randomIndex = Random.Range(0, DataManager.missionDB._missionData.Length);
			GameObject item = NGUITools.AddChild(_grid.gameObject ,(GameObject)Resources.Load("Prefab/Lobby/MissionItem") );
			item.GetComponent<MissionItem>().Initialize(DataManager.missionDB._missionData[randomIndex], this.gameObject.GetComponent<PlayPanel>());
		}
		_grid.repositionNow = true;
	}

	void OnBtnStart(GameObject btnObj)
	{
		if(DataManager.inGameDB._destinationIdx != -1 &&
		   DataManager.inGameDB._targetIdx != -1) {
			// The callback is set on the shared ShowOptions before the ad is shown, so the result
			// reaches AdMobFinish.
			AdMobManager.instance._showOpt.resultCallback = AdMobFinish;
			AdMobManager.instance.ShowAdMob();
		}
		else {			
			PopupPanel.instance.ShowMsg(DataManager.localization.Get("NOT_CLICK_MISSION"));
		}

	}

    void AdMobFinish(ShowResult result)
    {
        // A finished or skipped ad both lead into the game. A failed ad keeps the player on this
        // panel.
        if(result == ShowResult.Finished || result == ShowResult.Skipped)
		Application.LoadLevelAsync("InGame");
    }

	void OnBtnRefresh(GameObject btnObj)
	{
		SoundManager.instance.PlaySound(GlobalEnum.SOUND_TYPE.REFRESH_SOUND);
		MissionRefresh();
	}


	void OnBtnBack(GameObject btnObj)
	{
		SoundManager.instance.PlaySound(GlobalEnum.SOUND_TYPE.CLOSE_BOOK);
		_lobbyManager._panelType = GlobalEnum.MAIN_PANEL_TYPE.MAIN;
		_cameraAnim.Play("PlayBtn_Out");
		_lobbyManager.StartChangePanel("PlayBtn_Out");

		SetMissionLabel(string.Empty, 1, -1, -1, 0);
		DataManager.inGameDB._destinationIdx = -1;
		DataManager.inGameDB._targetIdx = -1;
	}




	public void SetMissionLabel(string title, int level=1, int destinationIdx=-1, int targetIdx =-1, int gold=0)
	{
		// An empty title clears both labels and leaves inGameDB unchanged. A -1 index keeps the
		// value already stored.
		if(title != string.Empty) {

			// English places the localized prefix before the title, and other languages append it
			// after the title.
			if(GameManager.instance.GetAppLanguage() == "EN")
				_titleLabel.text = DataManager.localization.Get("MISSION_TITLE_MSG") + title;
			else
				_titleLabel.text = title + DataManager.localization.Get("MISSION_TITLE_MSG");

			_contentLabel.text = DataManager.localization.Get("EXPECTED_PROFIT") + gold;
			if(destinationIdx != -1)
				DataManager.inGameDB._destinationIdx = destinationIdx;
			if(targetIdx != -1)
				DataManager.inGameDB._targetIdx = targetIdx;
			DataManager.inGameDB._rewardGold = gold;
			DataManager.inGameDB._level = level;
		}
		else
		{
			_titleLabel.text = "";
			_contentLabel.text = "";
		}

	}
}
