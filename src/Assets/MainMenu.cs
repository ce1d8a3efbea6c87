/*
 * Handles the main menu buttons: start the intro scene or quit. The cursor is unlocked and shown
 * on load so the buttons can be clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    private void Awake(){
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public void PlayGame(){
        SceneManager.LoadScene("TutorialContext");
    }

    public void QuitGame(){
        Debug.Log("QUIT!");
        Application.Quit();
    }
}
