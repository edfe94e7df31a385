// Stand-in for the Unity player: builds the scene, runs the frames and carries out the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using NW.GameFacde;
using PELDENOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Host
    {
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;

        // The scene the scripts expect, then its first frame.
        public static void Start()
        {
            new GameObject("Canvas", typeof(RectTransform));
            new GameObject("Sun", typeof(Light)).transform.rotation = Quaternion.Euler(50, -30, 0);
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 1, -10);
            cam.AddComponent<Camera>();
            cam.AddComponent<EnableCameraDepthInForward>();
            new GameObject("EventSystem", typeof(EventSystem));
            var root = new GameObject("GameRoot");
            root.AddComponent<Facde>();
            root.AddComponent<GameRoot>();
            EngineHost.Frame();
        }

        // One command, then one frame.
        public static void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || EngineHost.Quitting) return;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line[..sp], arg = sp < 0 ? "" : line[(sp + 1)..].Trim();
            switch (cmd)
            {
                case "click": Click(arg); break;
                case "set": Set(arg); break;
                case "wait": Wait(arg); break;
                case "dump": Dump(arg.Trim('/')); break;
                case "add": Add(arg); break;
                case "quit": Application.Quit(); break;
                default: Say($"unknown command: {line}"); break;
            }
            if (!EngineHost.Quitting) EngineHost.Frame();
        }

        static void Say(string s) => Console.Out.WriteLine(s);

        // Every scene object at that path (roots first, in scene order), active or not.
        static List<GameObject> Match(string path)
        {
            var segs = path.Trim('/').Split('/');
            var found = new List<GameObject>();
            void Walk(IEnumerable<GameObject> level, int i)
            {
                foreach (var g in level.Where(g => g.name == segs[i]).ToList())
                    if (i == segs.Length - 1) found.Add(g);
                    else Walk(Children(g), i + 1);
            }
            Walk(EngineHost.Roots, 0);
            return found;
        }

        static IEnumerable<GameObject> Children(GameObject g) =>
            Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject);

        static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        // The active object at path that a pointer can reach, or null with the reason printed.
        static GameObject Target(string path, List<GameObject> all)
        {
            var g = all.FirstOrDefault(x => x.activeInHierarchy);
            if (g == null)
            {
                Say(all.Count == 0 ? $"refused: no object at {path}" : $"refused: {path} is inactive");
                return null;
            }
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is { blocksRaycasts: false })
                {
                    Say($"refused: {path} is blocked by CanvasGroup on {PathOf(t.gameObject)}");
                    return null;
                }
            if (g.GetComponent<Selectable>() is { } s && !s.IsInteractable())
            {
                Say($"refused: {path} is not interactable");
                return null;
            }
            return g;
        }

        static void Click(string path)
        {
            var all = Match(path);
            if (all.Count == 0)
            {
                if (EngineHost.GuiLabels.Contains(path)) EngineHost.GuiClick = path;
                else Say($"refused: no object or IMGUI button {path}");
                return;
            }
            // Unity picks the clicked object by raycasting at the pointer, so something lying over
            // it would take the click. Here the first active object at the path is taken whatever
            // covers it, and only CanvasGroup blocking and interactability are checked.
            var g = Target(path, all);
            if (g == null) return;
            var h = g;
            while (h != null && h.GetComponents<IPointerClickHandler>().Length == 0) h = h.transform.parent?.gameObject;
            if (h == null) { Say($"refused: {path} takes no click"); return; }
            if (h.GetComponent<Selectable>() is { } s && !s.IsInteractable()) { Say($"refused: {PathOf(h)} is not interactable"); return; }
            EngineHost.PointerTarget = g;
            // Unlike Unity's input module, which fills the event from the pointer, the event data
            // here is new and carries no position, button or pressed object.
            var data = new PointerEventData(EventSystem.current);
            foreach (var handler in h.GetComponents<IPointerClickHandler>())
                try { handler.OnPointerClick(data); }
                catch (Exception e) { Debug.LogException(e); }
        }

        static void Set(string arg)
        {
            // The path may hold spaces: it is the longest prefix that names an object.
            var spaces = Enumerable.Range(0, arg.Length).Where(i => arg[i] == ' ').Reverse().ToList();
            int cut = spaces.FirstOrDefault(i => Match(arg[..i]).Count > 0, spaces.FirstOrDefault(-1));
            if (cut <= 0) { Say("usage: set PATH VALUE"); return; }
            string path = arg[..cut], val = arg[(cut + 1)..].Trim();
            var g = Target(path, Match(path));
            if (g == null) return;
            bool isNum = float.TryParse(val, NumberStyles.Float, CI, out var f);
            try
            {
                if (g.GetComponent<Scrollbar>() is { } sb && isNum) sb.value = f;
                else if (g.GetComponent<Slider>() is { } sl && isNum) sl.value = f;
                else if (g.GetComponent<Dropdown>() is { } dd)
                {
                    int i = int.TryParse(val, NumberStyles.Integer, CI, out var n) ? n : dd.options.FindIndex(o => o.text == val);
                    if (i < 0 || i >= dd.options.Count) Say($"refused: {path} has no entry {val}");
                    else dd.value = i;
                }
                else Say($"refused: {path} has no Scrollbar, Slider or Dropdown that takes {val}");
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Wait(string arg)
        {
            if (!double.TryParse(arg, NumberStyles.Float, CI, out var s) || s < 0) { Say("usage: wait SECONDS"); return; }
            for (long n = (long)Math.Round(s / EngineHost.FrameLength, MidpointRounding.AwayFromZero); n > 0 && !EngineHost.Quitting; n--)
                EngineHost.Frame();
        }

        static void Add(string arg)
        {
            int cut = arg.LastIndexOf(' ');
            if (cut <= 0) { Say("usage: add PATH CLASS"); return; }
            string path = arg[..cut].Trim().Trim('/'), name = arg[(cut + 1)..];
            var type = EngineHost.ComponentType(name);
            if (type == null) { Say($"error: no component class {name}"); return; }
            var all = Match(path);
            var g = all.FirstOrDefault(x => x.activeInHierarchy) ?? all.FirstOrDefault();
            if (g == null)
            {
                // Made as needed, from the deepest object that exists.
                foreach (var seg in path.Split('/'))
                {
                    var next = (g == null ? EngineHost.Roots : Children(g)).FirstOrDefault(x => x.name == seg);
                    if (next == null)
                    {
                        next = new GameObject(seg);
                        if (g != null) next.transform.SetParent(g.transform, false);
                    }
                    g = next;
                }
            }
            try { g.AddComponent(type); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Dump(string path)
        {
            var tops = path.Length == 0 ? EngineHost.Roots.ToList() : Match(path);
            tops = tops.Where(g => g.activeInHierarchy).ToList();
            if (path.Length > 0 && tops.Count == 0) Say($"no active object at {path}");
            foreach (var g in tops) DumpTree(g);
            if (EngineHost.GuiLabels.Count > 0) Say("IMGUI: " + string.Join(", ", EngineHost.GuiLabels));
            var tex = RenderSettings.skybox?.GetTexture("_Tex");
            Say($"timeScale={Time.timeScale.ToString(CI)} skybox._Tex={(tex == null ? "none" : tex.name)}");
        }

        static void DumpTree(GameObject g)
        {
            if (!g.activeSelf) return;
            var sb = new StringBuilder(PathOf(g));
            if (g.transform.root.name != "Canvas") sb.Append($" pos={g.transform.position} rot={g.transform.eulerAngles}");
            foreach (var c in g.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text t: sb.Append(" text=").Append(Q(t.text)); break;
                    case TextMesh t: sb.Append(" text=").Append(Q(t.text)); break;
                    case Image i: sb.Append($" color={i.color}"); break;
                    case Light l: sb.Append($" color={l.color}"); break;
                    case Scrollbar s: sb.Append(" value=").Append(s.value.ToString(CI)); break;
                    case Slider s: sb.Append(" value=").Append(s.value.ToString(CI)); break;
                    case Dropdown d: sb.Append($" value={d.value} options=[{string.Join(",", d.options.Select(o => Q(o.text)))}]"); break;
                    case Camera cam: sb.Append($" depthTextureMode={cam.depthTextureMode}"); break;
                    case CanvasGroup { blocksRaycasts: false }: sb.Append(" blocksRaycasts=false"); break;
                }
                if (c is Selectable { interactable: false }) sb.Append(" interactable=false");
            }
            Say(sb.ToString());
            foreach (var ch in Children(g).ToList()) DumpTree(ch);
        }

        static string Q(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
    }
}
