/*
 * Runs a multiple-choice level. Start takes the test at the front of SituationManager's queue and
 * builds one translated button per answer. Clicking a button only records whether that answer is
 * right. SubmitAnswer then plays a sound, shows feedback and, on a correct answer, sends the
 * remaining points to ServerManager. Each wrong submission lowers the reward.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TestLevelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI questionText;
    [SerializeField] private TextMeshProUGUI feedbackText;

    [SerializeField] private Button answerButtonPrefab;
    [SerializeField] private Transform answersParent;

    private int correctAnswerIndex;
    /// <summary>
    /// -1 means no choice yet, 0 means wrong and 1 means correct. SubmitAnswer reads only these
    /// three values.
    /// </summary>
    private int answer = -1;
    private int points;

    /// <summary>
    /// The instance is per scene. Unlike SituationManager, it is not kept across loads.
    /// </summary>
    public static TestLevelController Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        SetupLevel();
    }

    public void SetupLevel()
    {
        // This dequeues the situation that LoadTestLevel placed at the front before loading this
        // scene.
        TestData test = SituationManager.Instance.GetTestLevelData();
        if (test == null)
        {
            Debug.LogError("TestData is null");
            return;
        }
        // Clears the buttons from an earlier setup so that answer indices line up with the new
        // test.
        foreach (Transform child in answersParent)
            Destroy(child.gameObject);
        points = test.config.Points;
        answer = -1;
        titleText.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(test.title);
        titleText.font = LocalizationManager.Instance.GetCurrentFont();
        questionText.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(test.config.Description);
        questionText.font = LocalizationManager.Instance.GetCurrentFont();
        correctAnswerIndex = test.correctAnswerIndex;

        string[] answers = test.answers;
        for (int i = 0; i < answers.Length; i++)
        {
            // Each closure captures its own copy, so every button reports its own index and not
            // the final loop value.
            int index = i;
            Button btn = Instantiate(answerButtonPrefab, answersParent);
            TextMeshProUGUI btnText = btn.GetComponentInChildren<TextMeshProUGUI>();
            if (btnText != null)
            {
                btnText.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(answers[i]);
                btnText.font = LocalizationManager.Instance.GetCurrentFont();
            }
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => AnswerSelected(index));
        }
    }

    private void AnswerSelected(int index)
    {
        // Choosing an answer only records it and clears old feedback. Scoring waits for
        // SubmitAnswer.
        if (index == correctAnswerIndex)
        {
            feedbackText.text = "";
            answer = 1;
        }
        else
        {
            feedbackText.text = "";
            answer = 0;
        }
    }

    public void SubmitAnswer()
    {
        if (answer == 1)
        {
            AudioManager.Instance.PlaySFX(1);
            feedbackText.text = $"{LocalizationManager.Instance.GetTranslate("Correct_WellDone_Points")} {points}";
            feedbackText.font= LocalizationManager.Instance.GetCurrentFont();
            ServerManager.Instance.UpdateScore(points);
        }
        else if (answer == 0)
        {
            AudioManager.Instance.PlaySFX(2);
            // Each wrong submission costs 3 points but never drops below 1. For example, 10
            // becomes 7, then 4, then 1, and stays at 1.
            points = Mathf.Clamp(points - 3, 1, points);
            feedbackText.text = LocalizationManager.Instance.GetTranslate("Incorrect_TryAgain");
            feedbackText.font = LocalizationManager.Instance.GetCurrentFont();
        }
        else
        {
            AudioManager.Instance.PlaySFX(2);
            feedbackText.text = LocalizationManager.Instance.GetTranslate("Please_Choose_Option");
            feedbackText.font = LocalizationManager.Instance.GetCurrentFont();
        }
    }
}
