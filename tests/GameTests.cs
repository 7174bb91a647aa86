/*
 * Drives the example game as a separate process and checks its printed output. Each test builds a
 * script of type, click and wait lines, and Play feeds the whole script through standard input.
 * Screen keeps only the text after the last "\n> " prompt, so asserts on it see the final state,
 * while asserts on the full output also match anything printed earlier. The shared scripts build
 * on each other: register, then log in, then open a situation.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Each test plays the built example as a player would: a few lines on standard input, then reads
/// what it printed.
/// </summary>
public class GameTests
{
    const string Register = "type loginInput jan kowalski\ntype passwordInput secret123\ntype passwordConfirmInput secret123\nclick registerButton\n";
    /// <summary>
    /// The login is typed in capitals while registration used lower case, and the later tests still
    /// expect to reach the scenarios, so they rely on login matching that ignores case.
    /// </summary>
    const string LogIn = Register + "type loginPanelInput JAN KOWALSKI\ntype passwordLoginPanelInput secret123\nclick loginButton\n";
    const string OpenFire = LogIn + "click Fire in the kitchen\n";
    // The second situation is queued 10 s after the first.
    const string OpenFainting = "wait 10\n" + LogIn + "click Someone fainted\n";

    /// <summary>
    /// Each call starts a fresh process, so nothing carries over between calls, not even within one
    /// test.
    /// </summary>
    static string Play(string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using Process game = Process.Start(start);
        game.StandardInput.Write(input);
        // Closing standard input ends the script, which lets the game finish on its own instead of
        // waiting for more lines.
        game.StandardInput.Close();
        // Output is read to the end before waiting, because the child can block on a full output
        // pipe and never exit if the parent waits first.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    /// <summary>
    /// What the screen shows after the last action.
    /// </summary>
    static string Screen(string output) => output.Substring(output.LastIndexOf("\n> "));

    [Fact]
    public void Register_StoresThePlayer()
    {
        string output = Play(Register);
        Assert.Contains("server: /register Jan Kowalski: stored", output);
        Assert.Contains("statusText: Registered, you can log in", Screen(output));
    }

    [Fact]
    public void LogIn_OpensTheScenarios()
    {
        string screen = Screen(Play(LogIn));
        Assert.Contains("header: Choose a situation", screen);
        Assert.Contains("title: Fire in the kitchen", screen);
    }

    [Fact]
    public void LanguageButton_RetranslatesStatusLabelsAndCards()
    {
        // The Substring drops the Register prefix from LogIn, so the language is switched to
        // Polish after registering but before logging in, then switched back to English at the
        // end.
        string output = Play(Register + "click Polski\n" + LogIn.Substring(Register.Length) + "click English\n");
        Assert.Contains("statusText: Zarejestrowano, możesz się zalogować", output);
        Assert.Contains("button: Zaloguj", output);
        Assert.Contains("title: Pożar w kuchni", output);
        Assert.Contains("title: Fire in the kitchen", Screen(output));
    }

    [Fact]
    public void Cards_ShowAtMostThree()
    {
        // After a 40 second wait, the final screen must show exactly three lines that start with
        // the card title prefix.
        string screen = Screen(Play("wait 40\n" + LogIn));
        Assert.Equal(3, screen.Split('\n').Count(line => line.StartsWith("  title: ")));
    }

    [Fact]
    public void Card_OpensItsOwnLevel_WhenMoreAreQueued()
    {
        string screen = Screen(Play(LogIn + "wait 15\nclick Fire in the kitchen\n"));
        Assert.Contains("title: Fire in the kitchen", screen);
        Assert.Contains("answerInput: []", screen);
    }

    [Fact]
    public void TextLevel_RightAnswerScores()
    {
        // The answer is typed with spaces around it, so a correct result means the game trims the
        // answer before comparing it.
        string output = Play(OpenFire + "type answerInput  112 \nclick Submit\n");
        Assert.Contains("sound: Correct", output);
        Assert.Contains("server: /score Jan Kowalski: score 5", output);
        Assert.Contains("feedback: Correct, well done! Points: 5", Screen(output));
    }

    [Fact]
    public void TextLevel_WrongTriesCostThree_DownToOne()
    {
        // The first two submits are both wrong, and the second one resends 998 because the field
        // is unchanged. The score then goes 5 − 3 − 3 = −1, which is raised to the floor of 1.
        string output = Play(OpenFire + "type answerInput 998\nclick Submit\nclick Submit\ntype answerInput 112\nclick Submit\n");
        Assert.Contains("feedback: Incorrect, try again", output);
        Assert.Contains("sound: Wrong", output);
        Assert.Contains("feedback: Correct, well done! Points: 1", Screen(output));
    }

    [Fact]
    public void TestLevel_RightChoiceScores()
    {
        string output = Play(OpenFainting + "click Put him in the recovery position and call 112\nclick Submit\n");
        Assert.Contains("sound: Correct", output);
        Assert.Contains("server: /score Jan Kowalski: score 10", output);
        Assert.Contains("feedback: Correct, well done! Points: 10", Screen(output));
    }

    [Fact]
    public void TestLevel_SubmitWithoutChoice_ThenWrongChoice()
    {
        // Submitting with nothing chosen must play the wrong sound and ask for a choice.
        string output = Play(OpenFainting + "click Submit\n");
        Assert.Contains("sound: Wrong", output);
        Assert.Contains("feedback: Please choose an answer", Screen(output));
        // This starts a new process. Two wrong choices followed by the right one give 10 − 3 − 3 =
        // 4 points.
        output = Play(OpenFainting + "click Walk away\nclick Submit\nclick Pour water on his face\nclick Submit\nclick Put him in the recovery position and call 112\nclick Submit\n");
        Assert.Contains("feedback: Incorrect, try again", output);
        Assert.Contains("feedback: Correct, well done! Points: 4", Screen(output));
    }

    [Theory]
    [InlineData("type passwordInput secret123\ntype passwordConfirmInput secret123\nclick registerButton\n", "statusText: Enter a login")]
    [InlineData("type loginInput ala\ntype passwordInput short\ntype passwordConfirmInput other\nclick registerButton\n", "statusText: The password needs at least 8 characters")]
    [InlineData("type loginInput ala\ntype passwordInput secret123\ntype passwordConfirmInput secret124\nclick registerButton\n", "statusText: The passwords don't match")]
    [InlineData(Register + "type loginInput JAN KOWALSKI\nclick registerButton\n", "statusText: This login is taken")]
    [InlineData("click loginButton\n", "statusText2: Enter your login")]
    [InlineData("type loginPanelInput ala\nclick loginButton\n", "statusText2: Enter your password")]
    [InlineData(Register + "type loginPanelInput jan kowalski\ntype passwordLoginPanelInput secret124\nclick loginButton\n", "statusText2: Wrong login or password")]
    public void LoginScreen_RefusesWithStatus(string input, string status)
    {
        string output = Play(input);
        // The status is checked only on the final screen. Besides the expected refusal, the "login
        // taken" case also contains one successful registration.
        Assert.Contains(status, Screen(output));
        // A refused registration never reaches the server.
        Assert.Equal(input.StartsWith(Register) ? 1 : 0, output.Split('\n').Count(line => line.StartsWith("server: /register")));
    }

    [Fact]
    public void UnknownKey_ShowsAsItself()
    {
        // A label with no translation entry is expected to be shown as its own key text.
        Assert.Contains("button: Polski", Screen(Play("click Polski\n")));
    }
}
