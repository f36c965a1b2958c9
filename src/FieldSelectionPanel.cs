/*
 * Carousel of playing fields that starts at GameDataManager.fieldIndex, sizes itself from
 * FieldCount, and refreshes each visible button with the field index it shows.
 */
using UnityEngine;
using Game;

internal class FieldSelectionPanel : CarouselBase
{
    protected override void Awake()
    {
        // Set before base.Awake so the base carousel initialises from the stored field.
        m_index = ServiceLocator<GameRoot>.Instance.GameDataManager.fieldIndex;
        base.Awake();
    }

    protected override int GetElementCount()
    {
        return ServiceLocator<GameRoot>.Instance.GameDataManager.FieldCount;
    }

    protected override void InitializeElementList()
    {
    }

    protected override void SetButton(int ButtonIndex, int CurrentElement)
    {
        // Slots beyond the last field are left untouched.
        if (CurrentElement < GetElementCount())
        {
            (Buttons[ButtonIndex] as FieldSelectionButton).RefreshButton(CurrentElement);
        }
    }

    internal int SelectedField { get { return m_index; } }
}
