using System;
using UnityEngine;


[Serializable]
public struct CalendarSlotTheme
{
    #if UNITY_EDITOR
    public string Name { get { return missionTheme.ToString(); } }
    #endif

    public Utils.MissionTheme missionTheme;
    public Sprite themeIcon;
}
