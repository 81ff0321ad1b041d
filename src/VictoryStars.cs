/*
 * Plays a star particle effect coloured for the winning player whenever BaseScene reports a
 * winning score while this object is enabled.
 */
using UnityEngine;

public class VictoryStars : MonoBehaviour
{
	public Material blueStarMat;
	public Material redStarMat;
	private ParticleSystem _particleSystem;
	public Renderer _renderer;

	private void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
		_renderer = _particleSystem.GetComponent<Renderer>();
	}

	private void OnEnable()
	{
		BaseScene.PlayerScored += Play;
	}
	
	private void OnDisable()
	{	
		BaseScene.PlayerScored -= Play;
	}

	private void Play(int player, int score, bool playerWon)
	{
		if(playerWon)
		{
			// Player 1 gets the blue material, and any other player gets the red one.
			if(player == 1)
			{
				_renderer.material = blueStarMat;

			}
			else
			{
				_renderer.material = redStarMat;
			}

			_particleSystem.Play();
		}
	}
}
