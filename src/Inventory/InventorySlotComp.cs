/*
 * Shows one inventory slot as an icon image and a count label, with a default sprite as fallback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class InventorySlotComp : MonoBehaviour
{
    [SerializeField] protected Image backgroundImage;
    [SerializeField] protected TMP_Text countText;
    private Sprite _defaultSprite;


    public RectTransform rectTransform;
    public bool isToolSlot = false;

    /// <summary>
    /// Hides the image and blanks the count; the default sprite stays on the image.
    /// </summary>
    public void Clear()
    {
        backgroundImage.sprite = _defaultSprite;
        countText.text = string.Empty;
        backgroundImage.enabled = false;
    }

    public void SetDefaultSprite(Sprite sprite)
    {
        _defaultSprite = sprite;
        backgroundImage.sprite = _defaultSprite;
        backgroundImage.enabled = true;
    }

    /// <summary>
    /// A null sprite falls back to the default sprite, and the image is enabled in both cases.
    /// </summary>
    public void SetData(Sprite sprite, int count)
    {
        if (sprite != null)
        {
            backgroundImage.sprite = sprite;
            backgroundImage.enabled = true;
        }
        else
        {
            backgroundImage.sprite = _defaultSprite;
            backgroundImage.enabled = true;
        }

        countText.text = count.ToString();
    }
}
