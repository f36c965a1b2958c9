/*
 * Shows one character model at a time in the menu. SetPrefabs creates a model for each prefab, and
 * the panel turns the current one on or off. Next and Previous wrap the shown index and announce
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// The characters' menu models, one shown at a time.
/// </summary>
internal class CharacSelect3DPanel : BKMenuPanel
{
    public CharacterCarousel carousel;

    internal void EnableCharacter(bool a_enabled)
    {
        // Only the current model is toggled, since Show has already hidden the others.
        carousel.CurrentModel.SetActive(a_enabled);
    }
}

/// <summary>
/// Turns through the models; each move sends NewSelectionIndex with the new index.
/// </summary>
internal class CharacterCarousel : MonoBehaviour
{
    private List<GameObject> m_models = new List<GameObject>();
    private int m_index;

    internal GameObject CurrentModel
    {
        get { return m_models[m_index]; }
    }

    internal void SetPrefabs(List<GameObject> a_prefabs, int a_index)
    {
        // Old models are destroyed first, so repeated calls do not pile up models.
        foreach (GameObject model in m_models)
        {
            Destroy(model);
        }
        m_models.Clear();
        foreach (GameObject prefab in a_prefabs)
        {
            GameObject model = Instantiate(prefab, transform.position, transform.rotation);
            model.transform.parent = transform;
            m_models.Add(model);
        }
        // SetPrefabs needs at least one prefab before CurrentModel, Next or Previous can be used.
        Show(a_index);
    }

    internal void Next()
    {
        Show((m_index + 1) % m_models.Count);
        // The event is sent after Show, so its Value is the new index as text.
        ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("NewSelectionIndex", new BKEventParameter { Value = m_index.ToString() });
    }

    internal void Previous()
    {
        // Adding Count keeps the index from going negative: with 3 models at index 0, (0+3-1)%3 =
        // 2.
        Show((m_index + m_models.Count - 1) % m_models.Count);
        ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("NewSelectionIndex", new BKEventParameter { Value = m_index.ToString() });
    }

    private void Show(int a_index)
    {
        m_index = a_index;
        for (int i = 0; i < m_models.Count; i++)
        {
            m_models[i].SetActive(i == m_index);
        }
    }
}
