// Stand-in for the game's server, which can't be had here: a plain HTTP server on the loopback
// address it is given, keeping players (login, password, score) in memory. It prints one line per
// request with its outcome.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;

public class GameServer
{
    class Player
    {
        public string password;
        public int score;
    }

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();

    public GameServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            string login = form["login"] ?? "";
            string path = context.Request.Url.AbsolutePath;
            players.TryGetValue(login, out Player player);
            (int status, string outcome) = path switch
            {
                "/available" => player == null ? (200, "free") : (409, "taken"),
                "/register" => player == null ? Register(login, form["password"]) : (409, "taken"),
                "/login" => player != null && player.password == form["password"] ? (200, "logged in") : (401, "refused"),
                "/score" => player != null ? AddScore(player, int.Parse(form["points"])) : (404, "no such player"),
                _ => (404, "not found"),
            };
            Console.WriteLine($"server: {path} {login}: {outcome}");
            context.Response.StatusCode = status;
            context.Response.Close();
        }
    }

    (int, string) Register(string login, string password)
    {
        players[login] = new Player { password = password };
        return (200, "stored");
    }

    (int, string) AddScore(Player player, int points)
    {
        player.score += points;
        return (200, "score " + player.score);
    }
}
