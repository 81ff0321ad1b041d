using System;
using UnityEngine;

namespace QuameLio
{
    /// <summary>
    /// The colour and icon that a debug mission button shows for the missions of one stadium.
    /// </summary>
    [Serializable]
    public class QuameLioMissionTheme
    {
        public Serializer.MissionPoolType theme;
        public Color activeColor = Color.white;
        public Sprite icon;
    }
}
