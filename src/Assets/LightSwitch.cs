/*
 * Toggles a light when the player clicks the switch object from within 5 units, with a switch
 * sound. Switches tagged FaultyLightSwitch run a coroutine that flickers the light while it is on.
 * The flicker starts in Start when startOn is set, or each time the light is turned on. Turning
 * the light off stops the coroutine and its sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightSwitch : MonoBehaviour
{
    public GameObject lightSwitch;
    public GameObject lightSource;
    private bool lightOn;
    private float detectionRange = 5f;
    private Transform player;
    private Camera playerCamera;
    private Coroutine faultyLightCoroutine;
    
    /// <summary>
    /// Sets only the initial lightOn value; it does not change the light object's active state.
    /// </summary>
    public bool startOn;
    public AudioClip faultyLightSound;
    public AudioClip turnOnSound;
    public AudioClip turnOffSound;

    private AudioSource audioSource;
    private AudioSource audioSourceSwitch;
    private GameObject gameManager;
    private PauseMenu pauseMenu;

    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCam").GetComponent<Camera>();
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();
        lightOn = startOn;
        audioSource = lightSource.GetComponent<AudioSource>();
        audioSourceSwitch = lightSwitch.GetComponent<AudioSource>();
        if (startOn && gameObject.CompareTag("FaultyLightSwitch"))
        {
            faultyLightCoroutine = StartCoroutine(FaultyLight());
        }
    }

    private void Update()
    {
        // While paused, clicks on the switch are ignored.
        if (pauseMenu.isPaused){
            return;
        }

        Ray ray = playerCamera.ScreenPointToRay(Input.mousePosition);
        float distance = Vector3.Distance(transform.position, player.position);
        // The timeScale 1 check keeps clicks from registering while the inventory is open. The
        // ray's first hit must be the lightSwitch object.
        if (Time.timeScale == 1 && distance < detectionRange && Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out RaycastHit hit) && hit.collider.gameObject == lightSwitch){
            if (lightOn){
                TurnLightOff();
            }else{
                TurnLightOn();
            }
        }
    }

    private IEnumerator FaultyLight()
    {
        audioSource.clip = faultyLightSound;
        audioSource.PlayOneShot(faultyLightSound);
        // Each pass flips the light's active state and waits 0.1 to 0.3 seconds. lightOn stays
        // true while the light itself blinks.
        while (lightOn)
        {
            lightSource.SetActive(!lightSource.activeSelf);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
        }
        // TurnLightOff stops the coroutine before the loop rechecks lightOn, so it also stops this
        // sound itself.
        audioSource.Stop();
    }

    private void TurnLightOn() {
        lightSource.SetActive(true);
        lightOn = true;
        audioSourceSwitch.PlayOneShot(turnOnSound);
        if (gameObject.CompareTag("FaultyLightSwitch"))
        {
            // This runs only when the light was off, after TurnLightOff cleared any earlier
            // flicker.
            faultyLightCoroutine = StartCoroutine(FaultyLight());
        }
    }

    private void TurnLightOff() {
        lightSource.SetActive(false);
        lightOn = false;
        audioSourceSwitch.PlayOneShot(turnOffSound);
        // Null for switches that never flickered, so plain switches skip this.
        if (faultyLightCoroutine != null)
        {
            StopCoroutine(faultyLightCoroutine);
            faultyLightCoroutine = null;
            audioSource.Stop();
        }
    }
}
