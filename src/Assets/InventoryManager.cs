/*
 * Holds the inventory slots and toggles the inventory menu with the Inventory button, freezing
 * time while it is open. Pickups fill the first empty slot. A slot click clears every selection
 * before marking its own. Doors ask it whether a key ID is held.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public GameObject inventoryMenu;
    private bool menuActive;
    public ItemSlots[] itemSlots;
    public int requiredKeyID;
    private GameObject gameManager;
    private PauseMenu pauseMenu;

    private void Start() {
        gameManager = GameObject.Find("GameManager");
        pauseMenu = gameManager.GetComponent<PauseMenu>();
    }

    void Update()
    {
        if(pauseMenu.isPaused){
            return;
        }

        // Closing restores timeScale 1 and relocks the cursor. Opening sets timeScale 0, which
        // CursorManager, Item and LightSwitch treat as not interactive, and frees the cursor for
        // clicking slots.
        if (Input.GetButtonDown("Inventory") && menuActive){
            Time.timeScale = 1f;
            inventoryMenu.SetActive(false);
            menuActive = false;
            Cursor.lockState = CursorLockMode.Locked;
        } else if (Input.GetButtonDown("Inventory") && !menuActive){
            Time.timeScale = 0f;
            // Resets to the default cursor image so the hand cursor does not carry into the menu.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            inventoryMenu.SetActive(true);
            menuActive = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void AddItem(string itemName, int itemID, GameObject keyPrefab, Sprite sprite, Sprite itemDescriptionSprite, string itemDescription) {
        // Fills the first slot that is not full. When every slot is full the loop ends and the
        // item is not stored.
        for (int i = 0; i < itemSlots.Length; i++) {
            if (!itemSlots[i].isFull) {
                itemSlots[i].AddItem(itemName, itemID, keyPrefab, sprite, itemDescriptionSprite, itemDescription);
                return;
            }
        }
    }

    public void DeselectSlot() {
        // Clears the highlight and selected flag on every slot, whether or not it holds an item.
        for (int i = 0; i < itemSlots.Length; i++) {
            itemSlots[i].selectedShader.SetActive(false);
            itemSlots[i].isItemSelected = false;
        }
    }

    /// <summary>
    /// Matches any full slot whose itemID equals keyID, so any held item with that ID counts as the
    /// key.
    /// </summary>
    public bool HasKey(int keyID) {
        for (int i = 0; i < itemSlots.Length; i++) {
            if (itemSlots[i].isFull && itemSlots[i].itemID == keyID) {
                return true;
            }
        }
        return false;
    }
}
