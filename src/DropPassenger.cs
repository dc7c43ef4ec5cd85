using UnityEngine;

/// <summary>
/// Passenger walks to target at speed units per second and hides on arrival.
/// </summary>
public class DropPassenger : MonoBehaviour {
	public Transform target;
	public Animator anim;
	public float speed;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		}
	
	// Update is called once per frame
	void Update () {
		// Within 1 unit of the target the passenger is hidden, but this frame still finishes the
		// move below.
		float distance = Vector3.Distance (target.position,transform.position);
		if(distance<=1)
		{
			gameObject.SetActive(false);
			}
		transform.LookAt(target);
		anim.Play("Walk");
		float step = speed * Time.deltaTime;	    // calculate distance to move
		transform.position = Vector3.MoveTowards (transform.position, target.position, step);
		}
		
		
	}
