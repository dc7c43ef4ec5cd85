using UnityEngine;

public class Enemy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//on collision with player manage levelfail true
	void OnCollisionEnter(Collision col)
	{
		// Touching the Player fails the level; Gameplay reads this flag in its next Update.
		if(col.gameObject.tag =="Player")
		{
			print("Failed");
			Gameplay.levelFail = true;
		}

	}
}
