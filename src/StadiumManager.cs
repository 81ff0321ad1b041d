/*
 * Indexes stadium mission layouts from Resources by stadium type and builds a fresh mission
 * dictionary per stadium on request. Initialize must run before GetStadiumMissions, because it
 * creates the type dictionary that the lookup reads and fills availableStadiums from its keys.
 */
using Serializer;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Networking;

public class StadiumManager {

    public Serializer.MissionPoolType[] availableStadiums;
	private bool _initialized;
    private Dictionary<Serializer.MissionPoolType, MissionLayout> _StadiumsByType; 

    public StadiumManager() {
     
    }

    public void Initialize() {
        _StadiumsByType = new Dictionary<Serializer.MissionPoolType, MissionLayout>();

        MissionLayout[] missionlayouts = Resources.LoadAll<MissionLayout>("MissionLayouts/StadiumLayouts");
        // Each StadiumType must be unique, because Dictionary.Add throws on a repeated type.
        for (int i = missionlayouts.Length - 1; i >= 0; i--) {
            _StadiumsByType.Add(missionlayouts[i].StadiumType, missionlayouts[i]);
        }

        int j = 0;
        availableStadiums = new Serializer.MissionPoolType[_StadiumsByType.Count];
        foreach(Serializer.MissionPoolType stadiumType in _StadiumsByType.Keys)
        {
            availableStadiums[j] = stadiumType;
            j++;
        }

		_initialized = true;
    }

    public Dictionary<int, Serializer.Mission> GetStadiumMissions(Serializer.MissionPoolType StadiumType) {

        // An unknown type is only logged; the indexer below then throws KeyNotFoundException.
        if (!_StadiumsByType.ContainsKey(StadiumType)) {
            Debug.LogError("Stadium of type " + StadiumType.ToString() + " not found!");
        }
        
        var missions = new Dictionary<int, Serializer.Mission>();
        MissionTemplate[] missionTemplates = _StadiumsByType[StadiumType].Missions;
        for (int j = 0; j < missionTemplates.Length; j++)
        {
            // Each call converts the templates anew and tags every mission with its pool type,
            // keyed by template id.
            Serializer.Mission mission = MissionTemplateConverter.ConvertTemplateToMission(missionTemplates[j]);
            mission.poolId = StadiumType;
            missions.Add(missionTemplates[j].id, mission);
        }

        return missions;

    }
}
