/*
 * Handles the game over screen buttons: return to the main menu or quit. The cursor is unlocked
 * and shown on load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuGameOver : MonoBehaviour
{
    private void Awake(){
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public void GoToMainMenu(){
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame(){
        Debug.Log("QUIT!");
        Application.Quit();
    }
}
