/*
 * Hooks this object's required Button so that a click calls ApplyChanges on the nearest
 * DebugToolsBehaviour above it.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Button))] 
public class DebugToolsApplyButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    var behaviour = GetComponentInParent<DebugToolsBehaviour>();
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => {behaviour.ApplyChanges();});
	}
	

}
