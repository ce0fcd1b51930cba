// Stand-in for the device player: starts the first scene and reads one command a line (show, tap, type, wait, hold, back, pause, resume) until input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.Start(args.Length > 0 ? args[0] : "Title");
			Host.Frame();
			Commands commands = new Commands();
			string line;
			while (!Host.QuitRequested && (line = Console.In.ReadLine()) != null) {
				string output = commands.Run(line);
				if (output != "") Console.WriteLine(output);
			}
			return 0;
		}
	}

	// The typed commands that stand in for the touch screen.
	public class Commands
	{
		public string Run(string line)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return "";
			string rest = w.Length > 1 ? w[1] : "";
			switch (w[0]) {
			case "show": return Show();
			case "tap": return Tap(rest);
			case "type": return Type(rest);
			case "hold": return Hold(rest);
			case "wait": {
					float s;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return "error: wait SECONDS";
					Host.Wait(s);
					return "";
				}
			case "back":
				Input.SetKey(KeyCode.Escape, true);
				Host.Frame();
				Input.SetKey(KeyCode.Escape, false);
				Input.EndFrame();
				return "";
			case "pause":
			case "resume":
				Host.Pause(w[0] == "pause");
				Host.Frame();
				return "";
			default: return "error: unknown command " + w[0];
			}
		}

		int shownCalls;

		// Each active object's path, with the texts it shows and its buttons' state; then what the device was handed since the last show.
		public string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Host.ActiveObjects()) {
				sb.Append(Host.PathOf(go));
				foreach (Text t in go.GetComponents<Text>()) if (t.enabled) sb.Append(" text=\"").Append(t.text.Replace("\n", "\\n")).Append('"');
				foreach (InputField f in go.GetComponents<InputField>()) sb.Append(" input=\"").Append(f.text).Append('"');
				foreach (Button b in go.GetComponents<Button>()) sb.Append(b.IsInteractable() ? " [button]" : " [button disabled]");
				sb.Append('\n');
			}
			for (; shownCalls < AndroidDevice.Calls.Count; shownCalls++) sb.Append("device: ").Append(AndroidDevice.Calls[shownCalls]).Append('\n');
			return sb.ToString().TrimEnd('\n');
		}

		// An active object by path (from its root) or by name.
		public static GameObject FindActive(string nameOrPath)
		{
			GameObject[] all = Host.ActiveObjects();
			foreach (GameObject go in all) if (Host.PathOf(go) == nameOrPath) return go;
			foreach (GameObject go in all) if (go.name == nameOrPath) return go;
			return null;
		}

		// tap OBJECT [METHOD [ARG]]: calls METHOD on the object's components, else on the nearest object above that has it (a missing ARG is empty);
		// without METHOD, clicks its Button. A tapped button becomes the selected object.
		string Tap(string rest)
		{
			string[] w = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return "error: tap OBJECT [METHOD [ARG]]";
			// the server's replies and the phone's calls into the game are not touches
			if (w.Length > 1 && (w[1].StartsWith("ResponseFromServer") || w[1].StartsWith("unity"))) return "error: " + w[1] + " is not a touch";
			GameObject go = FindActive(w[0]);
			if (go == null) return "error: no active object " + w[0];
			if (go.GetComponent<Button>() != null) UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);	// a touched button is selected
			if (w.Length == 1) {
				Button b = go.GetComponent<Button>();
				if (b == null || !b.IsInteractable()) return "error: no interactable button on " + w[0];
				// the touch holds the button down ("Fire1") for a frame; it is clicked in the frame of its release, before the Updates, and a frame follows
				Input.SetMouseButton(0, true);
				Host.Frame();
				Input.EndFrame();
				Input.SetMouseButton(0, false);
				Host.Frame(() => {
					try {
						b.OnPointerClick(null);
					} catch (Exception e) {
						Debug.LogException(e);
					}
				});
				Input.EndFrame();
				Host.Frame();
				return "";
			}
			// METHOD is on the object's components, else on the nearest parent's that has it: a row's button calling its list, which is selected
			bool called = false;
			GameObject owner = go;
			while (!Has(owner, w[1]) && owner.transform.parent != null) owner = owner.transform.parent.gameObject;
			if (!Has(owner, w[1])) owner = go;
			if (owner != go) UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);
			foreach (MonoBehaviour mb in owner.GetComponents<MonoBehaviour>()) {
				MethodInfo m = FindMethod(mb.GetType(), w[1], w.Length > 2);
				if (m == null && w.Length == 2) m = FindMethod(mb.GetType(), w[1], true);
				if (m == null || (w.Length == 2 && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType != typeof(string))) continue;
				object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { Arg(w.Length > 2 ? w[2] : "", m.GetParameters()[0].ParameterType) };
				try {
					object r = m.Invoke(mb, args);
					if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException);
				}
				called = true;
			}
			if (!called) return "error: no method " + w[1] + " on " + w[0];
			Host.Frame();
			return "";
		}

		static bool Has(GameObject go, string method)
		{
			return Array.Exists(go.GetComponents<MonoBehaviour>(), mb => FindMethod(mb.GetType(), method, false) != null || FindMethod(mb.GetType(), method, true) != null);
		}

		static MethodInfo FindMethod(System.Type type, string name, bool withArg)
		{
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) return m;
			return null;
		}

		// ARG: a number for numeric parameters, the named active object for GameObject/Component parameters, else the text.
		static object Arg(string s, System.Type type)
		{
			int i;
			if (type == typeof(string)) return s;
			if (type.IsEnum) return int.TryParse(s, out i) ? System.Enum.ToObject(type, i) : System.Enum.Parse(type, s);
			if (type.IsPrimitive) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			GameObject go = FindActive(s);
			if (type == typeof(GameObject)) return go;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (int.TryParse(s, out i)) return i;
			return go != null ? (object)go : s;
		}

		// hold OBJECT SECONDS: a long press: the object becomes the selected one and a touch (and the mouse button, Fire1) stays down that long.
		string Hold(string rest)
		{
			string[] w = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float s;
			if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) return "error: hold OBJECT SECONDS";
			GameObject go = FindActive(w[0]);
			if (go == null) return "error: no active object " + w[0];
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);
			Input.SetMouseButton(0, true);
			Input.SetTouches(new Touch { phase = TouchPhase.Began });
			Host.Frame();
			Input.EndFrame();
			Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
			Host.Wait(s);
			Input.SetMouseButton(0, false);
			Input.SetTouches(new Touch { phase = TouchPhase.Ended });
			Host.Frame();
			Input.EndFrame();
			Input.SetTouches();
			return "";
		}

		// type OBJECT TEXT: sets the InputField's text (its onValueChanged runs) and ends the edit (onEndEdit).
		string Type(string rest)
		{
			string[] w = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return "error: type OBJECT TEXT";
			GameObject go = FindActive(w[0]);
			InputField f = go != null ? go.GetComponent<InputField>() : null;
			if (f == null) return "error: no active input field " + w[0];
			f.text = w.Length > 1 ? w[1] : "";
			f.onEndEdit.Invoke(f.text);
			Host.Frame();
			return "";
		}
	}
}
