/*
 * Formats the active item's timeUntilReady the same way as the ability countdown. The value is
 * read from the InventoryUI on invUI and written to a TextMeshPro label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CooldownTimeItem : MonoBehaviour
{
    public GameObject invUI;

    void Update()
    {

        // For example, 1.2 shows "2", 0.42 shows "0.4" and 0 shows nothing.
        if(invUI.GetComponent<InventoryUI>().activeItem.timeUntilReady >= 1)
        {
            gameObject.GetComponent<TMP_Text>().text = Mathf.CeilToInt(invUI.GetComponent<InventoryUI>().activeItem.timeUntilReady).ToString("0");
        } else if (invUI.GetComponent<InventoryUI>().activeItem.timeUntilReady != 0){
            gameObject.GetComponent<TMP_Text>().text = invUI.GetComponent<InventoryUI>().activeItem.timeUntilReady.ToString("0.#");
        } else {
            gameObject.GetComponent<TMP_Text>().text = string.Empty;
        }
    }
}
