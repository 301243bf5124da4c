using UnityEngine;

public class crowManager : MonoBehaviour {

  public int crowsToHit;
  bool over;

		
		// Update is called once per frame
		void Update ()
		{
      // over latches true on the first frame and never resets here.
      if(!over)
      {
      over = true;
      }
		}


}
