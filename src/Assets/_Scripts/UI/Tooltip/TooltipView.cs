/*
 * Single tooltip label that hides itself on Awake and is then shown or cleared by ShowTooltip and
 * HideTooltip.
 */
using TMPro;
using UnityEngine;

public class TooltipView : MonoBehaviour
{
    private TMP_Text tooltipText;

    private static TooltipView instance;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    private void Awake()
    {
        instance = this;

        tooltipText = GetComponent<TMP_Text>();

        HideTooltip();
    }

    public void ShowTooltip(string text)
    {
        if(tooltipText.text != text)
        {
            tooltipText.text = text;
        }

        gameObject.SetActive(true);
    }

    public void HideTooltip()
    {
        tooltipText.text = string.Empty;

        gameObject.SetActive(false);
    }

    public static TooltipView Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not run yet; FindObjectOfType skips
            // inactive objects, so this finds nothing while an unwoken tooltip object is inactive.
            if(instance == null)
            {
                instance = FindObjectOfType<TooltipView>();
            }

            return instance;
        }
    }
}
