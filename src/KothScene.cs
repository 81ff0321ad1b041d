/*
 * Runs a single-player king-of-the-hill round in which player 1 faces AI enemies that arrive on a
 * timer. Update counts spawnTimer down and calls SpawnEnemy. SpawnEnemy chooses a clear spawn
 * point and takes the enemy car and helmet from GetEnemyCar and GetEnemyHelmet. HandleHits deals
 * with each smashed enemy helmet: it removes the car, adds to the score, raises the difficulty and
 * checks the mission and score targets. It also ends the round when player 1's own helmet is hit.
 * RestartRound resets score and _enemiesSpawned. UpdatePlayerStatistics and EndGame then turn the
 * final score into averages, a high score and a coin reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class KothScene : BaseScene
{
    /// <summary>
    /// Enemy helmets smashed this round, reset in RestartRound; it drives the KothScore condition,
    /// the score target, the high score, the running average and the coin tiers.
    /// </summary>
    private int score = 0;

    /// <summary>
    /// Seconds until the next enemy spawn. It is refilled from the spawn interval, set to
    /// noOpponentsLeftSpawnDelay when the field empties, and set to 1 when no spawn point is free.
    /// </summary>
    private float spawnTimer = 0;
    /// <summary>
    /// Counts enemies actually loaded this round, including the starting one; SpawnEnemy compares
    /// it with spawnEnemies.
    /// </summary>
    private float _enemiesSpawned = 0;

    /// <summary>
    /// Used instead of the full interval once the last enemy is gone, so the next enemy comes after
    /// one second.
    /// </summary>
    private float noOpponentsLeftSpawnDelay = 1;

    protected override void Update()
    {
        base.Update();

        if (!roundOver)
        {
            spawnTimer -= Time.deltaTime;

            // override spawn interval
            if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.useCustomSpawnInterval && spawnTimer > _gman.currentMission.customSpawnInterval)
            {
                // Clamping only shortens the wait. For example, a pending timer of 5 with a custom
                // interval of 2 drops to 2 at once, while a timer of 1.5 is left alone.
                spawnTimer = _gman.currentMission.customSpawnInterval;
            }

            if (spawnTimer <= 0)
            {
                // The interval is refilled before SpawnEnemy runs, because SpawnEnemy may
                // overwrite it with 1 when it finds no free spawn point.
                if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.useCustomSpawnInterval)
                {
                    spawnTimer = _gman.currentMission.customSpawnInterval;
                }
                else
                {
                    spawnTimer = _roundSettings.spawnInterval;
                }


                SpawnEnemy();
            }

            if (_gman.currentMission != null && _gman.currentMission.active)
            {
                // A completed mission ends the round with rewards; the roundOver check above stops
                // this branch from repeating once the round is over.
                if (_gman.currentMission.completed)
                {
                    OnPlayerScored(1, 0, true);
                    EndRound(true);
                }
            }
        }
    }

    protected override void RestartRound()
    {
        base.RestartRound();

        score = 0;
        _enemiesSpawned = 0;

        int car1 = _gman.matchSettings.p1Car;
        int helmet1 = _gman.matchSettings.p1Helmet;
        bool aiOn = _gman.matchSettings.p1AIOn;

        // Player 1 uses the car and helmet from the match settings at the map's P1 spawn, with AI
        // driving it if p1AIOn is set.
        LoadCar(car1, helmet1, 1, aiOn, mapScript.SpawnPositionP1);

        // A cap of 0 means no starting enemy. A negative cap, which SpawnEnemy treats as
        // unlimited, still loads one here.
        if (_roundSettings.spawnEnemies != 0)
        {
            LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, mapScript.SpawnPositionP2);
            _enemiesSpawned++;
        }

        // Counts the non-AI seats from both players' settings, giving 0 to 2, for the recording
        // metadata.
        int humanPlayers = _gman.matchSettings.p1AIOn ? 0 : 1;
        if (!_gman.matchSettings.p2AIOn)
        {
            humanPlayers++;
        }

        _gman.EveryplayManager.ResetMetaData();
        // cars[0] is taken to be player 1's car, which was loaded first just above.
        _gman.EveryplayManager.metadata.car1Id = cars[0].id;
        _gman.EveryplayManager.metadata.levelId = mapScript.id;
        _gman.EveryplayManager.metadata.gameMode = Utils.GameMode.Koth;
        _gman.EveryplayManager.metadata.humanPlayers = humanPlayers;
        _gman.EveryplayManager.metadata.helmet1Id = cars[0].GetHelmetId();

        _gman.PlayerData.statistics.IncreasePlayTimesToCar(cars[0].id);

        // The first timed spawn comes one full interval after the round starts.
        spawnTimer = _roundSettings.spawnInterval;
    }

    protected override void HandleHits()
    {
        if (_aiHelmetsHit.Count > 0)
        {
            Serializer.Statistics s = _gman.PlayerData.statistics;

            foreach (GameObject go in _aiHelmetsHit)
            {
                // The hit object is the helmet, and its parent is the whole car that gets removed.
                GameObject car = go.transform.parent.gameObject;
                RemoveCar(car, 0.7f);
                // In a mission won by collecting items, smashes add no score, but the statistics,
                // difficulty and mission conditions below still count them.
                if (_gman.currentMission == null || _gman.currentMission.roundSettingsOverride == null || !_gman.currentMission.roundSettingsOverride.winByCollectingItems)
                {
                    score++;
                    OnPlayerScored(1, score, false);
                }

                s.HelmetSmashed++;
                IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.SmashHelmets, 1);
                Debug.Log("stats added: 1 helmet smashed");

                // A helmet with id 25 also adds to UnicornsKilled.
                if (go.GetComponent<HelmetBehavior>().helmetID == 25)
                {
                    s.UnicornsKilled++;
                    Debug.Log("stats added: unicorn killed");
                }

                // while the round goes on, the game is getting harder
                if (!roundOver && _currentGameDifficulty < 10)
                {
                    _currentGameDifficulty++;
                    Debug.Log("Current game difficulty set to " + _currentGameDifficulty);
                }

                // Raises the KothScore condition up to the current score after each smash.
                SetMissionEndConditionUpTo(Serializer.Mission.EndConditionType.KothScore, score);
                // A scoreToEndGame of 0 or less turns this off. With a target of 5, the fifth
                // smash ends the round with rewards.
                if (!roundOver && _roundSettings.scoreToEndGame > 0 && score >= _roundSettings.scoreToEndGame)
                {
                    OnPlayerScored(2, 0, true);
                    EndRound(true);
                }

                // check if killed a helmet we're supposed to kill
                if (_gman.currentMission != null)
                {
                    if (_gman.currentMission.active)
                    {
                        // The specific helmet and car targets are checked only when at least one
                        // of them is set above 0.
                        if (_gman.currentMission.specificHelmetToKill > 0 || _gman.currentMission.specificCarToKill > 0)
                        {
                            HelmetBehavior hb = go.GetComponent<HelmetBehavior>();
                            CarBehavior cb = car.GetComponent<CarBehavior>();

                            // The roundOver checks stop a second EndRound when the same helmet
                            // matches both the specific helmet and the specific car, or when an
                            // earlier check already ended the round; a target of 0 is not set.
                            if (!roundOver && _gman.currentMission.specificHelmetToKill > 0 && hb.helmetID == _gman.currentMission.specificHelmetToKill)
                            {
                                _gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillSpecificEnemy, 1);
                                OnPlayerScored(2, 0, true);
                                EndRound(true);
                            }
                            if (!roundOver && _gman.currentMission.specificCarToKill > 0 && cb.id == _gman.currentMission.specificCarToKill)
                            {
                                _gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillSpecificEnemy, 1);
                                OnPlayerScored(2, 0, true);
                                EndRound(true);
                            }
                        }
                    }
                }
            }
            // Saved once after every hit in this batch has been processed.
            _gman.SaveGame();

            // if cars are < 2, that means the car or helmet in the hitboxes hasn't been removed from cars list yet, so check for that
            if (cars.Count == 1)
            {
                // Replaces a possibly long pending interval so the field is not left empty for
                // long.
                spawnTimer = noOpponentsLeftSpawnDelay;
            }

            SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Goal_01", "Crowd_Goal_02", "Crowd_Miss_01", "Crowd_Miss_02", "CrowdSad" }, 0.3f, 1.0f);
            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "GameEvent", "Helmet", "Smashed", "winner - Koth" }, 0f);
            _gman.EveryplayManager.metadata.kothScore = score;
        }

        if (_aiHelmetsHit.Count > 0 && _roundSettings.suddenDeathResets)
        {
            // A smash during sudden death pulls it back and restarts its countdown when the round
            // settings allow resets.
            mapScript.RetractSuddenDeath(false);
            _suddenDeathTimer = _roundSettings.suddenDeathResetTime;
        }

        if (_helmet1Hit)
        {
            OnPlayerScored(2, 0, true);
            mapScript.StopSuddenDeath();

            // With a score of 0 the round ends without rewards and statistics are updated here;
            // with any score it ends with rewards instead.
            if (score == 0)
            {
                UpdatePlayerStatistics();
                EndRound(false); // end without rewards if player hit their helmet without scoring

                if (_gman.currentMission != null)
                {
                    string missionName = string.Empty;
                    if (_gman.currentMission.isRandomMission)
                    {
                        // Generated missions are named from their date's year, month and day,
                        // joined by hyphens without zero padding.
                        missionName = "GeneratedMission_" + _gman.currentMission.date.Year + "-" + _gman.currentMission.date.Month + "-" + _gman.currentMission.date.Day;
                    }
                    else
                    {
                        missionName = _gman.currentMission.missionName;
                    }

                    // The same mission-failed event is sent to both analytics services.
                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Failed", missionName }, 0f);

                    AnalyticsController.FlurryEvent("MISSION_FAILED", new Dictionary<string, string>() {
                            { "Mission", missionName }});
                }
            }
            else
            {
                EndRound(true);

                if (_gman.currentMission != null)
                {
                    string missionName = string.Empty;
                    if (_gman.currentMission.isRandomMission)
                    {
                        missionName = "GeneratedMission_" + _gman.currentMission.date.Year + "-" + _gman.currentMission.date.Month + "-" + _gman.currentMission.date.Day;
                    }
                    else
                    {
                        missionName = _gman.currentMission.missionName;
                    }

                    AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Failed", missionName }, 0f);

                    AnalyticsController.FlurryEvent("MISSION_FAILED", new Dictionary<string, string>() {
                            { "Mission", missionName }});
                }
            }

            _gman.EveryplayManager.metadata.winner = 2;

            // Persistent difficulty moves one step per round within 1 to 10: a score of 0 lowers
            // it, a score of 1 leaves it, and 2 or more raises it. For example, difficulty 4 with
            // a score of 3 becomes 5.
            if (score < 1 && _gman.PlayerData.gameDifficulty > 1)
            {
                _gman.PlayerData.gameDifficulty--;
            }
            else if (score >= 2 && _gman.PlayerData.gameDifficulty < 10)
            {
                _gman.PlayerData.gameDifficulty++;
            }
            Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);

            // Player 1's own helmet also counts toward HelmetSmashed.
            _gman.PlayerData.statistics.HelmetSmashed++;
            Debug.Log("stats added: 1 helmet smashed");

            _gman.SaveGame();
        }
    }

    private int GetEnemyCar()
    {
        // Returns 0 when there is no active mission or its P2 car pool is empty, and 0 is then
        // passed to LoadCar as the car id.
        Serializer.Mission m = _gman.currentMission;
        if (m != null && m.active)
        {
            if (m.carPoolP2 == null || m.carPoolP2.Count == 0)
                return 0;

            if (m.summonP2CarsAndHelmetsInOrder && m.carPoolP2 != null && m.carPoolP2.Count > 0)
            {
                // In-order mode reads p2PoolIndex clamped to the last entry; for example, a pool
                // of 3 with an index of 5 gives entry 2. GetEnemyHelmet advances the index, and C#
                // evaluates LoadCar's arguments left to right, so the car and helmet of one enemy
                // share an index.
                return (int)m.carPoolP2[Mathf.Min(m.carPoolP2.Count - 1, m.p2PoolIndex)];
            }
            if (m.useAlternativeCarPool && m.alternativeCarPoolP2 != null && m.alternativeCarPoolP2.Count > 0)
            {
                // The alternative pool is used only when in-order summoning is off.
                return (int)m.alternativeCarPoolP2[Random.Range(0, m.alternativeCarPoolP2.Count)];
            }

            // Unity's integer Random.Range excludes its upper bound, so every index from 0 to
            // Count - 1 can come up.
            return (int)m.carPoolP2[Random.Range(0, m.carPoolP2.Count)];
        }

        return 0;
    }

    private int GetEnemyHelmet()
    {
        Serializer.Mission m = _gman.currentMission;
        if (m != null && m.active)
        {
            if (m.helmetPoolP2 != null && m.helmetPoolP2.Count > 0)
            {
                if (m.summonP2CarsAndHelmetsInOrder)
                {
                    // The postfix increment uses the current index and then moves it on. Past the
                    // end of the pool, the last helmet repeats.
                    return (int)m.helmetPoolP2[Mathf.Min(m.helmetPoolP2.Count - 1, m.p2PoolIndex++)];
                }
                return (int)m.helmetPoolP2[Random.Range(0, m.helmetPoolP2.Count)];
            }
        }

        return 0;
    }

    private void SpawnEnemy()
    {
        // A negative cap means unlimited. Once the cap is reached, only an active mission that
        // uses the alternative car pool keeps spawning.
        if (_roundSettings.spawnEnemies >= 0)
        {
            if (_enemiesSpawned >= _roundSettings.spawnEnemies)
            {
                if (_gman.currentMission == null || !_gman.currentMission.active || !_gman.currentMission.useAlternativeCarPool)
                    return;
            }
        }

        List<Vector3> freeSpawns = new List<Vector3>();

        // we look for free spawns by casting a circle around the points, because doing boxes would be more complex, and the safezone size is (mostly at least) based on a circle, so this is fine
        int freeSpawnCheckLayerMask = 1 << LayerMask.NameToLayer("Cars") | 1 << LayerMask.NameToLayer("Helmets") | 1 << LayerMask.NameToLayer("FloatingVehicle");

        // figure out what side player1 is on
        float p1X = 0;
        // p1X stays 0 if no player 1 car is found, which sends the choice to the x < 0 branch.
        if (mapScript.onlySpawnAwayFromPlayer)
        {
            foreach (CarBehavior c in cars)
            {
                if (c.GetPlayer() == 1)
                    p1X = c.Helmet.position.x;
            }
        }

        foreach (Vector3 spawn in mapScript.GetFreeSpawnPositions())
        {
            if (mapScript.onlySpawnAwayFromPlayer)
            {
                // bit of a cheat, but since we know the helmet spawn points are close to the edge of the level, simply deciding it by x-axis works well enough
                if (Physics2D.OverlapCircleAll(spawn, 40, freeSpawnCheckLayerMask).Length == 0)
                {
                    // Only clear points on the opposite side are kept: player 1 at a negative x
                    // allows points with positive x, otherwise points with negative x. A point at
                    // exactly x = 0 is never chosen here.
                    if (p1X < 0)
                    {
                        if (spawn.x > 0)
                            freeSpawns.Add(spawn);
                    }
                    else
                    {
                        if (spawn.x < 0)
                            freeSpawns.Add(spawn);
                    }
                }
            }
            else
            {
                if (mapScript.allowSpawningAbovePlayer)
                {
                    // Spawning above the player is allowed, so only a circle of radius 50 around
                    // the point has to be clear.
                    if (Physics2D.OverlapCircleAll(spawn, 50, freeSpawnCheckLayerMask).Length == 0)
                        freeSpawns.Add(spawn);
                }
                else
                {
                    // The box is 60 wide and runs from 30 above the point to 1500 below it, so any
                    // car, helmet or floating vehicle under the point in that column rejects it.
                    if (Physics2D.OverlapAreaAll(new Vector2(spawn.x - 30, spawn.y + 30), new Vector2(spawn.x + 30, spawn.y - 1500), freeSpawnCheckLayerMask).Length == 0)
                        freeSpawns.Add(spawn);
                }


            }
        }

        if (freeSpawns.Count == 0)
        {
            // With no free point, the spawn is retried after one second and is not counted.
            spawnTimer = 1;
            // When only player 1 remains, the sudden-death countdown is restarted, its displayed
            // tick is refreshed with the floored value, and sudden death is pulled back.
            if (cars.Count <= 1)
            {
                _suddenDeathTimer = _roundSettings.suddenDeathResetTime;
                OnSuddenDeathTimerTick((int)Mathf.Floor(_suddenDeathTimer));
                mapScript.RetractSuddenDeath(true);
            }
            return;
        }

        // Counted only when a car is actually loaded, so failed attempts do not use up the cap.
        _enemiesSpawned++;

        int n = Random.Range(0, freeSpawns.Count);

        LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, freeSpawns[n]);
    }

    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        Serializer.Statistics s = _gman.PlayerData.statistics;

        s.GamesPlayed1PKot++;
        // Running mean over all games: a previous average of 2 over 3 games plus a score of 6
        // gives (3 * 2 + 6) / 4 = 3.
        s.KotAverageScore = (((s.GamesPlayed1PKot - 1) * s.KotAverageScore) + score) / s.GamesPlayed1PKot;

        // The high score is stored only outside an active mission, or when the mission allows high
        // scores.
        if (_gman.currentMission == null || !_gman.currentMission.active || _gman.currentMission.allowsHighScore)
        {
            if (_gman.GetKothHighScoreForLevel(mapScript.id) < score)
            {
                _gman.SetKothHighScoreForLevel(mapScript.id, score);
            }
        }
        _gman.HandleRateUsPopupWinstreak(score >= 3); // handle rate us popup

        Debug.Log("updated stats for king of the hill");

        _gman.SaveGame();
    }

    protected override void EndGame()
    {
        base.EndGame();

        //Coins
        int coinsToAdd = 1;
        // One base coin plus one for each threshold reached. A score of 7 passes 1, 3 and 5,
        // giving 4 coins, and a score of 20 or more gives 7, before the multiplier.
        int[] kothCoinRewardTriggersScore = new int[] { 1, 3, 5, 10, 15, 20 };
        foreach (int i in kothCoinRewardTriggersScore)
        {
            if (score >= i)
            {
                coinsToAdd++;
            }
        }

        // coin multiplier if bought with buks
        coinsToAdd *= _gman.GetRewardMultiplier();
        _gman.PlayerData.coins += coinsToAdd;

        string analyticsType = string.Empty;
        // Only whether a mission object exists decides the label, not whether that mission is
        // active.
        if (SingletonBase<GameManager>.Instance.currentMission == null)
        {
            analyticsType = "KothReward";
        }
        else
        {
            analyticsType = "MissionReward";
        }
        AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, coinsToAdd, Utils.CurrencyType.Coins, analyticsType, Utils.AnalyticsItemType.Reward);
        _gman.PlayFlyingCoins(coinsToAdd, true);

        _gman.SaveGame();
    }
}
