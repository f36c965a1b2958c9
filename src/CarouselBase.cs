using UnityEngine;

/// <summary>
/// A menu panel that shows a run of elements on its buttons, starting at the current index;
/// Next and Previous move the index round.
/// </summary>
internal abstract class CarouselBase : BKMenuPanel
{
    public FieldSelectionButton[] Buttons;

    protected int m_index;

    protected virtual void Awake()
    {
        InitializeElementList();
        // The button art is missing: one blank button stands in for the prefab's.
        if (Buttons.Length == 0)
        {
            GameObject button = new GameObject("Button");
            button.transform.parent = transform;
            Buttons = new FieldSelectionButton[] { button.AddComponent<FieldSelectionButton>() };
        }
        Refresh();
    }

    protected abstract int GetElementCount();

    protected abstract void InitializeElementList();

    protected abstract void SetButton(int ButtonIndex, int CurrentElement);

    internal void Next()
    {
        m_index = (m_index + 1) % GetElementCount();
        Refresh();
    }

    internal void Previous()
    {
        m_index = (m_index + GetElementCount() - 1) % GetElementCount();
        Refresh();
    }

    private void Refresh()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            SetButton(i, m_index + i);
        }
    }
}

/// <summary>
/// One court of the court carousel: its name, and a lock while the player's level is too low.
/// </summary>
internal class FieldSelectionButton : MonoBehaviour
{
    public UILabel courtName;
    public UISprite lockSprite;

    internal void RefreshButton(int a_fieldIndex)
    {
        FieldData field = ServiceLocator<Game.GameRoot>.Instance.GameDataManager.GetFieldAt(a_fieldIndex);
        courtName.text = field.name;
        lockSprite.gameObject.SetActive(field.IsLocked(ServiceLocator<Game.GameRoot>.Instance.DataManager.GetProfile().GetLevel()));
    }
}
