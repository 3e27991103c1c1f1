using UnityEngine;

/// <summary>
/// One mission in the play panel's list. A mission's target and destination are 1-based; the
/// enums are 0-based.
/// </summary>
public class MissionItem : MonoBehaviour
{
	public UILabel _label;

	MissionDB.Mission _mission;
	PlayPanel _playPanel;
	string _title;
	int _gold;

	public void Initialize(MissionDB.Mission mission, PlayPanel playPanel)
	{
		_mission = mission;
		_playPanel = playPanel;
		_title = DataManager.localization.Get(((GlobalEnum.TARGET_TYPE)(mission.target - 1)).ToString());
		_gold = GlobalEnum.GetMissionGold(mission.level, mission.target - 1, mission.destination - 1);
		_label.text = _title;
	}

	void OnClick()
	{
		SoundManager.instance.PlaySound(GlobalEnum.SOUND_TYPE.CLICK);
		_playPanel.SetMissionLabel(_title, _mission.level, _mission.destination, _mission.target, _gold);
	}
}
