/*
 * Builds a radial inventory ring in the UI at runtime. DrawSlots destroys every child, then
 * creates one radial-filled wedge per slot, an optional icon at each wedge's midpoint, a selection
 * indicator wedge and a transparent hit-area disc. Pointer events reach this component through the
 * hit area's PointerEventForwarder. Each event is mapped to the slot whose stored centre is
 * nearest the pointer, which drives hover scaling and raises OnSlotClicked. SelectSlot rotates and
 * widens the indicator over the chosen wedge. DrawSlots has to run first, because the other
 * methods read the slot list and indicator it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CircleSlots : MonoBehaviour, IPointerMoveHandler, IPointerClickHandler, IPointerExitHandler
{
    /// <summary>
    /// Degrees left empty between neighbouring wedges; this is subtracted from each slice's arc.
    /// </summary>
    public float offsetBetweenSlots = 1f;
    public int slotsCount = 6;
    /// <summary>
    /// DrawSlots fills this in index order, so a slot's list position equals its SlotInfo.index.
    /// </summary>
    private List<SlotInfo> _slots = new List<SlotInfo>();
    public Image _circlePrefab;
    public InventorySlotComp _slotIconPrefab;
    public int selectedSlotIndex;
    /// <summary>
    /// Radius, in the ring's local units, at which icons are placed and slot centres are measured
    /// for hit testing.
    /// </summary>
    public float centerOffset = 100f;
    public Color _selectedSlotColor = Color.white;
    /// <summary>
    /// Degrees the indicator reaches past each end of the selected wedge.
    /// </summary>
    public float selectedSlotExtraDeg = 5f;
    private Image _indicator;
    private Image _hitArea;

    public event System.Action<int> OnSlotClicked;

    [Header("Hover")]
    public float hoverScale = 1.3f;
    public float normalScale = 1f;
    /// <summary>
    /// -1 means no slot is hovered; any other value is an index into _slots.
    /// </summary>
    private int _hoveredIndex = -1;

    [System.Serializable]
    public struct SlotInfo
    {
        public Image image;
        public int index;
        /// <summary>
        /// Icon position in the ring's local space, also used as the reference point for
        /// nearest-slot picking.
        /// </summary>
        public Vector2 slotCenter;
        public InventorySlotComp iconComp;
    }

    public void DrawSlots()
    {
        // Children are collected first because destroying them while enumerating the transform
        // would change the collection being walked.
        var toDestroy = new List<GameObject>();
        foreach (Transform child in transform)
            toDestroy.Add(child.gameObject);
        foreach (var go in toDestroy)
            Object.DestroyImmediate(go);
        _slots = new List<SlotInfo>();
        float gap = offsetBetweenSlots;
        float slice = 360f / slotsCount;

        for (int i = 0; i < slotsCount; i++)
        {
            Image slot = Object.Instantiate(_circlePrefab, transform);
            slot.type = Image.Type.Filled;
            slot.fillMethod = Image.FillMethod.Radial360;
            slot.fillOrigin = (int)Image.Origin360.Top;
            slot.fillClockwise = true;
            slot.raycastTarget = false;
            // Worked example with 6 slots and a 1-degree gap: slice is 60 and filled is 59, so
            // fillAmount is 59/360, about 0.164.
            float filled = slice - gap;
            slot.fillAmount = Mathf.Max(0f, filled / 360f);
            float slotRotDeg = slice * i;
            // A negative Z rotation turns clockwise on screen, so slot i starts slice*i degrees
            // clockwise from the top, matching the clockwise fill.
            slot.rectTransform.localRotation = Quaternion.Euler(0f, 0f, -slotRotDeg);
            float arcCenter = slotRotDeg + filled * 0.5f;
            // Converts the clockwise-from-top angle into the counter-clockwise-from-+X angle that
            // Cos/Sin expect. For slot 1 above, arcCenter is 60+29.5=89.5, so the angle is 0.5
            // degrees and the centre sits almost straight right, at about (100, 0.87) with the
            // default offset.
            float mathAngleRad = (90f - arcCenter) * Mathf.Deg2Rad;
            Vector2 slotCenter = new Vector2(Mathf.Cos(mathAngleRad), Mathf.Sin(mathAngleRad)) * centerOffset;
            InventorySlotComp slotIcon = null;
            if (_slotIconPrefab != null)
            {
                slotIcon = Object.Instantiate(_slotIconPrefab, transform);
                slotIcon.rectTransform = slotIcon.GetComponent<RectTransform>();
                slotIcon.rectTransform.anchoredPosition = slotCenter;
                slotIcon.rectTransform.localRotation = Quaternion.identity;
                slotIcon.rectTransform.localScale = Vector3.one * normalScale;
                slotIcon.Clear();
                var rc = slotIcon.GetComponent<Image>();
                // Icons take no raycasts, so pointer events fall through to the hit area added
                // below.
                if (rc) rc.raycastTarget = false;
            }


            _slots.Add(new SlotInfo { image = slot, index = i, slotCenter = slotCenter, iconComp = slotIcon });
        }

        _indicator = Object.Instantiate(_circlePrefab, transform);
        _indicator.type = Image.Type.Filled;
        _indicator.fillMethod = Image.FillMethod.Radial360;
        _indicator.fillOrigin = (int)Image.Origin360.Top;
        _indicator.fillClockwise = true;
        _indicator.color = _selectedSlotColor;
        _indicator.raycastTarget = false;
        // Placed after the slots so it draws on top of them.
        _indicator.rectTransform.SetAsLastSibling();

        var hitGO = new GameObject("_HitArea", typeof(RectTransform), typeof(Image));
        hitGO.transform.SetParent(transform, false);
        _hitArea = hitGO.GetComponent<Image>();
        _hitArea.color = Color.clear;
        _hitArea.raycastTarget = true;
        // The disc extends 40 units beyond the icon radius on every side.
        float diameter = centerOffset * 2f + 80f;
        _hitArea.rectTransform.sizeDelta = new Vector2(diameter, diameter);
        _hitArea.rectTransform.anchoredPosition = Vector2.zero;
        // Made the last sibling so it is the topmost graphic and receives the pointer events that
        // the wedges and icons ignore.
        _hitArea.rectTransform.SetAsLastSibling();
        hitGO.AddComponent<PointerEventForwarder>().target = this;

        // Re-applies the stored selection to the freshly created indicator.
        SelectSlot(selectedSlotIndex);
    }

    public void OnPointerMove(PointerEventData eventData)
    {
        int nearest = GetNearestSlot(eventData.position);
        // Icon scales are rewritten only when the nearest slot changes.
        if (nearest == _hoveredIndex) return;
        _hoveredIndex = nearest;
        RefreshHoverScale();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int nearest = GetNearestSlot(eventData.position);
        if (nearest >= 0)
            OnSlotClicked?.Invoke(nearest);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _hoveredIndex = -1;
        RefreshHoverScale();
    }

    /// <summary>
    /// Returns -1 when there are no slots. Otherwise it returns a slot index for any point, even
    /// the ring's centre, because some centre is always nearest. The null camera is what Unity
    /// expects for a screen-space overlay canvas.
    /// </summary>
    private int GetNearestSlot(Vector2 screenPos)
    {
        if (_slots == null || _slots.Count == 0) return -1;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform as RectTransform, screenPos, null, out Vector2 localPoint);

        int nearest = 0;
        float nearestDist = float.MaxValue;
        for (int i = 0; i < _slots.Count; i++)
        {
            float d = Vector2.Distance(localPoint, _slots[i].slotCenter);
            if (d < nearestDist) { nearestDist = d; nearest = i; }
        }
        return nearest;
    }

    private void RefreshHoverScale()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            var comp = _slots[i].iconComp;
            if (comp == null) continue;
            float scale = (i == _hoveredIndex) ? hoverScale : normalScale;
            comp.rectTransform.localScale = Vector3.one * scale;
        }
    }

    public void SelectSlot(int index)
    {
        if (_indicator == null || _slots == null || _slots.Count == 0) return;
        // Out-of-range indices are clamped here, not wrapped.
        selectedSlotIndex = Mathf.Clamp(index, 0, _slots.Count - 1);

        float gap = offsetBetweenSlots;
        float slice = 360f / slotsCount;
        // With 6 slots, a 1-degree gap and 5 extra degrees, the fill is 60-1+10 = 69 degrees. The
        // rotation below is -60*index+5, so for index 1 the indicator runs from 55 to 124 degrees
        // clockwise from the top. That is 5 degrees past each edge of the wedge's 60..119 arc.
        float filled = slice - gap + selectedSlotExtraDeg * 2f;

        _indicator.fillAmount = Mathf.Max(0f, filled / 360f);

        float indicatorRotDeg = -(slice * selectedSlotIndex);
        _indicator.rectTransform.localRotation = Quaternion.Euler(0f, 0f, indicatorRotDeg + selectedSlotExtraDeg);
        _indicator.rectTransform.localScale = Vector3.one;
    }

    public List<InventorySlotComp> GetSlotComps()
    {
        // Entries are null when no icon prefab was assigned.
        var result = new List<InventorySlotComp>();
        foreach (var s in _slots)
            result.Add(s.iconComp);
        return result;
    }

    public Vector3 GetSlotWorldCenter(int index)
    {
        // An out-of-range index falls back to the ring's own world position.
        if (index < 0 || index >= _slots.Count) return transform.position;
        Vector2 local = _slots[index].slotCenter;
        return transform.TransformPoint(new Vector3(local.x, local.y, 0f));
    }
}
