/*
 * Shows a custom hand cursor while the mouse ray lands on an interactable object near the player.
 * It hides the cursor when the ray lands on anything else, and restores the default visible cursor
 * whenever time is paused. One instance is kept in a static property.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [SerializeField] private Texture2D customCursor;
    public static CursorManager Instance {get; private set;}
    private float detectionRange = 7f;
    private Camera playerCamera;
    private Transform player;

    private void Awake(){
        // The first instance wins and later ones destroy their own GameObject. Destroy takes
        // effect at the end of the frame, so the lookups below still run for a duplicate.
        if (Instance == null){
            Instance = this;
        } else {
            Destroy(gameObject);
        }

        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCam").GetComponent<Camera>();
    }
    private void Update()
    {
        RaycastHit hit;
        // When the ray hits nothing, cursor visibility is left as it was.
        if (Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out hit)){
            float distance = Vector3.Distance(hit.transform.position, player.position);
            if (hit.transform.CompareTag("Collectible") || hit.transform.CompareTag("LightSwitch") || hit.transform.CompareTag("Door") || hit.transform.CompareTag("LockedDoor") || hit.transform.CompareTag("FaultyLightSwitch")){
                // An interactable farther than 7 units away, or a frame with timeScale other than
                // 1, leaves the cursor unchanged rather than hiding it.
                if(distance < detectionRange && Time.timeScale == 1){
                    Cursor.SetCursor(customCursor, Vector2.zero, CursorMode.Auto);
                    Cursor.visible = true;
                }
            } else {
                Cursor.visible = false;
            }
        }

        // This runs after the raycast, so a frozen game (timeScale 0, as the inventory sets)
        // always ends the frame with the default, visible cursor.
        if (Time.timeScale == 0){
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            Cursor.visible = true;
        }
    }
}
