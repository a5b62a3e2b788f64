/*
 * A single shared keyMonitor passes Escape key codes to whichever GameObject is set as the current
 * receiver. The Itself component keeps its own object alive across scene loads.
 */
using UnityEngine;

public class keyMonitor{
	
	private static keyMonitor km = new keyMonitor();

	GameObject currentReceiver;

	private keyMonitor(){

	}
	
	public static keyMonitor getInstance(){
		return km;
	}

	public void receiverKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape) {
			if (currentReceiver) {
				// SendMessage calls, by name, a method called onKeyCode on the receiver's
				// components, passing the key code.
				currentReceiver.SendMessage ("onKeyCode", kc);
			}
		}
	}

	public GameObject CurrentReceiver{
		get {return this.currentReceiver;}
		set { this.currentReceiver = value;}
	}
}
public class Itself : MonoBehaviour {

	void Start(){
		DontDestroyOnLoad (this);
	}
	// Update is called once per frame
	void Update () {
		
	}
}
