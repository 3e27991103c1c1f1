using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
/// <summary>
/// 인게임 동안 세팅되는 값들이 담긴다.
/// </summary>
public class InGameDB
{
    /// <summary>
    /// ObscuredInt keeps these values encoded in memory during play.
    /// </summary>
    public ObscuredInt _targetIdx;
    public ObscuredInt _destinationIdx;
    public ObscuredInt _level;
    public ObscuredInt _playCount;    
    //성공 보상 골드
    public ObscuredInt _rewardGold;
}
