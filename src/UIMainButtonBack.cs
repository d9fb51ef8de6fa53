/*
 * Runs the main back button. On start it shows a house icon in the world scenes or an arrow icon
 * in the pet view. When pressed, it turns off syncing, frees the ABManager instance and stops the
 * camera, then loads a scene chosen from the active scene's name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIMainButtonBack : MonoBehaviour
{

	public Image iconHouse;
	public Image iconArrow;

	public void Start()
	{
		RefrehIcon();
	}

	public void RefrehIcon(){
		string sc = SceneManager.GetActiveScene().name;
		// Any other scene leaves both icons as they were.
		if (sc == "World" || sc == "WorldAR") {
			SetHouseBack();
		} else if (sc == "PetView") {
			SetArrowBack();
		}
	}

	public void SetHouseBack(){
		iconHouse.enabled = true;
		iconArrow.enabled = false;
	}

	public void SetArrowBack(){
		iconHouse.enabled = false;
		iconArrow.enabled = true;
	}

	public void GoBack(){
		// This cleanup runs before the switch, so it happens even when the active scene matches no
		// case and nothing is loaded.
		ViewManager.instance.needSynch = false;

		if (ABManager.GetInstance () != null) {
			ABManager.GetInstance().Free();	
		}

		if (PleIQCameraDevice.instance != null) {
			PleIQCameraDevice.instance.StopCam();
		}

		switch (SceneManager.GetActiveScene().name) {
		case "World" :
			ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
			break;
		case "WorldAR" :
			ViewManager.instance.LoadScene(ViewManager.SCENE.MenuHouses);
			break;
		case "PetView" :
		case "PetView_BAK" :
		case "PetViewArFallback" :
		case "PetViewArKit" :
		case "PetViewArCore" :
		case "PetViewVR" :
			// A null or empty lastScene falls back to the houses menu, so leaving a pet view
			// always loads a named scene.
			string sceneToLoad = string.IsNullOrEmpty(ViewManager.instance.lastScene) ? ViewManager.SCENE.MenuHouses.ToString() : ViewManager.instance.lastScene;
			// Flags the world for refresh when the pet view returns to the world scene.
			if (ViewManager.instance.lastScene == ViewManager.instance.GetWorldScene()){
				WorldManager.instance.needRefreshWorld = true;
			}
			ViewManager.instance.LoadScene(sceneToLoad);
			break;
		}
	}

}
