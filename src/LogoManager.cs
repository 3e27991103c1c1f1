using UnityEngine;

public class LogoManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// The Camp scene is requested only after every database has loaded.
	/// </summary>
	public void LoadData ()
	{
		DataManager.Init();
		DataManager.missionDB.Load();
		DataManager.localization.ParsingLocalText();
		DataManager.carDB.Load();
		
		// 신규 유저 or 기존 유저 체크!
		DataManager.PlayerDB.RegisterCheck();
		
		
		DataManager.PlayerDB.Load();
		
		Application.LoadLevelAsync("Camp");
	}
}
