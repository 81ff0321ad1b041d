/*
 * Runs a first-to-winLimit helmet-smashing match between two cars on top of BaseScene's round
 * cycle. RestartRound spawns both cars and fills the recording metadata. HandleHits reads the
 * _helmet1Hit/_helmet2Hit flags and turns them into a score, mission progress, saved statistics
 * and analytics before calling EndRound. The UpdatePlayerStatistics and EndGame overrides then
 * record wins and pay out coins from the same p1Score/p2Score pair, which Retry zeroes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base scene / class for bumber cars platform battle scenes
/// </summary>
public class ClassicScene : BaseScene
{
    /// <summary>
    /// Rounds won by player 1 in the current match. It is compared with winLimit in HandleHits and
    /// read by the reward and statistics code, and Retry clears it together with p2Score.
    /// </summary>
    private int p1Score = 0;
    private int p2Score = 0;
    /// <summary>
    /// gameEnded is set when a score equals this value, so with 5 the fifth won round ends the
    /// match.
    /// </summary>
    public int winLimit = 5;

    /// <summary>
    /// Reloads scene
    /// </summary>
    public override void Retry()
    {
        // The base retry runs first. The scores are then cleared and mission progress is reset, so
        // the new attempt starts from zero on both.
        base.Retry();
        p1Score = 0;
        p2Score = 0;

        ResetMission();
    }

    /// <summary>
    /// Spawns players on right positions
    /// </summary>
    protected override void RestartRound()
    {
        base.RestartRound();
        var matchSettings = _gman.matchSettings;
        var p1Car = matchSettings.p1Car;
        var p2Car = matchSettings.p2Car;
        var p1Helmet = matchSettings.p1Helmet;
        var p2Helmet = matchSettings.p2Helmet;
        var p1Ai = matchSettings.p1AIOn;
        var p2Ai = matchSettings.p2AIOn;

        // In debug builds with mirror matches enabled and two human players, both players drive
        // the same car. Player 1 loads car 0 and player 2 loads whatever id that car reports, so
        // the chosen p1Car/p2Car are ignored.
        if (Debug.isDebugBuild && _gman.randomMirrorMatchesOn && !p2Ai && !p1Ai)
        {
            // Random.Range(0, 100) with ints returns 0–99, so "> 50" swaps the spawn sides on 49
            // of 100 rounds. The swap only happens when the map allows it and player 2 is human.
            if (mapScript != null && !_gman.matchSettings.p2AIOn && mapScript.randomizeSpawnPositionsInMultiplayer && UnityEngine.Random.Range(0, 100) > 50)
            {
                var c1 = LoadCar(0, p1Helmet, 1, p1Ai, mapScript.SpawnPositionP2);
                LoadCar(c1.id, p2Helmet, 2, p2Ai, mapScript.SpawnPositionP1);
            }
            else
            {
                var c1 = LoadCar(0, p1Helmet, 1, p1Ai, mapScript.SpawnPositionP1);
                LoadCar(c1.id, p2Helmet, 2, p2Ai, mapScript.SpawnPositionP2);
            }
        }
        else if (mapScript != null && !_gman.matchSettings.p2AIOn && mapScript.randomizeSpawnPositionsInMultiplayer && UnityEngine.Random.Range(0, 100) > 50)
        {
            LoadCar(p1Car, p1Helmet, 1, p1Ai, mapScript.SpawnPositionP2);
            LoadCar(p2Car, p2Helmet, 2, p2Ai, mapScript.SpawnPositionP1);
        }
        else
        {
            LoadCar(p1Car, p1Helmet, 1, p1Ai, mapScript.SpawnPositionP1);
            LoadCar(p2Car, p2Helmet, 2, p2Ai, mapScript.SpawnPositionP2);
        }
        // Counts human players for the metadata: player 1 adds one unless it is AI, and player 2
        // likewise. One human against AI gives 1; two humans give 2.
        int teamSize = matchSettings.p1AIOn ? 0 : 1;
        if (!matchSettings.p2AIOn) teamSize++;

        // The metadata is cleared, then the new round's cars, level, mode and helmets are written.
        // cars[0] and cars[1] are read as player 1's and player 2's cars.
        _gman.EveryplayManager.ResetMetaData();
        _gman.EveryplayManager.metadata.car1Id = cars[0].id;
        _gman.EveryplayManager.metadata.car2Id = cars[1].id;
        _gman.EveryplayManager.metadata.levelId = mapScript.id;
        _gman.EveryplayManager.metadata.gameMode = Utils.GameMode.Classic;
        _gman.EveryplayManager.metadata.humanPlayers = teamSize;
        _gman.EveryplayManager.metadata.helmet1Id = cars[0].GetHelmetId();
        _gman.EveryplayManager.metadata.helmet2Id = cars[1].GetHelmetId();
    }

    /// <summary>
    /// Skips this class's spawning and metadata and runs only BaseScene's round reset.
    /// </summary>
    protected void RestartRoundWithoutSpawning()
    {
        base.RestartRound();
    }

    /// <summary>
    /// Calls for change in score or car health
    /// </summary>
    protected override void HandleHits()
    {
        // Nothing happens until a helmet is hit. _helmet1Hit means player 1's helmet broke, so
        // that point goes to player 2.
        if (!_helmet1Hit && !_helmet2Hit)
            return;
        bool gameEnded = false;
        // Both helmets breaking in the same check is a tie: no score changes, and the event is
        // reported as player 0 with p2Score.
        if (_helmet1Hit && _helmet2Hit)
        {
            OnPlayerScored(0, p2Score, gameEnded);
        }
        else if (_helmet1Hit)
        {
            p2Score++;
            gameEnded = p2Score == winLimit;
            // difficulty
            if (_gman.matchSettings.p2AIOn)
            {
                if (_gman.PlayerData.gameDifficulty > 1)
                {
                    _gman.PlayerData.gameDifficulty--;
                    Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);
                }
            }

            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.LoseRounds, 1);

            if (gameEnded)
            {
                 IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.LoseGames, 1);
                // failed mission
                  if (_gman.currentMission != null)
                  {
	                   string missionName = string.Empty;
	                   if (_gman.currentMission.isRandomMission)
	                   {
	                   // Generated missions are named by their date, with year, month and day
	                   // concatenated without zero padding.
	                   missionName = "GeneratedMission_" + _gman.currentMission.date.Year + "-" + _gman.currentMission.date.Month + "-" + _gman.currentMission.date.Day;
	                   }
	                   else
	                   {
	                   missionName = _gman.currentMission.missionName;
	                   }
	                   AnalyticsController.GameAnalyticsDesignEvent(new string[]{"Mission" , "Failed", missionName}, 0.0f);
			           string eventName = "MISSION_FAILED";
	
			           Dictionary<string,string> parameters = new Dictionary<string,string>{{"Mission", missionName}};
			
	                   AnalyticsController.FlurryEvent(eventName, parameters);
	                  }
            }
            OnPlayerScored(2, p2Score, gameEnded);
        }
        else if (_helmet2Hit)
        {
            p1Score++;
            gameEnded = p1Score == winLimit;

            // difficulty
            if (_gman.matchSettings.p2AIOn && _gman.PlayerData.gameDifficulty < 10)
            {
                _gman.PlayerData.gameDifficulty++;
                Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);
            }

            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.WinRounds, 1);
            if (gameEnded)
                IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.WinGames, 1);
                
            OnPlayerScored(1, p1Score, gameEnded);
        }

        //*** player statistics
        Serializer.Statistics stats = _gman.PlayerData.statistics;
        // Play time is credited to cars[0] only, and otherCarId is cars[1], the opponent as seen
        // from player 1's side.
        stats.IncreasePlayTimesToCar(cars[0].id);
        int otherCarId = cars[1].id;

        // SmashHelmets mission progress counts a tie and player 1 smashing player 2, but not
        // player 1's own helmet breaking. A tie adds 2 to HelmetSmashed yet only 1 to the mission.
        if (_helmet1Hit && _helmet2Hit)
        {
            stats.HelmetSmashed += 2;
            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.SmashHelmets, 1);
            Debug.Log("stats added: 2 helmets smashed");
            if (otherCarId == 25) // Unicorn
            {
                stats.UnicornsKilled++;
                Debug.Log("stats added: unicorn killed");
            }
        }
        else if (_helmet1Hit)
        {
            stats.HelmetSmashed++;
            Debug.Log("stats added: 1 helmet smashed");
            // When the AI breaks player 1's helmet, that AI car's id is credited with a nemesis
            // kill.
            if (_gman.matchSettings.p2AIOn)
            {
                stats.AddKillToNemesis(cars[1].id);
                Debug.Log("nemesis kill added: " + cars[1].id);
            }
        }
        else if (_helmet2Hit)
        {
            stats.HelmetSmashed++;
            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.SmashHelmets, 1);
            if (otherCarId == 25) // Unicorn
            {
                stats.UnicornsKilled++;
                Debug.Log("stats added: unicorn killed");
            }
        }

        // Saves once, after all the statistic changes above and before analytics and the end of
        // the round.
        _gman.SaveGame();

        // analytics
        string mode = _gman.matchSettings.p2AIOn ? "1p" : "2p";
        // winner defaults to the side whose helmet survived and becomes "tie" when both broke. The
        // same choice is written to the recording metadata as a Utils.Winner value.
        string winner = _helmet1Hit ? "p2" : "p1";
        if (_helmet1Hit && _helmet2Hit)
        {
            winner = "tie";
            _gman.EveryplayManager.metadata.winner = (int)Utils.Winner.None;
        }
        else
        {
            _gman.EveryplayManager.metadata.winner = (int)(_helmet1Hit ? Utils.Winner.Player2 : Utils.Winner.Player1);
        }
        AnalyticsController.GameAnalyticsDesignEvent(new string[]{"GameEvent" , "Helmet", "Smashed", "winner - " + winner + ". Mode - " + mode}, 0.0f);

        _gman.EveryplayManager.metadata.blueStars = p1Score;
        _gman.EveryplayManager.metadata.redStars = p2Score;

        // EndRound receives whether this point reached winLimit. Sudden death is stopped after
        // every handled hit, whether or not the match ended.
        EndRound(gameEnded);
        mapScript.StopSuddenDeath();
    }

    /// <summary>
    /// Updates player statistics
    /// </summary>
    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        // Statistics counters change only when the statistics object exists; the rate-us streak
        // update and the save below run either way.
        if (_gman.PlayerData.statistics != null)
        {
            Serializer.Statistics stats = _gman.PlayerData.statistics;

            // The 1p path counts only human player 1 against AI player 2. A win with p2Score still
            // 0 counts as a flawless victory.
            if (!_gman.matchSettings.p1AIOn && _gman.matchSettings.p2AIOn) // Classic 1p
            {
                stats.GamesPlayed1PScore++;

                if (p1Score > p2Score)
                {
                    stats.GamesWon1PScore++;

                    if (p2Score == 0)
                    {
                        Debug.Log("flawless victory");
                        stats.FlawlessVictories++;
                        IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.FlawlessVictories, 1);
                    }
                }
            }
            else if (!_gman.matchSettings.p1AIOn && !_gman.matchSettings.p2AIOn) // Classic 2p
            {
                stats.GamesPlayed2PScore++;
            }
        }

        // p1Score > p2Score is passed as "player 1 won", in two-player matches as well.
        _gman.HandleRateUsPopupWinstreak(p1Score > p2Score);

        _gman.SaveGame();
    }

    /// <summary>
    /// Handles reward calculation and giving
    /// </summary>
    protected override void EndGame()
    {
        base.EndGame();

        int tokens = 0;
        // Rewards compare against the literal 5 rather than winLimit. Beating the AI pays 5 plus
        // one per round the AI failed to take: at 5–2 with multiplier 1 that is (5 + 3) × 1 = 8
        // coins.
        if (_gman.matchSettings.p2AIOn && p1Score >= 5)
        {
            tokens += (5 + (5 - p2Score)) * _gman.GetRewardMultiplier();
        }
        else if (_gman.matchSettings.p2AIOn && p2Score >= 5)
        {
            // Losing to the AI pays one coin per round won, with a minimum of 1: a 0–5 loss gives
            // 1 × multiplier.
            tokens += Mathf.Max(p1Score, 1) * _gman.GetRewardMultiplier();
        }
        else if (!_gman.matchSettings.p2AIOn)
        {
            // Two-player matches always pay 5 × multiplier. An AI match where neither side reached
            // 5 pays nothing.
            tokens += 5 * _gman.GetRewardMultiplier();
        }

        print("coins rewarded " + tokens);
        // The coins are added, reported to analytics as a reward source, shown as flying coins,
        // and then saved.
        _gman.PlayerData.coins += tokens;
        AnalyticsController.GameAnalyticsCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, tokens, Utils.CurrencyType.Coins, "ClassicReward", Utils.AnalyticsItemType.Reward);
        _gman.PlayFlyingCoins(tokens, true);

        _gman.SaveGame();
    }
}
