/*
 * End-of-level overlay whose Init runs once. On level 1, Init only starts a scripted conversation,
 * and the StoppedTalking message later sends the player to the menu. On other levels, Init
 * localizes the labels, centres the overlay on the camera, fades in a dark backdrop and scales up
 * the inner panel. The end of the fade starts a timed chain: ShowItems reveals the content, then
 * ShowTime fills in the egg total and elapsed time, then ShowButtons enables Continue and Play
 * Again. Continue fades the screen and loads level 0; Play Again reloads the current level.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ShopOverlay : MonoBehaviour
{

    /// <summary>
    /// Hides the inherited transform property with a reference cached in Awake.
    /// </summary>
    new Transform transform;

    public ShopControl shopControl;
    public TextHolder textHolder;

    public Transform content;
    public EggStack eggStack;

    
    
    public tk2dSlicedSprite bg;
    public tk2dSlicedSprite innerBg;

    public Screengrab screengrabTaker;

    public tk2dTextMesh btContinueText;
    public tk2dTextMesh btReplayText;
    public tk2dTextMesh btShareText;

    public tk2dTextMesh eggCount;
    public tk2dTextMesh eggLabel;


    public tk2dTextMesh timeCount;
    public tk2dTextMesh timeLabel;

    public tk2dTextMesh totalEggCount;
    public tk2dTextMesh totalEggLabel;

    public tk2dUIItem btContinue;
    public tk2dUIItem btReplay;

    public Timer timer;



    int wallet;
    int eggPrice;
    int eggAmount;

    int totalEggAmount;

    int topic;

    bool hasEggs;
    bool hasItem;
    bool init;

    static Dictionary<string, int> bm;
   
	// Use this for initialization
	void Awake () {
        transform = GetComponent<Transform>();

        // Buttons and content start hidden and are revealed later by the Init chain.
        btContinue.gameObject.SetActive(false);
        btReplay.gameObject.SetActive(false);

        content.gameObject.SetActive(false);
	}

    void Setup()
    {
        // An unlisted language leaves the labels as authored.
        switch (Registry.language)
        {
            case "English":
                {
                    eggLabel.text = "EGGS";
                    timeLabel.text = "TIME";

                    totalEggLabel.text = "TOTAL EGGS";

                    btContinueText.text = "CONTINUE";
                    btReplayText.text = "PLAY AGAIN";

                    // The share label is optional and is only set when it has been assigned.
                    if (btShareText)
                        btShareText.text = "SHARE";


                }

                break;

            case "Swahili":
                {
                    eggLabel.text = "MAYAI";
                    timeLabel.text = "MUDA";

                    totalEggLabel.text = "MAYAI JUMLA";

                    btContinueText.text = "ENDELEA";
                    btReplayText.text = "CHEZA TENA";

                    if (btShareText)
                        btShareText.text = "TUMA PICHA";
                }

                break;

            case "French":
                {
                    eggLabel.text = "OEUFS";
                    timeLabel.text = "TEMPS";

                    totalEggLabel.text = "TOTAL OEUFS";

                    btContinueText.text = "CONTINUER";
                    btReplayText.text = "JOUER A NOUVEAU";

                    if (btShareText)
                        btShareText.text = "DIFFUSER";
                }

                break;


        }

        print(eggLabel.text);
    }


    void OnEnable()
    {
        
        // The StoppedTalking message ends the overlay through HideOverlay, which acts only after
        // Init.
        Messenger.AddListener("StoppedTalking", HideOverlay);
        btContinue.OnUp += GoToMenu;
        btReplay.OnUp += ReplayLevel;


        // innerBg is hidden on every enable; Init's non-level-1 branch turns it back on.
        innerBg.gameObject.SetActive(false);
        
        
         
    }

    void OnDestroy()
    {
        btContinue.OnUp -= GoToMenu;
        btReplay.OnUp -= ReplayLevel;
    }

    public void Init()
    {

        // The init flag makes repeated calls do nothing.
        if (!init)
        {


            init = true;
            gameObject.SetActive(true);

            if (Application.loadedLevel == 1)
            {
                StartTalking();
            }
            else
            {
                bg.gameObject.SetActive(true);
                innerBg.gameObject.SetActive(true);

                Setup();

                // Moves to the camera's x and y while keeping the overlay's own depth.
                transform.position = new Vector3(tk2dCamera.Instance.transform.position.x, tk2dCamera.Instance.transform.position.y, transform.position.z);

                // The backdrop starts transparent and the panel at zero scale, so the tweens below
                // animate both in.
                bg.color = new Color(0, 0, 0, 0);
                innerBg.scale = new Vector3(0, 0, 0);

                //adjust the dimensions of the bg to fill the screen
                bg.dimensions = new Vector2(PauseMenu.Instance.screenCoverWidth, bg.dimensions.y);

                // After a 0.4 s delay, the backdrop fades to 40% black over 0.6 s and then calls
                // ShowItems; the panel scale tween starts at once.
                DOTween.To(() => bg.color,
                x => bg.color = x,
                new Color(0, 0, 0, 0.4f), 0.6f).SetDelay(0.4f).OnComplete(ShowItems);

                DOTween.To(() => innerBg.scale,
                x => innerBg.scale = x,
                new Vector3(1, 1, 1), 0.6f);



                shopControl.finalSale = true;

                // Reads the eggs collected this level and the stored running total now, for
                // display later in the chain.
                eggAmount = Registry.Instance.eggs;

                totalEggAmount = PreviewLabs.PlayerPrefs.GetInt("Eggs");
            }
        }
    }

    void ShowItems()
    {
        content.gameObject.SetActive(true);

        eggStack.Reset();

        // The wait grows with the egg count: 6 eggs give 6 × 0.15 + 0.45 = 1.35 s before ShowTime
        // runs.
        float wait = eggAmount * 0.15f + 0.45f;

        Invoke("ShowTime", wait);


    }

    void ShowTime()
    {

        if (screengrabTaker && screengrabTaker.hasScreengrab)
            screengrabTaker.Show();

        totalEggCount.text = totalEggAmount.ToString();

        // Integer division splits the seconds: 125 gives 2 minutes and 5 seconds, shown as 2:05.
        int minutes = timer.currentTime / 60;
        int seconds = timer.currentTime - (minutes * 60);

        timeCount.text = minutes.ToString() + ":" + seconds.ToString("00");


        Invoke("ShowButtons", 0.4f);
    }

    void ShowButtons()
    {
        btContinue.gameObject.SetActive(true);
        btReplay.gameObject.SetActive(true);

        // The screengrab component is flagged ready only once the buttons are shown.
        if (screengrabTaker)
            screengrabTaker.init = true;

    }

    void ReplayLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    void GoToMenu()
    {
        // The fade lasts 0.4 s and the load follows at 0.5 s, after the fade has finished.
        PauseMenu.Instance.FadeIn(0.4f);
        Invoke("LoadMainMenu", 0.5f);
        
    }

    void LoadMainMenu()
    {
        Application.LoadLevel(0);
    }

    void StartTalking()
    {
        // Three lines per language, each with a speaker key; any other language shows nothing and
        // StoppedTalking may never arrive.
        if (Registry.language == "Swahili")
        {
            textHolder.Display("Aah! Umeniletea yai\nzuri Kade", "shopkeeper", false);
            textHolder.Display("Niletee mengine kama\nhili na baiskeli ni yako. Poa?", "shopkeeper", false);
            textHolder.Display("Poa!", "kadeHappy", false);
        }

        else if (Registry.language == "English")
        {
            textHolder.Display("Wow! You've brought me a good egg Kade", "shopkeeper", false);
            textHolder.Display("Bring me more eggs like this and the bike is yours. Okay?", "shopkeeper", false);
            textHolder.Display("Okay!", "kadeHappy", false);
        }

        else if (Registry.language == "French")
        {
            textHolder.Display("Wow! Vous me l'avez apporté un bon oeuf Kade", "shopkeeper", false);
            textHolder.Display("Apportez-moi beaucoup plus d'oeufs de ce genre et le velo est le votre. Bien?", "shopkeeper", false);
            textHolder.Display("Ok!", "kadeHappy", false);


        }

    }

    void HideOverlay()
    {
        // Only an overlay that has run Init reacts to the end of the conversation.
        if(init)
            GoToMenu();
    }

    void InvokeShopTalk()
    {
        // Time scale is set back to 1 first, because Invoke delays run on scaled time and would
        // never elapse while time is stopped.
        Time.timeScale = 1f;
        shopControl.Invoke("ShopTalk", 0.2f);
    }

}
