/*
 * Represents one inventory slot. AddItem stores an item's data, marks the slot full and shows its
 * sprite. A left click first clears every slot's highlight through the inventory manager, then
 * highlights this slot and shows its item's name, text and image in the shared description panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ItemSlots : MonoBehaviour, IPointerClickHandler
{
    public string itemName;
    public int itemID;
    public GameObject keyPrefab;
    public Sprite sprite;
    public Sprite itemDescriptionSprite;
    /// <summary>
    /// InventoryManager checks this flag to find free slots and to match keys.
    /// </summary>
    public bool isFull;
    public string itemDescription;
    [SerializeField]
    private Image itemImage;
    public Image itemDescriptionImage;
    public TMP_Text itemDescriptionNameText;
    public TMP_Text itemDescriptionText;
    public GameObject selectedShader;
    public bool isItemSelected;

    private InventoryManager inventoryManager;

    private void Start() {
        inventoryManager = GameObject.Find("InventoryCanvas").GetComponent<InventoryManager>();
    }
    
    /// <summary>
    /// Overwrites all fields unconditionally; InventoryManager only calls this on a slot that is
    /// not full.
    /// </summary>
    public void AddItem(string itemName, int itemID, GameObject keyPrefab, Sprite sprite, Sprite itemDescriptionSprite, string itemDescription){
        this.itemName = itemName;
        this.itemID = itemID;
        this.keyPrefab = keyPrefab;
        this.sprite = sprite;
        this.itemDescription = itemDescription;
        this.itemDescriptionSprite = itemDescriptionSprite;
        isFull = true;

        // The slot image becomes visible only once an item arrives.
        itemImage.sprite = sprite;
        itemImage.enabled = true;
    }

    public void OnPointerClick(PointerEventData eventData)
{
    Debug.Log("OnPointerClick event triggered");
    // Right and middle clicks are ignored.
    if (eventData.button == PointerEventData.InputButton.Left)
    {
        OnLeftClick();
        Debug.Log("Item selected");
    }
}

    public void OnLeftClick(){
        // Deselecting every slot first keeps at most one slot highlighted. Clicking an empty slot
        // still writes its blank fields into the panel.
        inventoryManager.DeselectSlot();
        selectedShader.SetActive(true);
        isItemSelected = true;
        itemDescriptionNameText.text = itemName;
        itemDescriptionText.text = itemDescription;
        itemDescriptionImage.sprite = itemDescriptionSprite;
    }
}
