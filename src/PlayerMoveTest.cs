/*
 * Moves the object along its local forward at speed per second times the vertical axis, and turns
 * it 2.5 degrees per frame times the horizontal axis.
 */
using UnityEngine;

[System.Serializable]
public class PlayerMoveTest : MonoBehaviour
{
	public int speed = 20;
	
	void Start()
	{
		
	}

	void Update()
	{
		float moveAmount = speed * Time.deltaTime;
		float moveVertical	= Input.GetAxis("Vertical");
		float moveHorizontal = Input.GetAxis("Horizontal");		
		transform.Translate(Vector3.forward * moveAmount * moveVertical, Space.Self);
		transform.Rotate(Vector3.up, moveHorizontal * 2.5f);
	}
}
