/*
 * Reads the mission list from the Json/MissionJson resource into an array of records with level,
 * target and destination values, replacing any earlier list.
 */
using LitJson;
using UnityEngine;

public class MissionDB
{
    public Mission [] _missionData;

    public void Load()
    {
        TextAsset _textAsset = (TextAsset)Resources.Load("Json/MissionJson", typeof(TextAsset));        
        JsonData json = JsonMapper.ToObject(_textAsset.ToString());
        _missionData = JsonMapper.ToObject<Mission[]>(json.ToJson());
    }



    public class Mission
    {
        public int id;
        public int level;
        public int target;
        public int destination;
    }
}
