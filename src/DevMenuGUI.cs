/*
 * In debug builds only, draws IMGUI buttons over the main menu that call MainData to unlock
 * countries, unlock the endings listed in menuCollection, add coins or clear saved preferences.
 * After each action a scene is reloaded so the menu is rebuilt from the updated data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * used to add buttons to the main menu UI for development/debug
 * 
 * */
 
public class DevMenuGUI : MonoBehaviour {

    public MenuComicController menuCollection;
               
    void OnGUI() {

        //this shows dev buttons in the Main Menu scene only if Debug is set

        if (Debug.isDebugBuild) {

            

            if (GUI.Button(new Rect(0, 200, 160, 100), "Unlock Countrys")) {

                MainData.unlockAllCountrys();

                Scene scene = SceneManager.GetActiveScene();
                        // Reloads the current scene so the menu shows the newly unlocked
                        // countries.
                        SceneManager.LoadScene(scene.name);
            }

            if (GUI.Button(new Rect(0, 300, 160, 100), "Unlock Endings")) {

                

                foreach (MenuComicController.AnimationData a in menuCollection.animations) {
                    // Each ending is unlocked under the string form of its gameover value.
                    MainData.unlockContent(a.gameover.ToString());
                }
                Scene scene = SceneManager.GetActiveScene();
                SceneManager.LoadScene(scene.name);
            }

            if (GUI.Button(new Rect(0, 400, 160, 100), "Add 100 Coins")) {

                MainData.testAddCoins();
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }

            if (GUI.Button(new Rect(0, 500, 160, 100), "Reset"))
            {

                MainData.cleanPlayerPrefs();
                // Reset loads the scene at build index 0 rather than reloading the current one.
                SceneManager.LoadScene(0);
            }
        }
    }
}
