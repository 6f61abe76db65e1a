using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 슬롯에 아이템(icon, number), 도구(icon)를 표시하는 컴포넌트
/// </summary>
public class InventorySlotComp : MonoBehaviour
{
    // 아이콘과 개수 텍스트
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI countText;
    public bool isToolSlot;

    /// <summary>
    /// Stays null until Start runs, so any read before then gets null.
    /// </summary>
    [HideInInspector] public RectTransform rectTransform;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 슬롯에 데이터를 반영한다.
    /// </summary>
    /// <param name="sprite">아이템 이미지</param>
    /// <param name="count">아이템 개수 (1 이하이면 개수 텍스트를 비움)</param>
    public void SetData(Sprite sprite, int count)
    {
        bool hasSprite = sprite != null;

        if (icon != null)
        {
            icon.sprite = sprite;
            // A null sprite disables the icon instead of drawing an empty image.
            icon.enabled = hasSprite;
        }

        if (countText != null)
        {
            // Counts of 1 or less, including zero and negatives, leave the text empty; a count of
            // 5 shows "5".
            countText.text = (count > 1) ? count.ToString() : "";
        }

        var img = GetComponent<Image>();
    }

    /// <summary>
    /// 슬롯을 완전히 비운다. (아이템 없을 때 사용)
    /// </summary>
    public void Clear()
    {
        if (icon != null)
        {
            icon.sprite = null;
            icon.enabled = false;
        }

        if (countText != null)
        {
            countText.text = "";
        }

        var img = GetComponent<Image>();
    }
}
