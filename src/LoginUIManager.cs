/*
 * Drives a registration form and a login form. Each button checks its inputs locally and stops at
 * the first failure, showing a status key on two labels. Valid registrations first ask
 * ServerManager whether the login is free, then register. Valid logins go straight to
 * ServerManager. Start links this object into ServerManager and must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoginUIManager : MonoBehaviour
{
    public TMP_InputField loginInput;
    public TMP_InputField loginPanelInput;
    public TMP_InputField passwordInput;
    public TMP_InputField passwordConfirmInput;
    public TMP_InputField passwordLoginPanelInput;
    public Button registerButton;
    public Button loginButton;
    public TextMeshProUGUI statusText;
    public TextMeshProUGUI statusText2;

    private ServerManager serverManager;
    private LocalizeText statusLocalize;
    private LocalizeText statusLocalize2;

    void Start()
    {
        serverManager = FindObjectOfType<ServerManager>();
        // Gives ServerManager a back reference so it can later post status keys through
        // LocalizeStatus.
        serverManager.LoginUIManager = this;

        registerButton.onClick.AddListener(OnRegisterClicked);
        loginButton.onClick.AddListener(OnLoginClicked);

        statusLocalize = statusText.GetComponent<LocalizeText>();
        statusLocalize2 = statusText2.GetComponent<LocalizeText>();
    }

    private void OnRegisterClicked()
    {
        // Logins are normalised the same way in both forms, so one account matches whatever casing
        // the user typed.
        string login = FormatLogin(loginInput.text);
        string password = passwordInput.text;
        string confirmPassword = passwordConfirmInput.text;

        if (!IsValidLogin(login))
        {
            LocalizeStatus("Login_Invalid");
            return;
        }
        if (!IsValidPassword(password))
        {
            LocalizeStatus("Password_TooShort");
            return;
        }
        if (password != confirmPassword)
        {
            LocalizeStatus("Passwords_DontMatch");
            return;
        }

        // Sprawdzenie dostępności loginu przed rejestracją
        StartCoroutine(serverManager.IsLoginAvailable(login, (isAvailable) =>
        {
            if (!isAvailable)
            {
                LocalizeStatus("Login_Taken");
                return;
            }
            serverManager.RegisterUser(login, password);
            LocalizeStatus("Registering");
        }));
    }

    private void OnLoginClicked()
    {
        string login = FormatLogin(loginPanelInput.text);
        string password = passwordLoginPanelInput.text;

        if (!IsValidLogin(login))
        {
            LocalizeStatus("Login_Incorrect");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            LocalizeStatus("Enter_Password");
            return;
        }
        serverManager.LoginUser(login, password);
        LocalizeStatus("Logging_In");
    }

    /// <summary>
    /// Title-cases each space-separated word. For example "blue  sKY" becomes "Blue  Sky". The
    /// empty piece between the two spaces is skipped, and Join restores both spaces.
    /// </summary>
    private string FormatLogin(string login)
    {
        if (string.IsNullOrEmpty(login))
            return "";

        var words = login.ToLower().Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            if (!string.IsNullOrEmpty(words[i]))
                words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
        }
        return string.Join(" ", words);
    }

    private bool IsValidLogin(string login) => !string.IsNullOrEmpty(login);

    /// <summary>
    /// A 7-character password fails and an 8-character one passes. Only length is checked.
    /// </summary>
    private bool IsValidPassword(string password) => password.Length >= 8;

    /// <summary>
    /// Both status labels receive the same key. Each then translates it through its own
    /// LocalizeText component.
    /// </summary>
    public void LocalizeStatus(string newKey)
    {
        statusLocalize.Localize(newKey);
        statusLocalize2.Localize(newKey);
    }
}
