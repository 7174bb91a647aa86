// The start: plays the part of the Unity editor and player. It holds the four scenes and their
// assets, starts the game server stand-in on a free loopback port, loads Login, then reads player
// actions from standard input, one a line: type OBJECT TEXT, click TEXT, wait SECONDS. After each
// it runs a few frames and prints every visible text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// These are the frames run after each action. At frameTime 0.1 s they are half a second of
    /// game time. The first frame carries out a scene load queued by LoadScene, including that
    /// scene's Start calls, and later frames resume any coroutines waiting on a request.
    /// </summary>
    const int FramesPerAction = 5;

    static void Main()
    {
        SituationConfig fire = new SituationConfig { Title = "Kitchen_Fire", Description = "Kitchen_Fire_Desc", Difficulty = "1/3", Points = 5, levelType = ELevelType.TextLevel };
        SituationConfig fainting = new SituationConfig { Title = "Fainting", Description = "Fainting_Desc", Difficulty = "2/3", Points = 10, levelType = ELevelType.TestLevel };
        // Each data record refers back to its situation config and copies its title.
        TextData fireText = new TextData { title = fire.Title, hints = new[] { "112" }, config = fire };
        TestData faintingTest = new TestData { title = fainting.Title, answers = new[] { "Fainting_A1", "Fainting_A2", "Fainting_A3" }, correctAnswerIndex = 1, config = fainting };

        // Binding port 0 lets the system choose a free loopback port. The listener is stopped at
        // once so that GameServer's HttpListener can take the same port. The same URL then goes
        // both to the server and to ServerManager.
        TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
        freePort.Start();
        string serverUrl = $"http://127.0.0.1:{((IPEndPoint)freePort.LocalEndpoint).Port}";
        freePort.Stop();
        // The server starts its own background thread in its constructor, so no reference is kept.
        // The trailing slash is required because HttpListener prefixes must end with one.
        new GameServer(serverUrl + "/");

        // UnityHost runs a builder when its scene loads, after destroying the previous scene's
        // non-persistent roots. Awake is held back until the builder returns, so every field set
        // inside it is in place when the components wake.
        UnityHost.scenes["Login"] = () =>
        {
            // LocalizationManager, ServerManager and AudioManager each mark this object persistent
            // in their Awake. As a result it survives later scene loads, and the language buttons
            // placed on it stay visible in every scene.
            GameObject managers = new GameObject("Managers");
            LocalizationManager localization = managers.AddComponent<LocalizationManager>();
            localization.generalTable = Table("General");
            localization.scenarioTable = Table("Scenario");
            // Font order follows the language ids: GetCurrentFont indexes this array by the
            // selected language, so SetLanguage(0) gives English and SetLanguage(1) gives Polish.
            localization.fonts = new[] { new TMP_FontAsset { name = "English" }, new TMP_FontAsset { name = "Polish" } };
            SituationManager situations = managers.AddComponent<SituationManager>();
            situations.availableSituations.AddRange(new[] { fire, fainting });
            // Serialize only finds non-public instance fields. A misspelled field name makes
            // GetField return null, and the call then throws.
            Serialize(situations, "textDatas", new List<TextData> { fireText });
            Serialize(situations, "testDatas", new List<TestData> { faintingTest });
            // This overrides ServerManager's default address before its Awake runs.
            managers.AddComponent<ServerManager>().serverUrl = serverUrl;
            AudioManager audio = managers.AddComponent<AudioManager>();
            audio.audioSource = managers.AddComponent<AudioSource>();
            // The clip order matters because PlaySFX picks a clip by index: 0 is Click, 1 is
            // Correct and 2 is Wrong.
            audio.clips = new[] { "Click", "Correct", "Wrong" }.Select(clip => new AudioClip { name = clip }).ToArray();
            // The language buttons stay with the managers, so the language can be switched anywhere.
            NewButton("English", managers.transform, "English", true).onClick.AddListener(() => localization.SetLanguage(0));
            NewButton("Polski", managers.transform, "Polski", true).onClick.AddListener(() => localization.SetLanguage(1));

            // The login UI is built as two panels, register and login, each with its own inputs,
            // button and status text. The type action finds an input by exactly these object
            // names.
            LoginUIManager ui = new GameObject("LoginUI").AddComponent<LoginUIManager>();
            Transform register = new GameObject("RegisterPanel").transform;
            ui.loginInput = Input("loginInput", register);
            ui.passwordInput = Input("passwordInput", register);
            ui.passwordConfirmInput = Input("passwordConfirmInput", register);
            ui.registerButton = NewButton("registerButton", register, "Register", true);
            // Status texts start empty, so Run leaves them out of the printout until a status is
            // written into them.
            ui.statusText = Text("statusText", register, "", true);
            Transform login = new GameObject("LoginPanel").transform;
            ui.loginPanelInput = Input("loginPanelInput", login);
            ui.passwordLoginPanelInput = Input("passwordLoginPanelInput", login);
            // The click action can match this button either by its object name, loginButton, or by
            // whatever its label currently shows.
            ui.loginButton = NewButton("loginButton", login, "Log_In", true);
            ui.statusText2 = Text("statusText2", login, "", true);
        };

        UnityHost.scenes["Scenarios"] = () =>
        {
            // In this host new GameObject adds a RectTransform as its first component, so
            // GetComponent finds one here.
            RectTransform panel = new GameObject("Panel").GetComponent<RectTransform>();
            Text("header", panel, "Choose_Scenario", true);
            // The card prefab: the card is its own button, labelled by its title.
            GameObject card = new GameObject("Card");
            SituationCard situationCard = card.AddComponent<SituationCard>();
            // The title and description texts are created with localize false, so they get
            // LocalizeScenario instead of LocalizeText.
            TextMeshProUGUI title = Text("title", card.transform, "", false);
            TextMeshProUGUI description = Text("description", card.transform, "", false);
            title.gameObject.AddComponent<LocalizeScenario>();
            description.gameObject.AddComponent<LocalizeScenario>();
            Serialize(situationCard, "titleTMP", title);
            Serialize(situationCard, "descriptionTMP", description);
            Serialize(situationCard, "difficultyTMP", Text("difficulty", card.transform, "", false));
            // Instantiate re-points listeners into the copy, so each card copy's click calls that
            // copy's own SituationCard, not the prefab's.
            card.AddComponent<Button>().onClick.AddListener(situationCard.ButtonStartLevel);
            // The prefab stays inactive, which keeps it out of Visible, out of Find and out of
            // Awake. Instantiate activates each copy it makes.
            card.SetActive(false);
            SituationInitializer initializer = new GameObject("Initializer").AddComponent<SituationInitializer>();
            initializer.parentTransformUI = panel;
            initializer.situationCardPrefab = card;
        };

        UnityHost.scenes["TextLevel"] = () =>
        {
            GameObject level = new GameObject("TextLevel");
            // The controller's references are private serialized fields, so they are set by
            // reflection before its Awake runs.
            TextLevelController controller = level.AddComponent<TextLevelController>();
            Serialize(controller, "titleText", Text("title", level.transform, "", false));
            Serialize(controller, "descriptionText", Text("description", level.transform, "", false));
            Serialize(controller, "answerInput", Input("answerInput", level.transform));
            Serialize(controller, "submitButton", NewButton("submitButton", level.transform, "Submit", true));
            Serialize(controller, "feedbackText", Text("feedback", level.transform, "", false));
        };

        UnityHost.scenes["TestLevel"] = () =>
        {
            GameObject level = new GameObject("TestLevel");
            TestLevelController controller = level.AddComponent<TestLevelController>();
            Serialize(controller, "titleText", Text("title", level.transform, "", false));
            Serialize(controller, "questionText", Text("question", level.transform, "", false));
            Transform answers = new GameObject("answers").transform;
            // Parenting answers to the level makes it destroyed along with the level. In Visible
            // order it comes after the title and question and before the submit button.
            answers.SetParent(level.transform);
            Serialize(controller, "answersParent", answers);
            // In this scene the submit listener is wired here, straight to SubmitAnswer.
            NewButton("submitButton", level.transform, "Submit", true).onClick.AddListener(controller.SubmitAnswer);
            Serialize(controller, "feedbackText", Text("feedback", level.transform, "", false));
            // The answer prefab has no parent, so it is a root of its own. Because it is inactive,
            // it is neither printed nor matched by click. Its label starts empty and is not
            // localized.
            Button answer = NewButton("answerButton", null, "", false);
            answer.gameObject.SetActive(false);
            Serialize(controller, "answerButtonPrefab", answer);
        };

        // LoadScene only queues the scene. The first frame of this Run builds Login and runs Awake
        // and Start.
        SceneManager.LoadScene("Login");
        Run(FramesPerAction);
        string line;
        // The loop reads until input ends. Each line is echoed after "> " so the output reads as a
        // transcript.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Split with a limit of 2 keeps everything after the first space together, so typed
            // text and labels may contain spaces. For example, "type passwordInput a b" gives
            // words[0] "type", typed[0] "passwordInput" and typed[1] "a b".
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            string[] typed = rest.Split(' ', 2);
            int frames = FramesPerAction;
            // Find only searches visible objects and returns the first match in Visible order. If
            // the object is missing or the action is unknown, control falls through to the help
            // message.
            if (words[0] == "type" && Find<TMP_InputField>(i => i.gameObject.name == typed[0]) is TMP_InputField input)
                input.text = typed.Length > 1 ? typed[1] : "";
            else if (words[0] == "click" && Find<Button>(b => b.gameObject.name == rest || b.GetComponentInChildren<TextMeshProUGUI>()?.text == rest) is Button button)
                button.onClick.Invoke();
            else if (words[0] == "wait" && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                frames += (int)Math.Round(seconds / UnityHost.frameTime);
            else
                Console.WriteLine("nothing to do; actions: type OBJECT TEXT, click TEXT (a button's name or label), wait SECONDS");
            Run(frames);
        }
    }

    /// <summary>
    /// Run prints each visible object's non-empty text, then each input field's content in
    /// brackets, so an empty input still shows as [].
    /// </summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            UnityHost.Frame();
        foreach (GameObject o in UnityHost.Visible)
        {
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            TMP_InputField input = o.GetComponent<TMP_InputField>();
            if (text && text.text != "")
                Console.WriteLine($"  {o.name}: {text.text}");
            if (input)
                Console.WriteLine($"  {o.name}: [{input.text}]");
        }
    }

    /// <summary>
    /// Find returns the first visible component of type T that passes match, or null. The Unity
    /// bool test skips objects that lack T.
    /// </summary>
    static T Find<T>(Func<T, bool> match) where T : Component =>
        UnityHost.Visible.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c && match(c));

    /// <summary>
    /// Tables are read from a Resources folder next to the executable. A missing file throws while
    /// the Login scene is being built.
    /// </summary>
    static TextAsset Table(string name) =>
        new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".xml")));

    /// <summary>
    /// Sets a serialized field as the editor would.
    /// </summary>
    static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A text helper makes a named child holding a TextMeshProUGUI. NewButton uses it for labels,
    /// so a button's label is its first child.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text, bool localize)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        TextMeshProUGUI tmp = o.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        if (localize)
            o.AddComponent<LocalizeText>();
        return tmp;
    }

    static TMP_InputField Input(string name, Transform parent)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        return o.AddComponent<TMP_InputField>();
    }

    static Button NewButton(string name, Transform parent, string label, bool localize)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        Text("button", o.transform, label, localize);
        return o.AddComponent<Button>();
    }
}
