// The engine's part for the player: reads commands, clicks, types, runs frames and shows the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;

public static class Game
{
    /// <summary>
    /// One simulated frame lasts a thirtieth of a second. Wait converts seconds to frames at the
    /// same rate of 30.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so a dot is the decimal separator
    /// whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Every Say line is written here. Until Start sets a writer, TextWriter.Null discards the
    /// output.
    /// </summary>
    static TextWriter output = TextWriter.Null;
    /// <summary>
    /// Holds the extra clients added by join, keyed by the name given to join. The as and leave
    /// commands look them up here, and Start empties the table.
    /// </summary>
    static readonly Dictionary<string, RemoteClient> peers = new Dictionary<string, RemoteClient>();

    // Windows that `show` reports as open when active in the hierarchy
    static readonly string[] Windows = {
        "NameAlert", "LobbyPanel", "QuitGameButton", "LoadingScreen", "SelectPlayerWindow", "TextInputWindow",
        "AnnouncementPopUp", "AnnouncementTextWindow", "CardDisplay", "SnitchVoteWindow", "RaceVoteWindow",
        "PyramidControls", "PyramidDrinkCounter", "EventResultsScreen", "EventLogWindow", "SnitchingWindow",
        "KingRulesWindow", "BasicRulesWindow", "GameOverScreen", "SlapButton", "WaterfallWindow", "BasicUI",
        "DealCardsButton" };
    /// <summary>
    /// Show reports objects with these tags as cards, by face-up state and name, and not by sprite
    /// path.
    /// </summary>
    static readonly string[] CardTags = { "Card", "RaceCard", "PyramidCard" };

    // A fresh game at the main menu
    public static void Start(TextWriter writer)
    {
        // The old world is torn down before networking is shut down. The writer is set before
        // Initialize, so anything logged by the initialization methods it calls reaches the new
        // output.
        Engine.Reset();
        NetworkServer.Shutdown();
        NetworkClient.Shutdown();
        peers.Clear();
        output = writer;
        Engine.Output = writer;
        Engine.Initialize(typeof(PlayerManager).Assembly, typeof(NetworkServer).Assembly);
        Scenes.Register();
        // The Frame that follows runs the first frame, in which Engine.RunFrame handles pending
        // scene loads before waking objects.
        SceneManager.LoadScene("MainMenu");
        Frame();
    }

    // One command, then one frame (wait runs its own)
    public static void Run(string line)
    {
        if (line == null) return;
        line = line.Trim();
        // Blank lines and lines starting with # return early and run no frame.
        if (line.Length == 0 || line.StartsWith("#")) return;
        // Pop splits off the first word and leaves the rest in line. For "drag Card 1.5 -2", cmd
        // becomes "drag", and the drag case then pops "Card", 1.5 and -2.
        string cmd = Pop(ref line);
        bool frame = true;
        try
        {
            switch (cmd)
            {
                // The text is the rest of the line as it stands, spaces included, so "type
                // NameInput Ann Lee" types "Ann Lee".
                case "type": TypeInto(Pop(ref line), line); break;
                case "click": Click(line.Trim()); break;
                // Arguments are evaluated left to right, so the first number is x. A missing or
                // malformed number makes Num throw, and the catch below reports it.
                case "clickat": ClickAt(Num(Pop(ref line)), Num(Pop(ref line))); break;
                case "drag": Drag(Pop(ref line), Num(Pop(ref line)), Num(Pop(ref line))); break;
                // wait has already run its frames, so it clears frame and no extra frame follows.
                case "wait": Wait(Num(Pop(ref line))); frame = false; break;
                case "show": Show(); break;
                case "players": Players(); break;
                case "join": Join(line.Trim()); break;
                // As splits what follows the peer and method names according to that method's
                // parameters.
                case "as": As(Pop(ref line), Pop(ref line), line); break;
                case "leave": Leave(line.Trim()); break;
                default: Say($"unknown command: {cmd}"); break;
            }
        }
        catch (Exception e) { Report(cmd, e); }
        if (frame) Frame();
    }

    // The topmost active object of that name (lowest z, then the last found), or null
    public static GameObject Find(string name) =>
        Topmost(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == name).Select(t => t.gameObject));

    // ---- commands

    static void TypeInto(string name, string text)
    {
        // Find picks the topmost of several objects that share the name.
        var go = Find(name);
        var field = go != null ? go.GetComponent<InputField>() : null;
        if (field == null) { Say($"no input field named {name}"); return; }
        field.text = text;
        // The text is assigned and then onEndEdit is fired with it, as when a user finishes
        // editing, so listeners that act only at the end of an edit receive the value.
        field.onEndEdit.Invoke(text);
    }

    /// <summary>
    /// The target is resolved first by exact object name, then by a Button whose child Text equals
    /// the name. An interactable Button is invoked; anything else gets OnMouseDown on its scripts.
    /// </summary>
    static void Click(string name)
    {
        var go = Find(name);
        if (go == null) // a Button whose label says it
            go = Topmost(UnityEngine.Object.FindObjectsOfType<Button>()
                .Where(b => { var t = b.GetComponentInChildren<Text>(); return t != null && t.text == name; })
                .Select(b => b.gameObject));
        if (go == null) { Say($"nothing named {name}"); return; }
        var button = go.GetComponent<Button>();
        // A Button that is not interactable falls through to the OnMouseDown scripts. It is
        // reported as not interactable only when none of its scripts has that method.
        if (button != null && button.interactable) { button.onClick.Invoke(); return; }
        if (!Mouse(go, go.transform.position, "OnMouseDown"))
            Say(button != null ? $"{name} is not interactable" : $"{name} does not react to clicks");
    }

    static void ClickAt(float x, float y)
    {
        // A ray with zero direction returns the 2D collider that contains the point, and hit
        // converts to false when there is none.
        var hit = Physics2D.Raycast(new Vector2(x, y), Vector2.zero);
        if (!hit || hit.collider == null) { Say($"nothing at ({F(x)}, {F(y)})"); return; }
        Mouse(hit.collider.gameObject, new Vector3(x, y, 0), "OnMouseDown");
    }

    static void Drag(string name, float x, float y)
    {
        var go = Find(name);
        if (go == null) { Say($"nothing named {name}"); return; }
        // The target point becomes the mouse position, which the object's OnMouseDrag scripts read
        // from Input.
        if (!Mouse(go, new Vector3(x, y, 0), "OnMouseDrag")) Say($"{name} cannot be dragged");
    }

    static void Wait(float seconds)
    {
        // Seconds are rounded to frames with a floor of one. For example, 0.5 gives 15 frames, and
        // 0.01 rounds 0.3 to 0, which is raised to 1.
        int frames = Math.Max(1, (int)Math.Round(seconds * 30));
        for (int i = 0; i < frames; i++) Frame();
    }

    static void Show()
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            Say($"{Path(t.transform)}: {Flat(t.text)}");
        foreach (var i in UnityEngine.Object.FindObjectsOfType<Image>())
            if (i.sprite != null) Say($"{Path(i.transform)} [{i.sprite.name}]");
        int faceDown = 0;
        foreach (var r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            var go = r.gameObject;
            // Card-tagged objects are printed by name and position only when a Selectable marks
            // them face up. The rest, including cards without a Selectable, are only counted.
            if (CardTags.Contains(go.tag))
            {
                var s = go.GetComponent<Selectable>();
                if (s != null && s.faceUp) Say($"card {go.name} at {P(go.transform.position)}");
                else faceDown++;
            }
            else if (r.sprite != null) Say($"{Path(r.transform)} [{r.sprite.name}] at {P(go.transform.position)}");
        }
        if (faceDown > 0) Say($"face-down cards: {faceDown}");
        // Windows are listed in the fixed order of Windows, keeping those whose name matches any
        // object found in the scan.
        var active = new HashSet<string>(UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name));
        Say("windows open: " + string.Join(", ", Windows.Where(active.Contains)));
        var cams = Camera.allCameras.Select(c => c.gameObject.name).ToArray();
        Say("camera: " + (cams.Length > 0 ? string.Join(", ", cams) : "none"));
    }

    static void Players()
    {
        var lobby = UnityEngine.Object.FindObjectOfType<UILobby>();
        if (lobby == null) { Say("no lobby"); return; }
        var lady = UnityEngine.Object.FindObjectOfType<TheLadyScript>();
        int i = 0;
        // The position in playerList is compared with TheLadyScript.playerTurn, so the turn marker
        // assumes that the turn indexes players in list order.
        foreach (PlayerData p in lobby.playerList)
        {
            string line = $"{p.playerName} netId {p.playerId} ready {(p.isReady ? "yes" : "no")}"
                + $" lady {(p.isLady ? "yes " + Or(p.placeholderQ) : "no")} slapper cards {Or(p.placeholder8)}";
            if (lady != null && lady.playerTurn == i) line += " <- turn";
            Say(line);
            i++;
        }
        if (i == 0) Say("no players");
    }

    static void Join(string name)
    {
        if (name.Length == 0) { Say("join needs a name"); return; }
        // A name that already has a live player is refused. A name whose earlier connection has
        // lost its player is disconnected and connected again below.
        if (peers.ContainsKey(name) && PlayerOf(peers[name]) != null) { Say($"{name} has already joined"); return; }
        if (peers.TryGetValue(name, out var earlier)) earlier.Disconnect();
        var client = RemoteClient.Connect();
        if (client == null) { Say($"{name} could not connect"); return; }
        peers[name] = client;
        var pm = PlayerOf(client);
        if (pm == null) { Say($"{name} has no player"); return; }
        // The new client's own player sends CmdJoinGame with the lobby and the chosen name.
        client.Send(pm, "CmdJoinGame", UnityEngine.Object.FindObjectOfType<UILobby>(), name);
    }

    static void As(string name, string cmd, string rest)
    {
        if (!peers.TryGetValue(name, out var client)) { Say($"no peer named {name}"); return; }
        var pm = PlayerOf(client);
        if (pm == null) { Say($"{name} has no player"); return; }
        // The command is found by name at any access level. An overloaded name makes GetMethod
        // throw AmbiguousMatchException, and Run reports that exception.
        var method = typeof(PlayerManager).GetMethod(cmd, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method == null) { Say($"no command {cmd}"); return; }
        var ps = method.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            var type = ps[i].ParameterType;
            // A trailing string parameter takes all the remaining text, trimmed, so a final
            // message may contain spaces. The loop ends there.
            if (i == ps.Length - 1 && type == typeof(string)) { args[i] = rest.Trim(); break; }
            string token = Pop(ref rest);
            // An empty token means the arguments ran out, and the method's full signature is
            // printed as help.
            if (token.Length == 0) { Say($"{cmd} needs {ps.Length} argument(s): {string.Join(", ", ps.Select(p => p.ParameterType.Name + " " + p.Name))}"); return; }
            object value = Arg(token, type);
            if (value == null) { Say($"cannot use {token} as {type.Name} for {cmd}"); return; }
            args[i] = value;
        }
        client.Send(pm, cmd, args);
    }

    static void Leave(string name)
    {
        if (!peers.TryGetValue(name, out var client)) { Say($"no peer named {name}"); return; }
        // The name is freed first. CmdDisconnectGame(false) is sent only while the client still
        // has a player, and the connection is closed in both cases.
        peers.Remove(name);
        var pm = PlayerOf(client);
        if (pm != null) client.Send(pm, "CmdDisconnectGame", false);
        client.Disconnect();
    }

    // ---- helpers

    static void Frame()
    {
        // An exception thrown during a frame is reported instead of propagating, so the input loop
        // keeps going.
        try { Engine.RunFrame(FrameTime); }
        catch (Exception e) { Report("frame", e); }
    }

    // Calls the named mouse message on each script of the object with the mouse there and down; false if none has it
    static bool Mouse(GameObject go, Vector3 at, string message)
    {
        bool any = false;
        Input.mousePosition = at;
        // Scripts that read Input during the call see button 0 held at the point. The finally
        // releases the button even if something throws.
        Input.SetMouseButton(0, true);
        try
        {
            foreach (var script in go.GetComponents<MonoBehaviour>())
            {
                if (script == null) continue;
                MethodInfo m = null;
                // The search walks up the base types with DeclaredOnly, so a private parameterless
                // handler declared in a base class is found too.
                for (var t = script.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (m == null) continue;
                any = true;
                // Each script's exception is unwrapped and reported, and the remaining scripts are
                // still called.
                try { m.Invoke(script, null); }
                catch (TargetInvocationException e) { Report($"{script.GetType().Name}.{message}", e.InnerException ?? e); }
            }
        }
        finally { Input.SetMouseButton(0, false); }
        return any;
    }

    // Of several objects, the topmost: lowest z, then the last one
    static GameObject Topmost(IEnumerable<GameObject> objects)
    {
        GameObject best = null;
        float z = float.MaxValue;
        foreach (var go in objects)
        {
            float gz = go.transform.position.z;
            // The first object is always taken. Because of <=, a later object with equal z
            // replaces an earlier one: for z values 0, -1 and -1, the third object wins.
            if (best == null || gz <= z) { best = go; z = gz; }
        }
        return best;
    }

    static PlayerManager PlayerOf(RemoteClient client)
    {
        // A client without a connection, or a connection without an identity, gives null, and
        // callers report that the peer has no player.
        var id = client.connection != null ? client.connection.identity : null;
        return id != null ? id.GetComponent<PlayerManager>() : null;
    }

    // An argument of a Command from its text, or null if it doesn't fit
    static object Arg(string token, System.Type type)
    {
        // An @ prefix forces a name lookup for uint parameters, so "@5" looks for a player or
        // object named "5" instead of using id 5.
        bool at = token.StartsWith("@");
        string name = at ? token.Substring(1) : token;
        if (type == typeof(uint))
        {
            // A uint is resolved in this order: a plain number, then the id of a lobby player with
            // that name, then the netId of the topmost networked object with that name.
            if (!at && uint.TryParse(token, NumberStyles.Integer, Inv, out var u)) return u;
            var lobby = UnityEngine.Object.FindObjectOfType<UILobby>();
            if (lobby != null)
                foreach (PlayerData p in lobby.playerList)
                    if (p.playerName == name) return p.playerId;
            var go = Topmost(UnityEngine.Object.FindObjectsOfType<NetworkIdentity>().Where(n => n.gameObject.name == name).Select(n => n.gameObject));
            return go != null ? (object)go.GetComponent<NetworkIdentity>().netId : null;
        }
        if (type == typeof(int)) return int.TryParse(token, NumberStyles.Integer, Inv, out var n) ? n : null;
        if (type == typeof(float)) return float.TryParse(token, NumberStyles.Float, Inv, out var f) ? f : null;
        if (type == typeof(bool)) return bool.TryParse(token, out var b) ? b : null;
        if (type == typeof(string)) return token;
        if (type == typeof(Vector3))
        {
            // Components are separated by commas without spaces, because Pop splits on spaces.
            // "1,2" gives (1, 2, 0), and "1,2,3,4" gives null.
            var parts = token.Split(',');
            var v = new float[3];
            if (parts.Length < 2 || parts.Length > 3) return null;
            for (int i = 0; i < parts.Length; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, Inv, out v[i])) return null;
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(GameObject)) { return Find(name); }
        if (typeof(Component).IsAssignableFrom(type))
        {
            var go = Find(name);
            // When the named object has no component of the type, the result is null and As
            // reports the token as unusable.
            if (go != null) return go.GetComponents<Component>().FirstOrDefault(c => type.IsInstanceOfType(c));
            // else any active one of that type
            var all = typeof(UnityEngine.Object).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == "FindObjectOfType" && m.IsGenericMethod && m.GetParameters().Length == 0);
            // The type is known only at run time, so the generic FindObjectOfType<T>() is closed
            // over it through reflection.
            return all.MakeGenericMethod(type).Invoke(null, null);
        }
        return null;
    }

    // First word of s; s keeps the rest after the one space
    static string Pop(ref string s)
    {
        // Only spaces are trimmed. Pop on "a  b" returns "a" and leaves " b", and the next Pop
        // trims that to "b".
        s = s.TrimStart(' ');
        int i = s.IndexOf(' ');
        string word = i < 0 ? s : s.Substring(0, i);
        s = i < 0 ? "" : s.Substring(i + 1);
        return word;
    }

    static float Num(string s)
    {
        if (!float.TryParse(s, NumberStyles.Float, Inv, out var f)) throw new FormatException($"not a number: '{s}'");
        return f;
    }

    static string Path(Transform t)
    {
        var names = new List<string>();
        // Names are collected from the object up to the root and then reversed, giving a
        // root-first path such as Canvas/LobbyPanel/Title.
        for (; t != null; t = t.parent) names.Add(t.gameObject.name);
        names.Reverse();
        return string.Join("/", names);
    }

    /// <summary>
    /// "\r\n" is replaced before "\n", so a Windows line break becomes a single \n escape with no
    /// stray carriage return.
    /// </summary>
    static string Flat(string s) => (s ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n");
    static string Or(string s) => string.IsNullOrEmpty(s) ? "-" : s;
    /// <summary>
    /// At most two decimals are printed, so 2 prints "2" and 1.234 prints "1.23".
    /// </summary>
    static string F(float f) => f.ToString("0.##", Inv);
    static string P(Vector3 v) => $"({F(v.x)}, {F(v.y)})";
    static void Say(string line) => output.WriteLine(line);

    static void Report(string where, Exception e)
    {
        // Only the first stack frame is appended, which keeps each error to one output line.
        var top = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
        Say($"error in {where}: {e.GetType().Name}: {e.Message}" + (string.IsNullOrEmpty(top) ? "" : $" ({top})"));
    }
}
