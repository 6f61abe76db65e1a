using UnityEngine;

/// <summary>
/// 슬롯에 아이템(icon, number), 도구(icon)를 표시하는 컴포넌트
/// </summary>
public partial class InventorySlotComp : MonoBehaviour
{
    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }
}
