/*
 * Uses the same click, key check and auto-close flow as the regular door, but the door swings
 * toward decreasing local Y. It opens by rotating down to openRot and closes by rotating up to
 * closeRot. It has no door ID, so there is no ending scene, jumpscare or locked-door message.
 */
using UnityEngine;

public class InvertedDoorController : MonoBehaviour
{
    public GameObject door;
    public float openRot;
    public float closeRot;
    public bool open;
    public int requiredKeyID;
    /// <summary>
    /// Seconds after an open before CloseDoor runs automatically.
    /// </summary>
    [SerializeField] private float closeDelay;
    private AudioSource audioSource;
    [SerializeField] private AudioClip doorOpenSound;
    [SerializeField] private AudioClip doorCloseSound;
    /// <summary>
    /// Each frame Lerp covers deltaTime × speed of the remaining angle. Example at 60 fps, from 90
    /// toward an openRot of 0: the first step is 1.5 degrees.
    /// </summary>
    private float speed = 1f;
    public float detectionRange;
    private Transform player;
    private Camera playerCamera;
    private GameObject gameManager;
    private PauseMenu pauseMenu;

    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCam").GetComponent<Camera>();
        audioSource = GetComponent<AudioSource>();
    }
    private void Update()
    {
        // While paused, no clicks are handled and the door does not rotate.
        if(pauseMenu.isPaused){
            return;
        }

        // A click counts only within detectionRange and when the camera ray's first hit is this
        // object's collider.
        if (Vector3.Distance(transform.position, player.position) < detectionRange){
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) && hit.collider.gameObject == gameObject){
                if(!open){
                    OpenDoor();
                }else if(open == true){
                    CloseDoor();
                }
            }
        }

        Vector3 currentRotation = door.transform.localEulerAngles;
        if(open == true)
        {
            // Y is lowered only while it is above openRot and raised only while it is below
            // closeRot, so openRot must be smaller than closeRot.
            if(currentRotation.y > openRot)
            {
                door.transform.localEulerAngles = Vector3.Lerp(currentRotation, new Vector3(currentRotation.x, openRot, currentRotation.z), Time.deltaTime * speed);
            }
        }
        else
        {
            if (currentRotation.y < closeRot)
            {
                door.transform.localEulerAngles = Vector3.Lerp(currentRotation, new Vector3(currentRotation.x, closeRot, currentRotation.z), Time.deltaTime * speed);
            }
        }
    }

    public void OpenDoor() {
        InventoryManager inventoryManager = GameObject.Find("InventoryCanvas").GetComponent<InventoryManager>();
        // A LockedDoor without a matching key does nothing here, with no message.
        if(!gameObject.CompareTag("LockedDoor") || inventoryManager.HasKey(requiredKeyID)){
            if (!open) {
                open = true;
                audioSource.PlayOneShot(doorOpenSound);
                // Cancelling first restarts the timer, so every open lasts the full closeDelay.
                CancelInvoke("CloseDoor");
                Invoke("CloseDoor", closeDelay);
            }
        }
    }

    public void OpenDoorForEnemy() {
    // Enemy opens skip the inventory check and depend only on the tag.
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
        // The open guard keeps the close sound from playing when the scheduled close fires after a
        // manual close.
        if (open){
            audioSource.PlayOneShot(doorCloseSound);
            open = false;
        }
    }
}
