using UnityEngine;


public class BeamOfLightBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
        CarBehavior[] cars = FindObjectsOfType<CarBehavior>();
        foreach (CarBehavior car in cars)
        {
            // Parents to the first player-one car found; with none, the beam stays where it is.
            if (car.GetComponent<CarBehavior>().GetPlayer() == 1)
            {
                transform.parent = car.Body.transform;
                transform.position = car.Body.transform.position;
                break;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
