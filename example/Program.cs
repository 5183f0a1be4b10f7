// Plays the engine's part for the game's scripts: builds the scenes, runs frames and passes input on.
// Usage: dotnet run --project example -- <folder for the save and prefs>   (commands on standard input)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument, every run shares the same folder in the temp directory. It is set
        // before Start so anything the scripts write under Application.persistentDataPath lands in
        // the chosen folder.
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "beat-save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Start();
        string strLine;
        while ((strLine = Console.ReadLine()) != null)
        {
            strLine = strLine.Trim();
            // Blank lines and lines starting with # are skipped without being echoed, so script
            // files can hold comments.
            if (strLine.Length == 0 || strLine.StartsWith("#")) continue;
            // The echo comes before running, so each command's output follows its own line.
            Console.WriteLine("> " + strLine);
            Run(strLine);
        }
    }

    /// <summary>Builds the Start scene and builds every scene the game loads later.</summary>
    public static void Start()
    {
        Host.sceneLoaded += BuildScene;
        Host.strScene = "Start";
        BuildScene("Start");
    }

    public static void BuildScene(string strScene)
    {
        // Only the Start scene creates the GPGSMgr and dreamloLeaderBoard objects; later scenes
        // build just their page.
        if (strScene == "Start")
        {
            new GameObject("GPGSMgr").AddComponent<GPGSMgr>();
            new GameObject("dreamloLeaderBoard").AddComponent<dreamloLeaderBoard>();
        }
        // The prefab path is UI/Page plus the scene name; for example, scene "Main" loads
        // UI/PageMain.
        Object.Instantiate(Resources.Load<GameObject>("UI/Page" + strScene));
    }

    public static void Wait(float fSec)
    {
        // Runs fixed 1/30 s frames. For example, 0.5 gives Round(15) = 15 frames, while 0.01 or
        // any negative value gives no frame.
        for (int i = (int)Math.Round(fSec * 30); i > 0; i--) Host.Frame(1f / 30f);
    }

    public static void Run(string strLine)
    {
        string[] strArg = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A line of only spaces splits to nothing, so this index throws; the catch below
            // reports it. Missing arguments fail the same way.
            switch (strArg[0])
            {
                case "wait": Wait(float.Parse(strArg[1], CultureInfo.InvariantCulture)); break;
                case "tap": Host.Tap(); break;
                // Takes a KeyCode name such as "Escape"; the match is case-sensitive.
                case "key": Host.Key(Enum.Parse<KeyCode>(strArg[1])); break;
                case "scene": SceneManager.LoadScene(strArg[1]); break;
                case "show": Show(); break;
                case "click": Click(strArg[1], strArg.Skip(2).ToArray()); break;
                default: Console.WriteLine("unknown command: " + strArg[0]); break;
            }
        }
        catch (Exception e)
        {
            // Click calls through MethodInfo.Invoke, which wraps the method's own exception in
            // TargetInvocationException, so the inner message is printed first. Catching here
            // keeps one bad command from ending the session.
            Console.WriteLine("Exception: " + (e.InnerException ?? e).Message);
        }
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Host.strScene);
        Console.WriteLine("pages: " + string.Join(" > ", UIMgr.listPage.Select(p => p.gameObject.name)));
        // Each open page's own texts behind its name, bottom to top, so the focused page's come last.
        foreach (UIPage page in UIMgr.listPage)
        {
            foreach (Text text in page.GetComponentsInChildren<Text>())
            {
                // Printing a text only under the page that owns it keeps a page nested inside
                // another from having its texts listed twice.
                if (!string.IsNullOrEmpty(text.text) && Owner(text.transform) == page) Console.WriteLine(page.gameObject.name + ": " + text.text);
            }
        }
    }

    /// <summary>
    /// The transform or one of its ancestors must have a UIPage. Otherwise the walk runs past the
    /// root and throws.
    /// </summary>
    static UIPage Owner(Transform t)
    {
        while (t.GetComponent<UIPage>() == null) t = t.parent;
        return t.GetComponent<UIPage>();
    }

    /// <summary>Calls a public method as a button wired in a scene would: on the live active component, or the static one.</summary>
    public static object Click(string strTarget, string[] strArg)
    {
        // Splitting at the last dot lets the type name contain dots, as in
        // "UnityEngine.UI.Text.Foo". A target with no dot makes Substring throw, and Run reports
        // it.
        int nDot = strTarget.LastIndexOf('.');
        string strType = strTarget.Substring(0, nDot), strMethod = strTarget.Substring(nDot + 1);
        // Looks in the game's own assembly (the one holding Info) first, then in the one that
        // defines GameObject.
        Type type = typeof(Info).Assembly.GetType(strType) ?? typeof(GameObject).Assembly.GetType(strType)
            ?? throw new Exception("no type " + strType);
        // Picks the first public method with this name and this number of arguments. Overloads
        // with the same count can't be told apart, and no match makes First throw.
        MethodInfo method = type.GetMethods().First(m => m.Name == strMethod && m.GetParameters().Length == strArg.Length);
        object target = null;
        if (!method.IsStatic)
        {
            // Takes the last object FindObjectsOfType returns; a method on a type with no live
            // object fails here.
            target = Object.FindObjectsOfType(type).LastOrDefault() ?? throw new Exception("no active " + strType);
        }
        ParameterInfo[] param = method.GetParameters();
        object[] arg = new object[strArg.Length];
        for (int i = 0; i < arg.Length; i++)
        {
            Type t = param[i].ParameterType;
            // Enums are parsed by name or number, and everything else through Convert with the
            // invariant culture. For example, "1.5" becomes 1.5f whatever the machine's locale.
            arg[i] = t.IsEnum ? Enum.Parse(t, strArg[i]) : Convert.ChangeType(strArg[i], t, CultureInfo.InvariantCulture);
        }
        object ret = method.Invoke(target, arg);
        // Unity objects are left unprinted; a null result still prints "= " followed by nothing.
        if (method.ReturnType != typeof(void) && ret is not Object) Console.WriteLine("= " + ret);
        return ret;
    }
}
