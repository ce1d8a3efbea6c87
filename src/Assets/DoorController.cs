/*
 * Lets the player click a nearby door to open or close it, and each frame eases the door's local Y
 * rotation toward openRot or closeRot. Opening a LockedDoor needs a key in the inventory. Every
 * open schedules an automatic close after closeDelay. doorID 6 loads the ending scene and doorID 2
 * plays a one-time jumpscare. Enemies open the door through a separate method that skips the key
 * check. The player, camera, GameManager, JumpScare and DoorMessageTMP objects are looked up in
 * Start, so they must exist in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class DoorController : MonoBehaviour
{
    public GameObject door;
    public float openRot;
    public float closeRot;
    public bool open;
    public int doorID;
    public int requiredKeyID;
    /// <summary>
    /// Seconds after an open before CloseDoor runs automatically.
    /// </summary>
    [SerializeField] private float closeDelay;
    private AudioSource audioSource;
    private AudioSource jumpscareAudioSource;
    [SerializeField] private AudioClip doorOpenSound;
    [SerializeField] private AudioClip doorCloseSound;
    private AudioClip jumpscareSound;
    /// <summary>
    /// Lerp factor per second: each frame the door covers deltaTime × speed of its remaining angle,
    /// so it slows as it nears the target.
    /// </summary>
    private float speed = 1f;
    public float detectionRange;
    private Transform player;
    private Camera playerCamera;
    /// <summary>
    /// Guards the door 2 jumpscare so it plays only on the first successful open.
    /// </summary>
    private bool firstTime = true;

    private GameObject gameManager;
    private PauseMenu pauseMenu;
    
    public TextMeshProUGUI doorMessageTMP;
    private Coroutine messageCoroutine;

    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCam").GetComponent<Camera>();
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();
        audioSource = GetComponent<AudioSource>();
        jumpscareAudioSource = GameObject.Find("JumpScare").GetComponent<AudioSource>();
        jumpscareSound = jumpscareAudioSource.clip;
        doorMessageTMP = GameObject.Find("DoorMessageTMP").GetComponent<TextMeshProUGUI>();
        // Kept hidden until a locked-door message needs showing.
        doorMessageTMP.enabled = false;
    }

    private void Update()
    {
        // While paused, no clicks are handled and the door does not rotate.
        if(pauseMenu.isPaused){
            return;
        }

        if (Vector3.Distance(transform.position, player.position) < detectionRange){
            // A click counts only if the camera ray's first hit is this object's own collider.
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) && hit.collider.gameObject == gameObject){
                if (!open) {
                    OpenDoor();
                }else if(open == true){
                    CloseDoor();
                }
            }
        }

        // Opening raises Y only while it is below openRot, and closing lowers it only while it is
        // above closeRot, so openRot must exceed closeRot. Example at 60 fps with speed 1, going
        // from 0 toward 90: the first frame moves 90 × 1/60 = 1.5 degrees, and each later step is
        // smaller.
        Vector3 currentRotation = door.transform.localEulerAngles;
        if(open == true)
        {
            if(currentRotation.y < openRot)
            {
                door.transform.localEulerAngles = Vector3.Lerp(currentRotation, new Vector3(currentRotation.x, openRot, currentRotation.z), Time.deltaTime * speed);
            }
        }
        else
        {
            if (currentRotation.y > closeRot)
            {
                door.transform.localEulerAngles = Vector3.Lerp(currentRotation, new Vector3(currentRotation.x, closeRot, currentRotation.z), Time.deltaTime * speed);
            }
        }
    }

    public void OpenDoor() {
        InventoryManager inventoryManager = GameObject.Find("InventoryCanvas").GetComponent<InventoryManager>();
        // Doors not tagged LockedDoor open freely. A LockedDoor needs some full inventory slot
        // whose itemID equals requiredKeyID.
        if(!gameObject.CompareTag("LockedDoor") || inventoryManager.HasKey(requiredKeyID)){
            if (!open) {
                open = true;
                audioSource.PlayOneShot(doorOpenSound);
                // Cancelling first restarts the auto-close timer, so every open lasts the full
                // closeDelay.
                CancelInvoke("CloseDoor");
                Invoke("CloseDoor", closeDelay);
            }
            // This check sits outside the !open block, so it also runs when the door was already
            // open.
            if (doorID == 6){
                SceneManager.LoadScene("Ending");
            }

            if (doorID == 2 && firstTime == true){
                Debug.Log("First time opening door 2");
                if (jumpscareSound != null){
                    Debug.Log("Playing jumpscare sound");
                    jumpscareAudioSource.PlayOneShot(jumpscareSound);
                }
                firstTime = false;
            }
            
        }else{
            // Stopping the running message first means a new click restarts the full 2-second
            // display, and an older coroutine cannot hide the text early.
            if (messageCoroutine != null){
                StopCoroutine(messageCoroutine);
            }
            messageCoroutine = StartCoroutine(ShowMessage("Porta trancada. Encontra a chave certa."));
        }
    }

    public void OpenDoorForEnemy() {
        // Only the tag decides here; no key is required.
        if (gameObject.CompareTag("LockedDoor") || gameObject.CompareTag("Door")) {
            if (!open) {
                open = true;
                audioSource.PlayOneShot(doorOpenSound);
                CancelInvoke("CloseDoor");
                Invoke("CloseDoor", closeDelay);
            }
        }
    }

    public void CloseDoor() {
        // Does nothing when the door is already closed, so the scheduled close after a manual
        // close plays no second sound.
        if (open){
            audioSource.PlayOneShot(doorCloseSound);
            open = false;
        }
    }

    /// <summary>
    /// Shows the text for 2 seconds of scaled time, then hides it.
    /// </summary>
    private IEnumerator ShowMessage(string message)
    {
        doorMessageTMP.text = message;
        doorMessageTMP.enabled = true;
        yield return new WaitForSeconds(2f);
        doorMessageTMP.enabled = false;
    }
}
