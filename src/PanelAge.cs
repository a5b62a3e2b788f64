using UnityEngine;
using TMPro;

/// <summary>
/// Its Start and Update are empty, so this component adds no behaviour.
/// </summary>
public class PanelAge : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
