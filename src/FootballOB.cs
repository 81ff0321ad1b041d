using UnityEngine;

/// <summary>
/// Script is used on football and cars. It triggers respawning cars and football when they leave the field.
/// </summary>
public class FootballOB : MonoBehaviour
{
	[HideInInspector]
    public ScoreCounter game; //script which handles scoring
	private FootballScene sceneScript;

    void Awake()
    {
		// Requires a FootballScene on the scene manager object; otherwise this throws when the
		// object awakes.
		sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == game.ball)
        {
            sceneScript.BallOutOfBounds();
        }
        else if (other.gameObject.tag.Equals("Helmet"))
        {
			sceneScript.CarOutOfBounds(other.transform.parent);
        }
    }
}
