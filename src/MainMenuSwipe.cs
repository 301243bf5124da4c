/*
 * Turns a horizontal drag on Android into one page change on the MainMenu attached to the same
 * object. Only the first touch is read.
 */
using UnityEngine;

public class MainMenuSwipe : MonoBehaviour 
{
		Transform transform;
		BoxCollider2D collider;
		Vector2 startPos;
		float minSwipeDist = 60;
		bool isSwipe;
		float comfortZone;
		float swipeDist;
		MainMenu mainMenu;
		bool isPressed;
		bool swiped;

		void Start () 
		{
			mainMenu = GetComponent<MainMenu>();
			transform = GetComponent<Transform>();
		}

		void Update () 
		{
			if (Application.platform == RuntimePlatform.Android && Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				switch (touch.phase) 
				{
				case TouchPhase.Began:
					isSwipe = true;
					startPos = touch.position;
					swiped = false;
					break;
				// A drag counts once it moves more than 60 pixels from its start, and the swiped
				// flag limits each touch to one page change. Dragging right calls Swipe("left"). A
				// purely vertical drag has an x difference of 0, which Mathf.Sign treats as
				// positive, so it also calls left.
				case TouchPhase.Moved:
					swipeDist = (touch.position - startPos).magnitude;
					isSwipe = swipeDist > minSwipeDist;
					
					if(isSwipe)
					{	
						if(!swiped)
						{	
							swiped = true;
							if(Mathf.Sign(touch.position.x - startPos.x) > 0)
							{
								mainMenu.Swipe("left");
							}
							else
							{
								mainMenu.Swipe("right");
							}
						}
					}
					break;
				case TouchPhase.Ended:
					isSwipe = false;
					break;
				}				
			}
		}
}
