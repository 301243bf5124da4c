using UnityEngine;

public class block : MonoBehaviour {

 private Transform player;

	void Awake ()
	{
      player = GameObject.FindGameObjectWithTag("Player").transform;
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	// Solid only when the player is over 2.4 units higher; otherwise a passable trigger.
	if(player.position.y > transform.position.y + 2.4f)
  {
    GetComponent<Collider>().isTrigger =false;
  }
  else
  {
    GetComponent<Collider>().isTrigger = true;
  }
	}
}
