/*
 * Passes this scene's card panel and card prefab to the persistent SituationManager as soon as the
 * scene wakes, before any cards are created.
 */
using UnityEngine;

public class SituationInitializer : MonoBehaviour
{
    public RectTransform parentTransformUI; // UI panel
    public GameObject situationCardPrefab; // Card prefab

    /// <summary>
    /// Awake is used so the references are set before cards are shown when the scene loads.
    /// </summary>
    private void Awake()
    {
        if (SituationManager.Instance != null)
        {
            // Set UI references in SituationManager
            SituationManager.Instance.SetUIReferences(parentTransformUI, situationCardPrefab);
        }
        else
        {
            Debug.LogError("SituationManager not found in the scene!");
        }
    }
}
