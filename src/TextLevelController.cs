/*
 * Runs a free-text level. Start takes the situation at the front of SituationManager's queue,
 * shows its translated title and description, and wires the submit button. CheckAnswer compares
 * the typed text with the first hint, ignoring case. A correct answer sends the current points to
 * ServerManager, and a wrong one lowers them.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TextLevelController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TMP_InputField answerInput;
    [SerializeField] private Button submitButton;
    [SerializeField] private TextMeshProUGUI feedbackText;

    private string correctAnswer;
    private int points;

    public static TextLevelController Instance { get; private set; }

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
        // This consumes the situation that LoadTextLevel put at the front of the queue before
        // loading this scene.
        TextData textLevelData = SituationManager.Instance.GetTextLevelData();
        if (textLevelData == null)
        {
            Debug.LogError("TextData is null!");
            return;
        }
        points = textLevelData.config.Points;
        titleText.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(textLevelData.title);
        titleText.font = LocalizationManager.Instance.GetCurrentFont();
        descriptionText.text = LocalizationManager.Instance.scenarioLocalization.GetTranslate(textLevelData.config.Description);
        descriptionText.font = LocalizationManager.Instance.GetCurrentFont();
        // The first hint is treated as the answer. With no hints, the answer is an empty string,
        // so only blank input matches.
        correctAnswer = textLevelData.hints.Length > 0 ? textLevelData.hints[0] : "";

        // Clearing listeners first keeps CheckAnswer from being added twice if SetupLevel runs
        // again.
        submitButton.onClick.RemoveAllListeners();
        submitButton.onClick.AddListener(CheckAnswer);
    }

    private void CheckAnswer()
    {
        Debug.Log("Button is working");
        // Only the input is trimmed, and both sides are lowercased. For example, input "  Fire "
        // matches the answer "fire".
        if (answerInput.text.Trim().ToLower() == correctAnswer.ToLower())
        {
            AudioManager.Instance.PlaySFX(1);
            feedbackText.text = $"{LocalizationManager.Instance.GetTranslate("Correct_WellDone_Points")} {points}";
            feedbackText.font = LocalizationManager.Instance.GetCurrentFont();
            ServerManager.Instance.UpdateScore(points);
        }
        else
        {
            AudioManager.Instance.PlaySFX(2);
            // This uses the same penalty as the test level, with 3 points lost per wrong try and a
            // floor of 1.
            points = Mathf.Clamp(points - 3, 1, points);
            feedbackText.text = LocalizationManager.Instance.GetTranslate("Incorrect_TryAgain");
            feedbackText.font = LocalizationManager.Instance.GetCurrentFont();
        }
    }
}
