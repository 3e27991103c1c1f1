/*
 * Process-wide holder for the game's data tables: Init creates one ScriptableObject instance and
 * its five DB objects, and static properties then read or replace each DB through that instance.
 */
using UnityEngine;

public class DataManager : ScriptableObject
{
    static DataManager _inst = null;

    MissionDB _missionDB;
    LocalUIDB _localuiDB;
    InGameDB _inGameDB;
    CarDB _carDB;
    PlayerDB _playerDB;

    public static MissionDB missionDB
    {
        // Every accessor dereferences _inst, so calling any of them before Init throws
        // NullReferenceException.
        get { return _inst._missionDB; }
    }

    public static LocalUIDB localization
    {
        get { return _inst._localuiDB; }
        set { _inst._localuiDB = value; }
    }

    public static InGameDB inGameDB
    {
        get { return _inst._inGameDB; }
        set { _inst._inGameDB = value; }
    }

    public static CarDB carDB
    {
        get { return _inst._carDB; }
        set { _inst._carDB = value; }
    }

    public static PlayerDB PlayerDB
    {
        get { return _inst._playerDB; }
        set { _inst._playerDB = value; }
    }

    public static void Init()
    {
        // Later calls return early, keeping the existing DBs and anything they have loaded.
        if (_inst != null)
        {
            return;
        }

        _inst = ScriptableObject.CreateInstance("DataManager") as DataManager;
        _inst._missionDB = new MissionDB();
        _inst._localuiDB = new LocalUIDB();
        _inst._inGameDB = new InGameDB();
        _inst._carDB = new CarDB();
        _inst._playerDB = new PlayerDB();
    }
}
