/*
 * Holds shared constants and helpers in GlobalEnum, plus a persistent GameManager that maps the
 * chosen app language to a short code. GlobalEnum builds per-car save keys, rolls mission gold
 * from level, target and finish, and scales pressed buttons. Panels such as PlayPanel read
 * GetAppLanguage to decide the word order of localized text.
 */
using UnityEngine;

public class GlobalEnum
{
	public const int MAX_CAR_ID = 10006;
	public enum SOUND_TYPE
	{
		CLICK,
		PEN,
		CLOSE_BOOK,
		REFRESH_SOUND,
		BEEP_CLICK,
		ERROR,
		PURCHASE
	}

	public enum MAIN_PANEL_TYPE
	{
		MAIN,
		PLAY,
		GARAGE
	}
	public enum NPC_TYPE
	{
		NPC_CHARACTER,
		NPC_VEHICLE
	}
	public enum NPC_STATUS
	{
		STATUS_WAIT,
		STATUS_MOVE,
		STATUS_LOCKON,
		STATUS_ARREST,
		STATUS_RETURN
	}
	/// <summary>
	/// Values are car ids, as the saved ChoiceCar holds.
	/// </summary>
	public enum CAR_TYPE
	{
		BIKE = 10001
	}
	public enum FINISH_TYPE
	{
		MOTOR_BOAT,
		TRUCK
	}
	public enum TARGET_TYPE
	{
		EATERY,
		DRUG_STORE,
		VIDEO_SHOP,
		GYM,
		CINEMA,
		STRIP_CLUB,
		COFFE_SHOP
	}
	public enum GAME_STEP
	{
		READY,
		START,
		PLAY,
		IN_TARGET,
		FINISH,
		DIE,
		END
	}
	public enum CAR_SAVE_TYPE
	{
		PURCHASE,
		FUEL,
		SPEED,
		POWER
	}
	public enum AppLanguageType
	{
		Korean,
		English,
		Max
	}
	/// <summary>
	/// Appends a suffix to the car id, so id 10001 with SPEED gives "10001_Speed". An unmatched
	/// type returns null.
	/// </summary>
	public static string CarSaveType(int id, CAR_SAVE_TYPE type)
	{
		switch(type) {
		case CAR_SAVE_TYPE.PURCHASE :
			return id.ToString()+"_Purchase";
		case CAR_SAVE_TYPE.FUEL :
			return id.ToString()+"_Fuel";
		case CAR_SAVE_TYPE.SPEED :
			return id.ToString()+"_Speed";
		case CAR_SAVE_TYPE.POWER :
			return id.ToString()+"_Power";
		default:
			return null;
		}
	}
	/// <summary>
	/// Adds three independent rolls, and integer Random.Range excludes its upper bound. For
	/// example, level 2, target 4 (CINEMA) and finish 1 (TRUCK) give 75–124 + 300–499 + 50–99,
	/// which is 425 to 722 gold. A level outside 1–3, or an index that matches no enum member, adds
	/// nothing for that part.
	/// </summary>
	public static int GetMissionGold(int level, int target, int finish)
	{
		int gold = 0;
		switch(level) {
		case 1:
			gold += Random.Range(50, 100);
			break;
		case 2:
			gold += Random.Range(75, 125);
			break;
		case 3:
			gold += Random.Range(100, 150);
			break;
		}
	
		switch((TARGET_TYPE) target) {
		case TARGET_TYPE.EATERY:
			gold += Random.Range(100, 200);
			break;
		case TARGET_TYPE.DRUG_STORE:
			gold += Random.Range(150, 250);
			break;
		case TARGET_TYPE.VIDEO_SHOP:
			gold += Random.Range(130, 230);
			break;
		case TARGET_TYPE.GYM:
			gold += Random.Range(200, 270);
			break;
		case TARGET_TYPE.CINEMA:
			gold += Random.Range(300, 500);
			break;
		case TARGET_TYPE.STRIP_CLUB:
			gold += Random.Range(250, 350);
			break;
		case TARGET_TYPE.COFFE_SHOP:
			gold += Random.Range(200, 300);
			break;
		}

		switch((FINISH_TYPE) finish) {
		case FINISH_TYPE.TRUCK:
			gold += Random.Range(50, 100);
			break;
		case FINISH_TYPE.MOTOR_BOAT:
			gold += Random.Range(100, 150);
			break;
		}

		return gold;
	}
	# region CAMP전용
	/// <summary>
	/// Shrinks the button to 85% in X and Y while it is pressed and restores full size on release.
	/// Z stays at 1.
	/// </summary>
	public static void OnBtnPress(GameObject btnObj, bool on)
	{
		if(on) {
			btnObj.transform.localScale = new Vector3(0.85f, 0.85f, 1.0f);
		}
		else {
			btnObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	#endregion 
}

public class GameManager : MonoBehaviour
{

	public GlobalEnum.AppLanguageType _appLanguageType;
	static GameManager Instance = null;
	/// <summary>
	/// The order must follow AppLanguageType: index 0 is Korean and index 1 is English.
	/// </summary>
	string[] _appLanguage = {"KR","EN"};

	public static GameManager instance {
		get {
			if(null == Instance) {
				Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				if(null == Instance) {
					Instance = new GameObject("GameManager").AddComponent<GameManager>();
				}
			}
			return Instance;
		}		
	}

	/// <summary>
	/// A duplicate GameManager from a later scene destroys its own GameObject, so the first one
	/// persists.
	/// </summary>
	void Start()
	{
		if(Instance != null && Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
			if(null == Instance) {
				Instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public string GetAppLanguage()
	{
		// Casts the enum to an index into _appLanguage, so English returns "EN".
		return _appLanguage[(int) _appLanguageType];
	}
	

}
