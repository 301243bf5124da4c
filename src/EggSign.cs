/*
 * Keeps a pool of egg sprites beside this object and, for each MakeEgg request, launches one from
 * just above the player. The egg shrinks over 1.4 seconds while FixedUpdate moves it toward the
 * counter. TweenEgg reschedules itself every 0.2 seconds until the queue is empty, so a burst of
 * requests is spaced out. An egg within 1.5 units of the counter is hidden, pulses the counter
 * sprite and credits the registry one egg.
 */
#region

using DG.Tweening;
using UnityEngine;

#endregion

public class EggSign : MonoBehaviour {
    private tk2dSprite[] eggs;
    private Transform[] eggTransform;

    /// <summary>
    /// Pool size; slots are reused round-robin, so a sixth launch reuses a slot.
    /// </summary>
    private int eggCache = 5;
    private int size;
    private int currentEgg = 0;
    private bool[] tweening;
    private int toTween = 0;
    /// <summary>
    /// Starting at 1 makes the first GetNextEgg call return slot 2.
    /// </summary>
    private int lastegg = 1;
    private float lastTween;
    private bool isTweening = false;
    private float tweenTimeout = 0.2F;
    private tk2dSprite targetSprite;
    private Transform targetTransform;
    private Transform playerTransform;
    private float xPos;
    private float yPos;

    // Use this for initialization
    private void Awake() {
        targetTransform = GameObject.Find("eggCounter").transform;
        targetSprite = targetTransform.GetComponentInChildren<tk2dSprite>();
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        tweening = new bool[eggCache];
        eggTransform = new Transform[eggCache];
        eggs = new tk2dSprite[eggCache];


        for (var i = 0; i < eggs.Length; i++) {
            var clone =
                Instantiate(Resources.Load("EggSprite"), transform.position, Quaternion.identity) as GameObject;
            var cloneTk = clone.GetComponent<tk2dSprite>();
            clone.name = "EggSprite";
            eggTransform[i] = cloneTk.transform;
            // Eggs share this object's parent, so their localPosition is in the same space as the
            // converted player position in TweenEgg.
            eggTransform[i].parent = transform.parent;
            cloneTk.transform.position = new Vector2(0, 0);
            eggs[i] = cloneTk;
        }
    }

    public void MakeEgg() {
        toTween++;

        // While a chain runs, the increment alone is enough; the pending Invoke picks it up.
        if (!isTweening) {
            TweenEgg();
        }
    }

    private void TweenEgg() {
        if (toTween > 0) {
            var relativePlayerPos = transform.parent.InverseTransformPoint(playerTransform.position);

            isTweening = true;
            currentEgg = GetNextEgg();
            var egg = eggs[currentEgg];
            tweening[currentEgg] = true;
            eggTransform[currentEgg].localPosition =
                new Vector3(relativePlayerPos.x, relativePlayerPos.y + 2, 0);

            egg.scale = new Vector3(1.75F, 1.75F, 1);
            DOTween.To(() => egg.scale, x => egg.scale = x, new Vector3(0.3F, 0.3F), 1.4F);

            toTween--;

            // The else branch ends this loop and clears isTweening so a later MakeEgg restarts it.
            Invoke("TweenEgg", tweenTimeout);
            Sounds.Instance.PlayAudio(Sounds.Instance.itemPick);
        } else {
            toTween = 0;
            isTweening = false;
        }
    }

    private void FixedUpdate() {
        for (var i = 0; i < eggs.Length; i++) {
            if (tweening[i]) {
                // Moves 0.4 units per physics step while the scale tween runs.
                eggTransform[i].localPosition = Vector2.MoveTowards(eggTransform[i].localPosition,
                    targetTransform.localPosition, 0.4F);
                if (Vector2.Distance(eggTransform[i].localPosition, targetTransform.localPosition) < 1.5F) {
                    tweening[i] = false;
                    // The egg is parked at zero scale at the origin until its slot is reused.
                    eggs[i].scale = Vector3.zero;
                    eggTransform[i].localPosition = Vector3.zero;

                    TweenTargetSprite();
                    Registry.Instance.AddEgg();
                }
            }
        }
    }

    private void TweenTargetSprite() {
        // Restarts the pulse from the current scale when eggs arrive in quick succession.
        if (DOTween.IsTweening("eggTween")) {
            DOTween.Kill("eggTween");
        }

        DOTween.To(() => targetSprite.scale, x => targetSprite.scale = x, new Vector3(2F, 2F, 1), 0.2F).OnComplete(
            ResetTargetSprite).SetId("eggTween");
    }

    private void ResetTargetSprite() {
        DOTween.To(() => targetSprite.scale, x => targetSprite.scale = x, new Vector3(1F, 1F, 1), 0.2F);
    }

    private int GetNextEgg() {
        lastegg++;
        // With eggCache 5 the sequence runs 2, 3, 4, 0, 1, 2.
        if (lastegg > eggCache - 1) {
            lastegg = 0;
        }
        return lastegg;
    }
}
