/*
 * Names the start and end of a round and of a game; RoundEnded is 0.
 */
using UnityEngine;

public enum GameStateEvent
{
	RoundEnded,
	RoundStarted,
	GameEnded,
	GameStarted
}
