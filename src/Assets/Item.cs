/*
 * Makes a world object collectible. When the player clicks it from within 5 units while time runs
 * normally, it passes its name, ID, sprites and description to the inventory and destroys itself.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField] private string itemName;
    [SerializeField] private int itemID;
    [SerializeField] private Sprite sprite;
    [SerializeField] private GameObject keyPrefab;
    [TextArea]
    [SerializeField] private string itemDescription;
    [SerializeField] private Sprite descriptionImageSprite;
    private float detectionRange = 5f;
    private Camera playerCamera;
    private Transform player;
    private GameObject gameManager;
    private PauseMenu pauseMenu;

    private InventoryManager inventoryManager;
    private void Start() {
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();
        inventoryManager = GameObject.Find("InventoryCanvas").GetComponent<InventoryManager>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerCamera = GameObject.FindGameObjectWithTag("PlayerCam").GetComponent<Camera>();
    }

    private void Update()
    {
        if(pauseMenu.isPaused){
            return;
        }

        // The ray goes from the PlayerCam camera through the mouse position.
        Ray ray = GameObject.FindWithTag("PlayerCam").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        float distance = Vector3.Distance(transform.position, player.position);
        // The ray's hit must be exactly the keyPrefab object and it must be tagged Collectible.
        // The timeScale 1 check blocks pickups while the inventory has time frozen.
        if (Time.timeScale == 1 && distance < detectionRange && Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out RaycastHit hit) && hit.collider.gameObject == keyPrefab && hit.collider.gameObject.CompareTag("Collectible")){
            inventoryManager.AddItem(itemName, itemID, keyPrefab, sprite, descriptionImageSprite, itemDescription);
            // The object is destroyed after the AddItem call whether or not a free slot existed.
            Destroy(gameObject);
        }

    }
}
