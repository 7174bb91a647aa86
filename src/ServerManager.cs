/*
 * Sends the login screen's account requests and the score updates to the game server as form
 * POSTs, and reduces each answer to a success flag. Each call builds a form holding the login,
 * adds its own field, and runs Send as a coroutine on this persistent object. IsLoginAvailable is
 * the exception: it hands the coroutine back to its caller. A successful login stores the login
 * and loads the Scenarios scene, and UpdateScore posts under that stored login, so it needs a
 * successful login first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class ServerManager : MonoBehaviour
{
    /// <summary>
    /// Only one instance is kept, and it survives scene loads.
    /// </summary>
    public static ServerManager Instance { get; private set; }
    /// <summary>
    /// Set by the login screen; results are shown through its status texts.
    /// </summary>
    public LoginUIManager LoginUIManager { get; set; }
    /// <summary>
    /// The game server's address, set in the scene.
    /// </summary>
    public string serverUrl = "http://localhost:8080";
    // Who logged in, for UpdateScore.
    private string currentLogin;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The request is returned unstarted, so nothing is sent until the caller runs it as a
    /// coroutine.
    /// </summary>
    public IEnumerator IsLoginAvailable(string login, Action<bool> callback)
    {
        return Send("/available", Form(login), callback);
    }

    public void RegisterUser(string login, string password)
    {
        WWWForm form = Form(login);
        form.AddField("password", password);
        // The status is shown through LoginUIManager, so that property must be set before the
        // answer arrives.
        StartCoroutine(Send("/register", form, success =>
            LoginUIManager.LocalizeStatus(success ? "Register_Success" : "Register_Failed")));
    }

    public void LoginUser(string login, string password)
    {
        WWWForm form = Form(login);
        form.AddField("password", password);
        StartCoroutine(Send("/login", form, success =>
        {
            if (!success)
            {
                LoginUIManager.LocalizeStatus("Login_Failed");
                return;
            }
            currentLogin = login;
            SceneManager.LoadScene("Scenarios");
        }));
    }

    public void UpdateScore(int points)
    {
        WWWForm form = Form(currentLogin);
        form.AddField("points", points);
        StartCoroutine(Send("/score", form, success =>
        {
            if (!success) Debug.LogError("Score not saved");
        }));
    }

    private WWWForm Form(string login)
    {
        WWWForm form = new WWWForm();
        form.AddField("login", login);
        return form;
    }

    private IEnumerator Send(string path, WWWForm form, Action<bool> onDone)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(serverUrl + path, form))
        {
            yield return request.SendWebRequest();
            // Any non-success result, whether an error status from the server or a server that
            // cannot be reached, gives false.
            onDone(request.result == UnityWebRequest.Result.Success);
        }
    }
}
