using UnityEngine;

/// <summary>
/// Civilian idles until a park, then walks to the target picked by inappurchase.count.
/// </summary>
public class WalkCivilian : MonoBehaviour {
	public Transform[] target;
	public float speed;
	public Animator anim;

	// Use this for initialization
	void Start () {
	anim = GetComponent<Animator>();
		}
	
	// Update is called once per frame
	void Update () {
		if(Gameplay.park == true)
		{
		transform.LookAt(target[inappurchase.count]);
		anim.Play("Walk");
		float step = speed * Time.deltaTime;	    // calculate distance to move
		transform.position = Vector3.MoveTowards(transform.position, target[inappurchase.count].position, step);										//manage movement after bus collided with parking
		}
		else
			anim.Play("Idle");
	}

	void OnCollisionEnter(Collision col)
	{
		// Any collision hides the civilian. Touching the Player while no park is active also fails
		// the level.
		gameObject.SetActive(false);
		if(col.gameObject.tag =="Player")
		{
			if(Gameplay.park == true)
			{
				gameObject.SetActive(false);
			}
			else
				Gameplay.levelFail = true;
		}
	}
}
