using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: registers the scenes and prefabs, loads MenuScene, then runs the
/// typed commands (see README.md) against the engine stand-in.
/// </summary>
public class GamePlayer
{
    readonly string prefsFile;
    readonly int? seed;
    readonly bool verbose;
    readonly TextWriter output;

    /// <summary>
    /// Output falls back to Console.Out when none is given.
    /// </summary>
    public GamePlayer(string prefsFile, int? seed = null, bool verbose = false, TextWriter output = null)
    {
        this.prefsFile = prefsFile;
        this.seed = seed;
        this.verbose = verbose;
        this.output = output ?? Console.Out;
    }

    /// <summary>
    /// The engine is reset before any state is set. The seed is applied before the first scene can
    /// draw random numbers. Prefabs and all three scenes are registered before MenuScene loads,
    /// because the scene builders use the prefabs and any scene can be loaded by name once the menu
    /// runs.
    /// </summary>
    public void Start()
    {
        EngineLoop.Reset(typeof(GameManager).Assembly);
        EngineLoop.Out = output;
        EngineLoop.Verbose = verbose;
        Application.dataPath = FindAssets();
        PlayerPrefs.Open(prefsFile);
        // Without a seed the random state is left untouched.
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Screen.fullScreen = false;
        Cursor.visible = true;
        Prefabs.Register();
        EngineLoop.RegisterScene("MenuScene", MenuScene.Create);
        EngineLoop.RegisterScene("GameMap", MapScene.Create);
        EngineLoop.RegisterScene("GameScene", BattleScene.Create);
        EngineLoop.LoadFirstScene("MenuScene");
    }

    /// <summary>The Assets folder of this checkout: Application.dataPath.</summary>
    static string FindAssets()
    {
        // The search starts in the working directory, then in the executable's folder, and walks
        // up to the root. The first folder holding Assets/Resources wins, and if none does, the
        // player cannot start.
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources")))
                {
                    return Path.Combine(dir.FullName, "Assets");
                }
            }
        }
        throw new DirectoryNotFoundException("Assets/Resources");
    }

    /// <summary>Runs one command line; false once the game has quit.</summary>
    public bool Execute(string line)
    {
        // Words are split on runs of spaces. A blank line, or one starting with #, does nothing
        // but report whether the game has quit.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return !EngineLoop.QuitRequested;
        }
        // The arguments are rejoined with single spaces, so an object name with two spaces in a
        // row cannot be reached.
        string rest = string.Join(" ", words.Skip(1));
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Invariant culture, so "0.5" parses the same on every locale.
                    EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "enter":
                case "exit":
                case "down":
                case "up":
                case "click":
                    Pointer(words[0], words.Skip(1).ToArray());
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(rest));
                    // Two frames run after the press so frame-driven scripts get a chance to see
                    // it.
                    EngineLoop.Run(2 * EngineLoop.FrameTime);
                    break;
                case "mouse":
                    Input.PressMouseButton(int.Parse(rest));
                    EngineLoop.Run(2 * EngineLoop.FrameTime);
                    break;
                case "slider":
                    // The last word is the value. Everything before it is the object path, spaces
                    // allowed.
                    Find(string.Join(" ", words.Skip(1).SkipLast(1))).GetComponent<Slider>().value =
                        float.Parse(words.Last(), CultureInfo.InvariantCulture);
                    break;
                case "show":
                    // With no argument, every root object is listed.
                    foreach (GameObject root in rest.Length == 0 ? EngineLoop.Roots() : new[] { Find(rest) })
                    {
                        Show(root, 0);
                    }
                    break;
                case "prefs":
                    foreach (var pair in PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal))
                    {
                        // The first two characters of each stored value are dropped. A value
                        // shorter than that throws an ArgumentException, which is reported as a
                        // bad command.
                        output.WriteLine(pair.Key + " = " + pair.Value.Substring(2));
                    }
                    break;
                case "scene":
                    output.WriteLine(EngineLoop.CurrentScene);
                    break;
                case "menu":
                    // The menu path must match exactly, spaces included.
                    MethodInfo item = EngineLoop.FindMenuItems().FirstOrDefault(m => m.GetCustomAttribute<UnityEditor.MenuItem>().menuItem == rest);
                    if (item == null)
                    {
                        output.WriteLine("no menu item '" + rest + "'; there are: " +
                            string.Join(", ", EngineLoop.FindMenuItems().Select(m => m.GetCustomAttribute<UnityEditor.MenuItem>().menuItem)));
                    }
                    else
                    {
                        EngineLoop.Call(() => item.Invoke(null, null));
                    }
                    break;
                case "quit":
                    EngineLoop.QuitRequested = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is NullReferenceException)
        {
            output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
        return !EngineLoop.QuitRequested;
    }

    /// <summary>A path of names from a root object, or tile:x,y,z for a board tile.</summary>
    public static GameObject Find(string path)
    {
        GameObject found = null;
        if (path.StartsWith("tile:"))
        {
            // Coordinates are comma separated, in invariant culture, for example tile:1,0,-1.
            float[] c = path.Substring(5).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            // With no tile manager, or no tile at that spot, the lookup ends as not found.
            found = TilesManager.Instance ? TilesManager.Instance.GetTile(new Vector3(c[0], c[1], c[2]))?.gameObject : null;
        }
        else
        {
            // Names are split on '/', so a name containing '/' cannot be reached.
            string[] names = path.Split('/');
            found = Pick(EngineLoop.Roots(), names[0]);
            for (int i = 1; i < names.Length && found != null; i++)
            {
                // Each step looks only at direct children.
                found = Pick(found.transform.Cast<Transform>().Select(t => t.gameObject), names[i]);
            }
        }
        if (found == null)
        {
            // Execute catches this and reports it as a bad command.
            throw new ArgumentException("no object " + path);
        }
        return found;
    }

    /// <summary>
    /// Among objects with the same name, an active one wins; otherwise the first inactive one is
    /// taken.
    /// </summary>
    static GameObject Pick(System.Collections.Generic.IEnumerable<GameObject> objects, string name) =>
        objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    void Pointer(string kind, string[] args)
    {
        Vector3? at = null;
        // A click may end with two numbers giving the world point hit: "click Board 1.5 2" hits
        // (1.5, 2, 0) on Board. More than two words are needed, so a name is always left over.
        if (kind == "click" && args.Length > 2 && float.TryParse(args[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(args[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            at = new Vector3(x, y, 0);
            args = args.SkipLast(2).ToArray();
        }
        GameObject go = Find(string.Join(" ", args));
        // Inactive objects get no events, only a note.
        if (!go.activeInHierarchy)
        {
            output.WriteLine(go.name + " is not active");
            return;
        }
        // The mouse position is put on the object first, for handlers that read it.
        Input.mousePosition = go.transform.position;
        PointerEventData data = new PointerEventData
        {
            pointerCurrentRaycast = new RaycastResult { worldPosition = at ?? go.transform.position },
        };
        // Any kind not named here maps to OnMouseUp. Execute passes only "up" through that path.
        string message = kind == "enter" ? "OnMouseEnter" : kind == "exit" ? "OnMouseExit" : kind == "click" ? "OnMouseUpAsButton" : kind == "down" ? "OnMouseDown" : "OnMouseUp";
        // OnMouse messages go to the object's own scripts only, never to its parents.
        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
        {
            EngineLoop.Send(b, message);
        }
        for (GameObject target = go; target != null; target = target.transform.parent?.gameObject)
        {
            IEventSystemHandler[] handlers = target.GetComponents<IEventSystemHandler>();
            bool handled = false;
            foreach (IEventSystemHandler h in handlers)
            {
                switch (kind)
                {
                    case "enter" when h is IPointerEnterHandler e:
                        EngineLoop.Call(() => e.OnPointerEnter(data));
                        handled = true;
                        break;
                    case "exit" when h is IPointerExitHandler e:
                        EngineLoop.Call(() => e.OnPointerExit(data));
                        handled = true;
                        break;
                    case "down" when h is IPointerDownHandler e:
                        EngineLoop.Call(() => e.OnPointerDown(data));
                        handled = true;
                        break;
                    case "up" when h is IPointerUpHandler e:
                        EngineLoop.Call(() => e.OnPointerUp(data));
                        handled = true;
                        break;
                    case "click" when h is IPointerClickHandler e:
                        EngineLoop.Call(() => e.OnPointerClick(data));
                        handled = true;
                        break;
                }
            }
            // Enter and exit reach every object under the pointer, the parents too; the other
            // events go to the first object that handles them.
            if (handled && kind != "enter" && kind != "exit")
            {
                break;
            }
        }
    }

    /// <summary>
    /// Inactive objects and their whole subtrees are left out.
    /// </summary>
    void Show(GameObject go, int depth)
    {
        if (!go.activeSelf)
        {
            return;
        }
        output.WriteLine(new string(' ', 2 * depth) + go.name + Describe(go));
        // Describe sums up tiles, heroes, enemies, life bars and traps on one line, so their
        // children are not listed.
        if (go.GetComponent<Tile>() || go.GetComponent<Cheer>() || go.GetComponent<Enemy>() || go.GetComponent<Hp>() || go.GetComponent<BaseTrap>())
        {
            return;
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, depth + 1);
        }
    }

    static string Describe(GameObject go)
    {
        string s = string.Empty;
        // Each recognised component adds one fragment, in component order. Other components add
        // nothing.
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text t:
                    s += " \"" + t.text?.Replace("\n", "\\n") + "\"";
                    break;
                // Only see-through images report their alpha.
                case Image i when i.color.a < 1:
                    s += " alpha=" + i.color.a.ToString("0.##", CultureInfo.InvariantCulture);
                    break;
                case CanvasGroup g:
                    s += " alpha=" + g.alpha.ToString("0.##", CultureInfo.InvariantCulture);
                    break;
                case Button b:
                    s += b.interactable ? " [button]" : " [button: not interactable]";
                    break;
                case Slider slider:
                    s += " value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
                    break;
                case Tile tile:
                    s += " " + tile.x + "," + tile.y + "," + tile.z;
                    s += tile.current ? " " + (tile.HasCheer ? "hero " : tile.HasEnemy ? "enemy " : "") + tile.current.name : "";
                    s += tile.HasTrap && tile.trap ? " trap " + tile.trap.trapName : "";
                    s += (tile.greenTip.gameObject.activeSelf ? " [move]" : "") + (tile.orangerTip.gameObject.activeSelf ? " [attack]" : "") +
                         (tile.yellowTip.gameObject.activeSelf ? " [place]" : "");
                    break;
                case Cheer hero:
                    s += " " + hero.cheerName + " life " + hero.currentHp + "/" + hero.maxHp + " attack " + hero.attack + States(hero.Imprisonment, hero.NoSkill, hero.Stop) +
                         " skills " + string.Join(",", hero.SkillLists.Select((k, i) => k.skillName + (i < hero.usedSkills.Count && hero.usedSkills[i] ? "(used)" : "")));
                    break;
                case Enemy enemy:
                    s += " " + enemy.enemyName + " life " + enemy.currentHp + "/" + enemy.maxHp + " attack " + enemy.demage + " priority " + enemy.priority +
                         States(enemy.Imprisonment, enemy.NoSkill, enemy.Stop) + (enemy.currentTile ? " at " + enemy.currentTile.x + "," + enemy.currentTile.y + "," + enemy.currentTile.z : "");
                    break;
                case GameManager game:
                    s += " difficulty " + game.CurrentDifficult + ", events left " + game.thingList.Count;
                    break;
                case Rigidbody2D body:
                    s += " at " + go.transform.position + " velocity " + body.velocity;
                    break;
                case BaseTrap trap:
                    s += " " + trap.trapName + " turns " + trap.SaveTurnNum + " damage " + trap.Demage;
                    break;
            }
        }
        return s;
    }

    static string States(bool imprisonment, bool noSkill, bool stop) =>
        (imprisonment ? " [imprisonment]" : "") + (noSkill ? " [no skill]" : "") + (stop ? " [stop]" : "");
}
