/*
 * Detects when a bus has parked. Each frame all four wheels must touch colliders tagged "Parking"
 * while the bar fills. When full, it advances Gameplay.count, sets Gameplay.park and freezes the
 * bus until Gameplay's UnFreezeBus releases it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Parking : MonoBehaviour {
	public bool reverse;
	public Image bar;								//parkings fillValue
	public GameObject imageBackGround;				//backImage
	public WheelCollider[] wheels;					//collider to check contacts

	// Use this for initialization
	void Start () {
		imageBackGround.SetActive(true);

	}
	
	// Update is called once per frame
	void Update () {
		if(reverse ==false)
		{
		
			WheelHit hit;							//trig perkingfull
			WheelHit hit1;
			WheelHit hit2;
			WheelHit hit3;
			// The && conditions stop at the first wheel without ground contact, so the tags are
			// read only when all four hits exist.
			if (wheels[0].GetGroundHit(out hit) && wheels[1].GetGroundHit(out hit1) && wheels[2].GetGroundHit(out hit2) && wheels[3].GetGroundHit(out hit3))
			{
				if (hit.collider.gameObject.tag == "Parking" && hit1.collider.gameObject.tag == "Parking" && hit2.collider.gameObject.tag == "Parking" && hit3.collider.gameObject.tag == "Parking")
				{
					
					imageBackGround.SetActive(true);
					if(bar.fillAmount<1)
					{
					// At 0.04 per frame the bar fills after about 25 frames of unbroken contact.
					bar.fillAmount +=.04f;
					}
					if(bar.fillAmount ==1)
					{
						imageBackGround.SetActive(false);
						StartCoroutine(BarActiveAgian());				
							Gameplay.count++;
							Gameplay.park = true;
						
							// Hiding the parking object under the second wheel stops the same spot
							// from counting again.
							hit1.collider.gameObject.SetActive(false);
							GameObject itemObj = GameObject.Find("Item[Button](Clone)");		
							Destroy (itemObj);	
							
						bar.fillAmount = 0;
						
						gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
						bar.gameObject.SetActive(false);
						
					}
						
				}
				else
				{
					imageBackGround.SetActive(false);
					// Losing full contact resets progress, so the fill must be unbroken.
					bar.fillAmount =0;
					}
			}
				
		}


	}
	IEnumerator BarActiveAgian()
	{
		// The bar reappears ten seconds later, ready for the next stop.
		yield return new WaitForSeconds(10);
		bar.gameObject.SetActive(true);
		}
}
