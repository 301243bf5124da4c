using UnityEngine;

/// <summary>
/// Shows the live cracker count and swaps its sprite on each tap; at zero crackers it shows
/// "crackerJoystick" and stops swapping.
/// </summary>
public class WeaponCount : MonoBehaviour
{
		private tk2dTextMesh countText;
    private tk2dUIItem button;
    private tk2dSprite sprite;
    private bool state;
    private int count;

   
		void Awake ()
		{
        sprite = GetComponentInChildren <tk2dSprite>();
        button = GetComponentInChildren <tk2dUIItem>();
        countText = GetComponentInChildren <tk2dTextMesh>();
				
		}
		
    void OnEnable()
    {
      button.OnDown += ChangeColor;
       
    }

    void OnDisable()
    {
     button.OnDown -= ChangeColor;
    }

     /// <summary>
     /// Each tap flips state; the first tap shows "crackerJoystickSelected", the next
     /// "crackerJoystick".
     /// </summary>
     void ChangeColor()
    {
      state = !state;
      if(state)
      {
        sprite.SetSprite("crackerJoystickSelected");
      }
      else
      {
        sprite.SetSprite("crackerJoystick");
      }
    }


  void Update()
	{
  // Rewrites the label only when crackers changes; while it stays 0 the authored text remains.
  if(Registry.Instance.crackers != count)
  {
  count = Registry.Instance.crackers;
  countText.text = Registry.Instance.crackers.ToString();
  if(count == 0)
  {
  button.OnDown -= ChangeColor;
  sprite.SetSprite("crackerJoystick");
  }
  }
		
	}
 }
