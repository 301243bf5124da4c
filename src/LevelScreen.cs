/*
 * Writes the level-select screen's button labels and lock notices in the current language whenever
 * the Setup message is broadcast, listening from Start onward.
 */
using UnityEngine;

public class LevelScreen : MonoBehaviour {

	public tk2dTextMesh btTutorialText;
	public tk2dTextMesh btFarmOneText;
	public tk2dTextMesh btBossText;

	public tk2dTextMesh btBackText;

	public tk2dTextMesh farmOneNotice;
	public tk2dTextMesh bossFarmNotice;

	public MainMenu mainMenu;

	void Start () {
		// Setup runs only on a broadcast, not here, so the labels keep their scene text until one
		// arrives.
		Messenger.AddListener("Setup", Setup);
	}

	void Setup(){
		// The boss notice embeds the main menu's required egg count, so 50 gives "COLLECT 50 EGGS"
		// in English.
		int reqs = mainMenu.requiredEggs;

		if(Registry.language == "Swahili"){
			btTutorialText.text = "JIFUNZE KUCHEZA";
			btFarmOneText.text = "SHAMBULIA\nSHAMBA";
			btBossText.text = "SHAMBA\nKUU";

			btBackText.text = "RUDI";

			farmOneNotice.text = "MALIZA MCHEZO YA\nMAFUNZO KUFUNGUA";
			bossFarmNotice.text = "KUSANYA MAYAI " + reqs + "\nKUFUNGUA";
			

		}else if(Registry.language == "English"){
			
			btTutorialText.text = "TUTORIAL";
			btFarmOneText.text = "FARM RUSH";
			btBossText.text = "FINAL FARM";

			btBackText.text = "BACK";

			farmOneNotice.text = "FINISH TUTORIAL\nTO UNLOCK";
			bossFarmNotice.text = "COLLECT " + reqs + " EGGS\nTO UNLOCK"; 

		}else if(Registry.language == "French"){

			btTutorialText.text = "TUTORIAL";
			btFarmOneText.text = "FERME\nFRANCHIR";
			btBossText.text = "FERME\nFINAL";

			btBackText.text = "RETOUR";

			farmOneNotice.text = "TUTORIEL COMPLET\nPOUR OUVRIR";
			bossFarmNotice.text = "COLLECTER " + reqs + " OEUFS\nPOUR DÉVERROUILLER"; 

		}
	}
}
