/*
 * Exit trigger that, once armed by init, takes a player with health above zero into a scripted
 * walk (left for an object named "levelBegin", right for "levelEnd"), marks the level finished and
 * broadcasts "PlayerFinishedLevel", then "LevelEnd" a second later. Disable and Enable swap which
 * colliders block or open the exit.
 */
using DG.Tweening;
using UnityEngine;

public class FarmExit : MonoBehaviour
{
	private Transform transform;
	private BoxCollider2D collider;
	[HideInInspector] public bool init;
	private Player kade;
	private BoxCollider2D wallCollider;
	private BoxCollider2D blockCollider;
	private bool isEnabled = true;

	private void Awake()
	{
		collider = GetComponent<BoxCollider2D>();
		transform = GetComponent<Transform>();
		kade = GameObject.Find("kade").GetComponent<Player>();
		wallCollider = transform.FindChild("wallCollider").GetComponent<BoxCollider2D>();
		blockCollider = transform.FindChild("sprite").GetComponent<BoxCollider2D>();
		wallCollider.enabled = false;
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (init && col.CompareTag("Player"))
		{
			if (kade.health > 0.0f)
			{
				kade.acting = true;
				if (name == "levelBegin")
				{
					kade.moveLeft = true;
				}
				else if (name == "levelEnd")
				{
					kade.moveRight = true;
				}

				kade.finished = true;
				Messenger.Broadcast("PlayerFinishedLevel");
				PauseMenu.Instance.finished = true;
				// The string must match the EndLevel method name.
				Invoke("EndLevel", 1f);
			}
		}
	}

	public void Disable()
	{
		if (isEnabled)
		{
			isEnabled = false;
			collider.enabled = false;
			blockCollider.enabled = true;
			wallCollider.enabled = false;
		}
	}

	/// <summary>
	/// isEnabled starts true, so this does nothing until Disable has run; setting init here arms
	/// the trigger.
	/// </summary>
	public void Enable()
	{
		if (!isEnabled)
		{
			init = true;
			tag = "LevelEnd";
			isEnabled = true;
			collider.enabled = true;
			blockCollider.enabled = false;
			wallCollider.enabled = true;
		}
	}

	private void EndLevel()
	{
		Messenger.Broadcast("LevelEnd");
	}
}
