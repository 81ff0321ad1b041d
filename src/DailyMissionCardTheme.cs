using System;
using UnityEngine;


[Serializable]
public struct DailyMissionCardTheme
{
    #if UNITY_EDITOR
    public string Name { get { return missionTheme.ToString(); } }
    #endif

    public Utils.MissionTheme missionTheme;
    public Sprite cardBackground;
    public Sprite epicCardBackground;
}
