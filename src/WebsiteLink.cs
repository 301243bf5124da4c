/*
 * Opens one of three fixed web pages when its tk2d UI button is pressed. Show and Hide fade the
 * sprite and switch the collider on or off. Activate and Deactivate switch only the collider.
 */
using UnityEngine;
using DG.Tweening;

public class WebsiteLink : MonoBehaviour {

 private BoxCollider2D collider;
  public tk2dUIItem button;
  public bool facebook,google,obleto;
  private tk2dSprite sprite;
  bool finished;

		// Use this for initialization
		void Awake ()
		{
      collider = GetComponent <BoxCollider2D>();
      sprite = GetComponent <tk2dSprite>();
      // The collider starts disabled, so the link can't be hit until Show or Activate runs.
      collider.enabled = false;
		}
  
  void OnEnable()
  {
    button.OnDown += Goto;
  }

  void OnDisable()
  {
    button.OnDown -= Goto;
  }

  void Goto()
  {

    string androidLink = "https://play.google.com/store/apps/details?id=com.examplestudio.game";
    string fbLink = "https://www.facebook.com/examplegamepage";
    string obletoLink = "http://www.studio.example";

    // The flags are checked in this order, so if several are set only the first opens a page, and
    // with none set a press does nothing.
    if(facebook)
    {
      Application.OpenURL(fbLink);
    }else if(google)
    {
      Application.OpenURL(androidLink);
    }else if(obleto)
    {
      Application.OpenURL(obletoLink); 
    }
  }

  public void Show()
  {
    collider.enabled = true;
    DOTween.To(()=>sprite.color, x=> sprite.color = x, Color.white, 1f);

  }

   public void Hide()
  {
    collider.enabled = false;
    DOTween.To(()=>sprite.color, x=> sprite.color = x, Color.clear, 0.3f);

  }

  public void Activate()
  {
    collider.enabled = true;
   
  }

   public void Deactivate()
  {
    collider.enabled = false;
   
  }

}
