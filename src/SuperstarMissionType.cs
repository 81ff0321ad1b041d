/*
 * Plain data holder for a mission type. It keeps three ArrayLists of themes (p1, p2 and common),
 * plus the game mode, the mission type, numeric goals such as enemies, seconds and items to
 * collect, and collectable settings.
 */
using UnityEngine;
using System.Collections;

public class SuperstarMissionType {

    public string name;
    public ArrayList p1Themes;
    public ArrayList p2Themes;
    public ArrayList commonThemes;

    // mission system related info
    public Utils.GameMode gameMode;
    public SuperstarDataObjects.MissionTypes missionType;
    public string missionDescription;
    public int enemies;
    public int seconds;
    public int timeToSurvive;
    public int itemsToCollect; // for collect missions!
    public bool epic;
    public bool useInvisibleHelmetForP2;
    public string collectableLayout;
    public string collectableObject;
}
