/*
 * Escape toggles a pause: pausing sets timeScale to 0, shows the panel and frees the cursor, and
 * Resume undoes each step and locks the cursor. Update still runs at timeScale 0, so Escape also
 * resumes.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;
    public bool isPaused;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)){
            if (isPaused){
                Resume();
            } else {
                Pause();
            }
        }
    }

    public void Resume() {
        Time.timeScale = 1f;
        pauseMenuUI.SetActive(false);
        isPaused = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Pause() {
        Time.timeScale = 0f;
        pauseMenuUI.SetActive(true);
        isPaused = true;
        Cursor.lockState = CursorLockMode.None;
    }
}
