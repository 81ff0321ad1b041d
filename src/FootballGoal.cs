using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// FootballGoal is a script that is attached on every goal. It triggers scoring when ball collides.
/// </summary>
public class FootballGoal : MonoBehaviour
{
	[HideInInspector]
	public ScoreCounter game;
	public int scoringPlayer = 1; // which player gets points
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Only the server or an offline game counts goals, so a client cannot score twice.
		if (!NetworkClient.active || NetworkServer.active)
	    {
            // Server
            if (other.gameObject == game.ball) //if object collides with ball
            {
                //gives point
                game.ScoreForPlayer(scoringPlayer);
            }
        }
	}
}
