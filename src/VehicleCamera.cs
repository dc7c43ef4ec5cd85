using UnityEngine;

/// <summary>
/// On each bus's camera object: shows one of the bus's camera views at a time, and the next one
/// each time the Change Camera button sets camSwitchTrig.
/// </summary>
public class VehicleCamera : MonoBehaviour {
	public static bool camSwitchTrig;
	public GameObject[] views;					//camera views of this bus
	private int current;

	// Update is called once per frame
	void Update () {
		if(camSwitchTrig == true)
		{
			views[current].SetActive(false);
			current = (current + 1) % views.Length;			//after the last comes the first
			views[current].SetActive(true);
			camSwitchTrig = false;
		}
	}
}
