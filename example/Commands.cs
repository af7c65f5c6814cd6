// The example host (the engine's part): typed commands that hand input to the game the way
// Unity's player would (touches, button clicks, the back key, focus changes) and run frames.
// Used by Program and by the tests.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        /// <summary>Runs one command line; false on "quit".</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "quit":
                    return false;
                case "wait":
                    if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
                        output.WriteLine("usage: wait SECONDS");
                    else
                        Host.RunSeconds(s);
                    break;
                case "tap":
                    Tap();
                    break;
                case "drag":
                    if (w.Length < 3 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        || !float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
                    {
                        output.WriteLine("usage: drag DX DY");
                        break;
                    }
                    Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy), position = ScreenCenter() });
                    Host.Frame();
                    break;
                case "press":
                    if (w.Length < 2) output.WriteLine(PressUsage);
                    else Press(w[1], w.Length > 2 ? w[2] : null, output);
                    break;
                case "back":
                    Host.PressKey(KeyCode.Escape);
                    Host.Frame();
                    break;
                case "focus":
                    if (w.Length < 2 || (w[1] != "out" && w[1] != "in")) { output.WriteLine("usage: focus out|in"); break; }
                    Host.SendFocus(w[1] == "in");
                    Host.Frame();
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    output.WriteLine("unknown command: " + w[0]);
                    break;
            }
            return true;
        }

        static Vector2 ScreenCenter() { return new Vector2(Screen.width / 2f, Screen.height / 2f); }

        /// <summary>A touch; in the game scene the tap surface gets its PointerDown unless the touch blocker covers it.</summary>
        static void Tap()
        {
            ObjectMgr mgr = ObjectMgr.inst_;
            if (mgr != null && mgr.tap_event_ != null && mgr.tap_event_.gameObject.activeInHierarchy
                && (mgr.screen_touch_block_obj_ == null || !mgr.screen_touch_block_obj_.activeInHierarchy))
                mgr.tap_event_.OnPointerDown(new PointerEventData(EventSystem.current));
            Host.SetTouches(new Touch { phase = TouchPhase.Began, position = ScreenCenter() });
            Host.Frame();
        }

        const string PressUsage = "usage: press Type[#N].method [arg]";

        /// <summary>What a button wired to Type.method does when clicked, then one frame; Type#N picks the Nth active one (from 1).</summary>
        static void Press(string target, string arg, TextWriter output)
        {
            int dot = target.LastIndexOf('.');
            if (dot <= 0 || dot == target.Length - 1) { output.WriteLine(PressUsage); return; }
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            int nth = 0, hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                if (!int.TryParse(typeName.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth) || nth < 1)
                { output.WriteLine(PressUsage); return; }
                typeName = typeName.Substring(0, hash);
            }

            Type type = FindType(typeName);
            if (type == null || !typeof(Component).IsAssignableFrom(type)) { output.WriteLine("press: unknown type " + typeName); return; }
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1))
                ?? type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
            if (method == null) { output.WriteLine("press: unknown method " + target); return; }

            UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type, true);
            Component[] active = found.OfType<Component>().Where(c => c.gameObject.activeInHierarchy).ToArray();
            if (nth > active.Length) { output.WriteLine(PressUsage + ": there are " + active.Length + " active " + typeName); return; }
            Component comp = nth > 0 ? active[nth - 1] : active.FirstOrDefault() ?? found.OfType<Component>().FirstOrDefault();
            if (comp == null) { output.WriteLine("press: no " + typeName + " in the scene"); return; }

            object[] args = new object[0];
            ParameterInfo[] ps = method.GetParameters();
            if (ps.Length == 1)
            {
                if (!TryConvert(arg, ps[0].ParameterType, out object value))
                {
                    output.WriteLine("press: " + target + " needs a " + ps[0].ParameterType.Name + " argument");
                    return;
                }
                args = new[] { value };
            }
            try { method.Invoke(comp, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            Host.Frame();
        }

        static Type FindType(string name)
        {
            foreach (Assembly a in new[] { typeof(LogoMgr).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                Type t;
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        static bool TryConvert(string s, Type type, out object value)
        {
            value = null;
            if (s == null) return false;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) { value = s; return true; }
            if (type == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) { value = i; return true; }
            if (type == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) { value = f; return true; }
            if (type == typeof(bool))
            {
                if (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) { value = true; return true; }
                if (s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase)) { value = false; return true; }
            }
            return false;
        }

        /// <summary>What the screen shows: open panels, texts, gauge fills, GUI labels, the game state.</summary>
        static void Show(TextWriter output)
        {
            var inv = CultureInfo.InvariantCulture;
            foreach (GameObject canvas in UnityEngine.Object.FindObjectsOfType<GameObject>())
                if (canvas.name == "Canvas")
                    for (int i = 0; i < canvas.transform.childCount; i++)
                        if (canvas.transform.GetChild(i).gameObject.activeInHierarchy)
                            output.WriteLine("panel " + canvas.transform.GetChild(i).gameObject.name);
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.enabled && t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
                    output.WriteLine("text " + t.gameObject.name + ": " + t.text);
            foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
                if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
                    output.WriteLine("mesh " + t.gameObject.name + ": " + t.text);
            foreach (Image img in UnityEngine.Object.FindObjectsOfType<Image>())
                if (img.enabled && img.gameObject.activeInHierarchy && img.type == Image.Type.Filled)
                    output.WriteLine("fill " + img.gameObject.name + ": " + img.fillAmount.ToString("0.00", inv));
            foreach (string label in Host.GuiLabels)
                output.WriteLine("label " + label);
            if (InGameMgr.inst_ != null)
                output.WriteLine("state " + InGameMgr.inst_.game_state);
        }
    }
}
