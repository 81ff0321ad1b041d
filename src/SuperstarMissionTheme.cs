/*
 * Plain data holder for a mission theme: ArrayList pools of cars, helmets and levels, a car size,
 * collectable layout settings and an epic flag. It has no behaviour.
 */
using UnityEngine;
using System.Collections;

public class SuperstarMissionTheme {

    public string name;
    public System.Collections.ArrayList carPool;
    public System.Collections.ArrayList helmetPool;
    public System.Collections.ArrayList levelPool;
    public bool forcedLevelPool;
    public CarSize carSize;
    public string collectableLayout;
    public int maxAmountOfCollectables;
    public bool epic;

    public enum CarSize {
        TINY,
        SMALL,
        NORMAL,
        BIG,
        HUGE,
        GIANT,
    }



}
