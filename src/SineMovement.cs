/*
 * Moves the object left and right between -border and border at a constant speed with a small
 * cosine vertical drift, mirroring it at each turn.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {
	private Transform _transform;
	public float amplitude = 0.5f;
	public float speed = 15.0f;
	public float border = 20.0f;
	
	private int direction = -1;
	
	private void Awake()
	{
		_transform = (Transform) GetComponent (typeof(Transform));
	}

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
	    Vector3 pos = _transform.position + new Vector3(direction * speed * Time.deltaTime, Mathf.Cos(Time.time) * amplitude * Time.deltaTime, 0);

		if(pos.x >= border)
		{
			direction = -direction;
			// The x scale is set opposite to the new direction, so moving left (-1) gives scale 1
			// and moving right gives -1.
			_transform.localScale = new Vector3(-direction, 1, 1);
		}
		else if(pos.x < -border)
		{
			direction = -direction;
			_transform.localScale = new Vector3(-direction, 1, 1);
		}

		_transform.position = pos;
    }
}
