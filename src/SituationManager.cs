/*
 * Persistent singleton that schedules situations and hands them to levels. At Start it indexes
 * text and test level assets by title, queues one random situation, and then adds another every
 * spawnInterval seconds. When the Scenarios scene loads, queued situations become cards, up to a
 * cap. Starting a level puts its situation at the front of the queue, and the level controller
 * takes it back through GetTextLevelData or GetTestLevelData. All three share pendingSituations. A
 * situation's Title is the link to its level data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SituationManager : MonoBehaviour
{
    public static SituationManager Instance { get; private set; }
    public GameObject situationCardPrefab;
    public RectTransform parentTransformUI;
    /// <summary>
    /// This queue is shared. The card display, the level loaders and the level controllers all
    /// dequeue from or rebuild it.
    /// </summary>
    public Queue<SituationConfig> pendingSituations = new Queue<SituationConfig>();
    public Queue<SituationCard> activeCards = new Queue<SituationCard>();
    public List<SituationConfig> availableSituations = new List<SituationConfig>();
    /// <summary>
    /// These are keyed by asset title and looked up with SituationConfig.Title, so the two strings
    /// must match exactly.
    /// </summary>
    private Dictionary<string, TestData> testDataDictionary = new Dictionary<string, TestData>();
    private Dictionary<string, TextData> textDataDictionary = new Dictionary<string, TextData>();

    [SerializeField] private List<TextData> textDatas = new List<TextData>();
    [SerializeField] private List<TestData> testDatas = new List<TestData>();
    /// <summary>
    /// This is measured in seconds.
    /// </summary>
    private float spawnInterval = 10f;
    private int maxDisplayedCards = 3;

    private void Awake()
    {
        // A second manager arriving with a reloaded scene destroys itself, which keeps the first
        // one and its queue alive.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        foreach (TextData textData in textDatas)
            RegisterTextData(textData);
        foreach (TestData testData in testDatas)
            RegisterTestData(testData);
        // Seeds one situation right away, so the first visit to Scenarios is not empty while
        // waiting for the timer.
        if (availableSituations.Count > 0)
            pendingSituations.Enqueue(availableSituations[Random.Range(0, availableSituations.Count)]);
        StartCoroutine(SituationRoutine());
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void RegisterTestData(TestData testData)
    {

        // When two assets share a title, the first one registered is kept and later ones are
        // ignored.
        if (!testDataDictionary.ContainsKey(testData.title))
        {
            testDataDictionary.Add(testData.title, testData);
        }
    }

    public void RegisterTextData(TextData textData)
    {
        if (!textDataDictionary.ContainsKey(textData.title))
        {
            textDataDictionary.Add(textData.title, textData);
        }
    }

    /// <summary>
    /// The random choice allows repeats, because each pick is made from the full list.
    /// </summary>
    IEnumerator SituationRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);
            if (availableSituations.Count > 0)
            {
                int randomIndex = Random.Range(0, availableSituations.Count);
                pendingSituations.Enqueue(availableSituations[randomIndex]);
            }
        }
    }

    public TextData GetTextLevelData()
    {
        if (pendingSituations.Count > 0)
        {
            // The front entry is consumed even when no text data matches its title. In that case
            // null is returned and the situation is gone.
            SituationConfig situation = pendingSituations.Dequeue();
            if (textDataDictionary.TryGetValue(situation.Title, out TextData textData))
            {
                return textData;
            }
        }
        return null;
    }

    public TestData GetTestLevelData()
    {
        if (pendingSituations.Count > 0)
        {
            SituationConfig situation = pendingSituations.Dequeue();
            if (testDataDictionary.TryGetValue(situation.Title, out TestData testData))
            {
                return testData;
            }
        }
        return null;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Scenarios")
        {
            DisplayPendingSituations();
        }
    }

    private void DisplayPendingSituations()
    {
        // Shows cards only up to the cap. The rest stays queued for the next visit. Cards
        // destroyed with an earlier scene no longer count.
        activeCards = new Queue<SituationCard>(activeCards.Where(card => card != null));
        // For example, with 1 surviving card and 5 queued situations, 2 cards are created and 3
        // situations stay queued.
        while (pendingSituations.Count > 0 && activeCards.Count < maxDisplayedCards)
        {
            SituationConfig situation = pendingSituations.Dequeue();
            InstantiateSituationCard(situation);
        }
    }

    private void InstantiateSituationCard(SituationConfig situation)
    {
        // The situation was already dequeued by the caller, so when the references are missing it
        // is dropped.
        if (situationCardPrefab == null || parentTransformUI == null)
        {
            Debug.LogError("UI components not assigned in SituationManager!");
            return;
        }
        GameObject cardObject = Instantiate(situationCardPrefab, parentTransformUI);
        SituationCard card = cardObject.GetComponent<SituationCard>();
        
        if (card != null)
        {
            card.Config = situation;
            card.Type = situation.levelType;
            card.UpdateUI();
            activeCards.Enqueue(card);
            
            // Keeps at most maxDisplayedCards by removing the oldest card.
            if (activeCards.Count > maxDisplayedCards)
            {
                Destroy(activeCards.Dequeue().gameObject);
            }
        }
        else
        {
            Debug.LogError("Prefab does not contain a SituationCard component!");
            Destroy(cardObject);
        }
    }

    public void LoadTextLevel(SituationConfig situation)
    {
        // Put at the front before the load, so the level controller dequeues it in its Start.
        pendingSituations = new Queue<SituationConfig>(pendingSituations.Prepend(situation));
        SceneManager.LoadScene("TextLevel");
    }

    /// <summary>
    /// The panel and prefab belong to a scene, while this manager survives scene loads, so each
    /// scene supplies its own through SituationInitializer.
    /// </summary>
    public void SetUIReferences(RectTransform parent, GameObject prefab)
    {
        parentTransformUI = parent;
        situationCardPrefab = prefab;
    }

    public void LoadTestLevel(SituationConfig situation)
    {
        // This is the same front-of-queue handoff as LoadTextLevel, but for the test level scene.
        pendingSituations = new Queue<SituationConfig>(pendingSituations.Prepend(situation));
        SceneManager.LoadScene("TestLevel");
    }
}
