// Stand-in for the phone's display and touch (the Unity engine is not on this machine): prints the
// visible UI tree as text and reads one user command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        class Element { public Component component; public string label; }

        static TextWriter output;
        static List<Element> elements = new List<Element>();

        /// <summary>True once Application.Quit() was called (or the quit command given).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Where the screen and messages such as "Open URL" go; Console.Out when not running.</summary>
        public static TextWriter Output { get { return output ?? Console.Out; } }

        /// <summary>Shows the screen, then runs one command a line until the input ends or the app quits.</summary>
        public static void Run(TextReader input, TextWriter writer) {
            output = writer;
            try {
                RunUntilIdle();
                writer.Write(Screen());
                writer.Flush();
                string line;
                while (!QuitRequested && (line = input.ReadLine()) != null) {
                    if (line.Trim().Length == 0) continue;
                    writer.WriteLine("> " + line.Trim());
                    Command(line);
                    if (QuitRequested) break;
                    writer.Write(Screen());
                    writer.Flush();
                }
                writer.Flush();
            } finally {
                output = null;
            }
        }

        // ---- rendering -------------------------------------------------------------------------

        static readonly Regex RichText = new Regex("</?(color|b|i|size|material|quad)(=[^>]*)?>");

        static string Plain(string s) { return s == null ? "" : RichText.Replace(s, "").Trim(); }

        static bool Shown(Behaviour b) { return b != null && b.isActiveAndEnabled; }

        /// <summary>Active and not collapsed to zero height or width (as VerticalLayoutView.Hide does).</summary>
        static bool Visible(GameObject go) {
            var s = go.transform.localScale;
            return go.activeSelf && !go.destroyed && s.x != 0 && s.y != 0;
        }

        static IEnumerable<GameObject> ActiveTree() {
            var stack = new Stack<GameObject>();
            var roots = Roots();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0) {
                var go = stack.Pop();
                if (!Visible(go)) continue;
                yield return go;
                var kids = go.transform.ChildList();
                for (int i = kids.Count - 1; i >= 0; i--) stack.Push(kids[i].gameObject);
            }
        }

        static void TextsUnder(GameObject go, HashSet<Text> excluded, List<Text> into) {
            if (!Visible(go)) return;
            foreach (var c in go.components) if (c is Text t && Shown(t) && !excluded.Contains(t) && Plain(t.text).Length > 0) into.Add(t);
            foreach (var child in go.transform.ChildList()) TextsUnder(child.gameObject, excluded, into);
        }

        static bool HasSelectable(GameObject go) {
            return go.GetComponentsInChildren<Selectable>().Length > 0;
        }

        /// <summary>Works out labels of buttons and toggles; returns the texts they consume.</summary>
        static Dictionary<Selectable, string> Labels(List<GameObject> tree, HashSet<Text> excluded) {
            var labels = new Dictionary<Selectable, string>();
            var sharedParents = new Dictionary<Transform, List<Selectable>>();
            var consumed = new HashSet<Text>();
            foreach (var go in tree)
                foreach (var c in go.components) {
                    if (!(c is Button || c is Toggle) || !Shown((Behaviour)c)) continue;
                    var sel = (Selectable)c;
                    var own = new List<Text>();
                    TextsUnder(go, excluded, own);
                    if (own.Count > 0) {
                        labels[sel] = string.Join(" ", own.Select(t => Plain(t.text)));
                        foreach (var t in own) consumed.Add(t);
                    } else if ((object)go.transform.parent != null) {
                        var p = go.transform.parent;
                        if (!sharedParents.TryGetValue(p, out var list)) sharedParents[p] = list = new List<Selectable>();
                        list.Add(sel);
                    } else labels[sel] = go.name;
                }
            foreach (var kv in sharedParents) {
                var siblings = kv.Value;
                var main = siblings.FirstOrDefault(s => s.gameObject.name == "buttonComponent") ?? siblings[0];
                var texts = new List<Text>();
                foreach (var child in kv.Key.ChildList()) {
                    var cg = child.gameObject;
                    if (siblings.Any(s => s.gameObject == cg) || HasSelectable(cg)) continue;
                    TextsUnder(cg, excluded, texts);
                }
                foreach (var s in siblings) labels[s] = s == main ? string.Join(" ", texts.Select(t => Plain(t.text))) : s.gameObject.name;
                foreach (var t in texts) consumed.Add(t);
                if (texts.Count == 0) labels[main] = main.gameObject.name;
            }
            foreach (var t in consumed) excluded.Add(t);
            return labels;
        }

        /// <summary>The screen as Run prints it; numbers the elements the user can act on.</summary>
        public static string Screen() {
            var tree = ActiveTree().ToList();
            var excluded = new HashSet<Text>();
            foreach (var go in tree)
                foreach (var c in go.components) {
                    if (c is InputField f) { if (f.textComponent is Text a) excluded.Add(a); if (f.placeholder is Text b) excluded.Add(b); }
                    if (c is Dropdown d && d.captionText != null) excluded.Add(d.captionText);
                }
            var labels = Labels(tree, excluded);
            elements = new List<Element>();
            var sb = new StringBuilder();
            sb.AppendLine("------------------------------------------------------------");
            foreach (var go in tree)
                foreach (var c in go.components.ToArray()) {
                    if (!(c is Behaviour b) || !Shown(b)) continue;
                    string line = null;
                    string label = null;
                    if (c is Text t) {
                        if (!excluded.Contains(t)) { var s = Plain(t.text); if (s.Length > 0) sb.AppendLine(s); }
                        continue;
                    } else if (c is Image img) {
                        if (img.sprite != null && img.sprite.texture != null)
                            sb.AppendLine("[image " + img.sprite.texture.width + "x" + img.sprite.texture.height + "]");
                        continue;
                    } else if (c is RawImage raw) {
                        if (raw.texture != null) sb.AppendLine("[image " + raw.texture.width + "x" + raw.texture.height + "]");
                        continue;
                    } else if (c is Button btn) {
                        label = labels.TryGetValue(btn, out var l) ? l : go.name;
                        line = "(" + label + ")" + (btn.interactable ? "" : " (disabled)");
                    } else if (c is Toggle tog) {
                        label = labels.TryGetValue(tog, out var l) ? l : go.name;
                        line = (tog.isOn ? "[x] " : "[ ] ") + label + (tog.interactable ? "" : " (disabled)");
                    } else if (c is InputField inp) {
                        var ph = inp.placeholder is Text pt ? Plain(pt.text) : "";
                        var shown = inp.contentType == InputField.ContentType.Password || inp.contentType == InputField.ContentType.Pin
                            ? new string('*', inp.text.Length) : inp.text;
                        label = inp.text.Length > 0 ? inp.text : ph;
                        line = "Input: " + (inp.text.Length > 0 ? shown : "<" + ph + ">") + (inp.interactable ? "" : " (disabled)");
                    } else if (c is Dropdown dd) {
                        var cur = dd.value >= 0 && dd.value < dd.options.Count ? Plain(dd.options[dd.value].text) : "";
                        label = cur;
                        line = "Dropdown: " + cur + " {" + string.Join(" | ", dd.options.Select(o => RichText.Replace(o.text, ""))) + "}" + (dd.interactable ? "" : " (disabled)");
                    } else if (c is Slider sl) {
                        label = go.name;
                        line = "Slider: " + Num(sl.value) + " (" + Num(sl.minValue) + ".." + Num(sl.maxValue) + ")" + (sl.interactable ? "" : " (disabled)");
                    } else continue;
                    elements.Add(new Element { component = c, label = Plain(label) });
                    sb.AppendLine("[" + elements.Count + "] " + line);
                }
            return sb.ToString();
        }

        static string Num(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        // ---- commands --------------------------------------------------------------------------

        static void Say(string s) { Output.WriteLine(s); }

        /// <summary>Finds an element by number or by its visible text (exact, case-insensitive, contains).</summary>
        static Element Find(string target) {
            Screen();
            target = target.Trim();
            if (target.StartsWith("\"") && target.EndsWith("\"") && target.Length >= 2) target = target.Substring(1, target.Length - 2);
            if (int.TryParse(target, out int n)) return n >= 1 && n <= elements.Count ? elements[n - 1] : null;
            return elements.FirstOrDefault(e => e.label == target)
                ?? elements.FirstOrDefault(e => string.Equals(e.label, target, StringComparison.OrdinalIgnoreCase))
                ?? elements.FirstOrDefault(e => e.label.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Splits "target rest": a number, a quoted name, or the first word.</summary>
        static void SplitTarget(string args, out string target, out string rest) {
            args = args.Trim();
            if (args.StartsWith("\"")) {
                int end = args.IndexOf('"', 1);
                if (end > 0) { target = args.Substring(1, end - 1); rest = args.Substring(end + 1).Trim(); return; }
            }
            int sp = args.IndexOf(' ');
            target = sp < 0 ? args : args.Substring(0, sp);
            rest = sp < 0 ? "" : args.Substring(sp + 1);
        }

        /// <summary>Executes one text-screen command, then runs frames until idle.</summary>
        public static void Command(string line) {
            line = (line ?? "").Trim();
            if (line.Length == 0) return;
            int sp = line.IndexOf(' ');
            string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string args = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            if (int.TryParse(verb, out _)) { args = line; verb = "click"; }

            try {
                if (!Act(verb, args, line)) return;
            } catch (Exception e) {
                Debug.LogException(e);
                Say("Error: " + e.Message);
            }
            RunUntilIdle();
        }

        /// <summary>Does the command's action; false when there is nothing to run frames for.</summary>
        static bool Act(string verb, string args, string line) {
            switch (verb) {
                case "click": case "tap": Click(args); break;
                case "hold": Hold(args); break;
                case "type": { SplitTarget(args, out var t, out var text); TypeInto(t, text); break; }
                case "pick": { SplitTarget(args, out var t, out var opt); Pick(t, opt); break; }
                case "slide": { SplitTarget(args, out var t, out var v); SlideTo(t, v); break; }
                case "key":
                    foreach (var name in args.Split('+')) {
                        if (Enum.TryParse<KeyCode>(name.Trim(), true, out var k)) Input.QueueKey(k);
                        else Say("Unknown key: " + name);
                    }
                    break;
                case "back": Input.QueueKey(KeyCode.Escape); break;
                case "pinch": Pinch(ParseFloat(args, 100f)); break;
                case "wait": RunFor(ParseFloat(args, 1f)); break;
                case "quit": case "exit":
                    if (args.Length > 0) goto default;
                    QuitRequested = true; return false;
                case "help":
                    Say("Commands: N | click N | hold N | type N text | pick N option | slide N value | key Return|Escape|LeftShift | back | pinch D | wait S | quit");
                    Say("N may be the element's visible text instead (quote it for type/pick/slide when it has spaces).");
                    return false;
                default:
                    if (Find(line) != null) Click(line);
                    else { Say("Unknown command: " + line + " (try help)"); return false; }
                    break;
            }
            return true;
        }

        static float ParseFloat(string s, float fallback) {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;
        }

        static Element Need(string target) {
            var e = Find(target);
            if (e == null) Say("No element " + target);
            return e;
        }

        static void Click(string target) {
            var e = Need(target);
            if (e == null) return;
            var sel = (Selectable)e.component;
            if (!sel.interactable) { Say("[" + target + "] is not interactable"); return; }
            // A real tap in Unity goes through the event system, which sends pointer down, pointer
            // up and click to the button; here only onClick is invoked, after the interactable
            // check, so any pointer handlers on the button or its parents do not run on a click.
            if (sel is Button b) b.onClick.Invoke();
            else if (sel is Toggle t) t.isOn = !t.isOn;
            else if (sel is InputField) Say("Use: type " + target + " text");
            else if (sel is Dropdown) Say("Use: pick " + target + " option");
            else if (sel is Slider) Say("Use: slide " + target + " value");
        }

        static void Hold(string target) {
            var e = Need(target);
            if (e == null) return;
            GameObject holder = null;
            for (var t = e.component.transform; (object)t != null; t = t.parent)
                if (t.gameObject.GetComponents<IPointerDownHandler>().Length > 0) { holder = t.gameObject; break; }
            if (holder == null) { Say("[" + target + "] has no long press"); return; }
            var data = new PointerEventData(null);
            // Unity's input module follows pointer up with a click when the pointer is released
            // over the pressed object. Here only pointer down is sent, then RunFor covers the
            // long-press delay plus 0.15 s, and then pointer up is sent, with no exit or click.
            // Pointer up is skipped if the holder was destroyed in the meantime.
            foreach (var h in holder.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            RunFor(LongPressDelay() + 0.15f);
            if (!holder.destroyed)
                foreach (var h in holder.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        }

        static float LongPressDelay() {
            foreach (var go in sceneObjects)
                foreach (var c in go.components)
                    if (!c.destroyed && c.GetType().Name == "Configuration") {
                        var f = c.GetType().GetField("longPressDelay", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (f != null && f.FieldType == typeof(float)) return (float)f.GetValue(c);
                    }
            return 1f;
        }

        static void TypeInto(string target, string text) {
            var e = Need(target);
            if (e == null) return;
            if (!(e.component is InputField f)) { Say("[" + target + "] is not an input"); return; }
            if (!f.interactable) { Say("[" + target + "] is not interactable"); return; }
            // In Unity, typed characters reach an InputField one at a time, and onEndEdit fires
            // only when editing ends. Here the whole validated text is set in one step and
            // onEndEdit is invoked right after it.
            f.text = f.Validate(text);
            f.onEndEdit.Invoke(f.text);
        }

        static void Pick(string target, string option) {
            var e = Need(target);
            if (e == null) return;
            if (!(e.component is Dropdown d)) { Say("[" + target + "] is not a dropdown"); return; }
            if (!d.interactable) { Say("[" + target + "] is not interactable"); return; }
            var texts = d.options.Select(o => o.text ?? "").ToList();
            int i = texts.IndexOf(option);
            if (i < 0) i = texts.FindIndex(s => string.Equals(s, option, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && int.TryParse(option, out int idx) && idx >= 0 && idx < texts.Count) i = idx;
            if (i < 0 && option.Length > 0) i = texts.FindIndex(s => s.IndexOf(option, StringComparison.OrdinalIgnoreCase) >= 0);
            if (i < 0) { Say("No option " + option); return; }
            d.value = i;
        }

        static void SlideTo(string target, string value) {
            var e = Need(target);
            if (e == null) return;
            if (!(e.component is Slider s)) { Say("[" + target + "] is not a slider"); return; }
            if (!s.interactable) { Say("[" + target + "] is not interactable"); return; }
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) { Say("Not a number: " + value); return; }
            s.value = v;
        }

        static void Pinch(float distance) {
            const int steps = 5;
            var center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            float start = 100f, step = distance / 2f / steps;
            var a = center - new Vector2(start, 0);
            var b = center + new Vector2(start, 0);
            // Unity takes touches from the device. Here two touches start 200 pixels apart, one on
            // each side of the screen centre. Each moves outward by distance/2 over five frames,
            // so "pinch 100" ends them 300 pixels apart, and a negative distance brings them
            // closer.
            Input.SetTouches(new Touch(0, a, Vector2.zero, TouchPhase.Began), new Touch(1, b, Vector2.zero, TouchPhase.Began));
            Frame();
            for (int i = 0; i < steps; i++) {
                a -= new Vector2(step, 0);
                b += new Vector2(step, 0);
                Input.SetTouches(new Touch(0, a, new Vector2(-step, 0), TouchPhase.Moved), new Touch(1, b, new Vector2(step, 0), TouchPhase.Moved));
                Frame();
            }
            Input.SetTouches(new Touch(0, a, Vector2.zero, TouchPhase.Ended), new Touch(1, b, Vector2.zero, TouchPhase.Ended));
            Frame();
            Input.SetTouches();
        }
    }
}
