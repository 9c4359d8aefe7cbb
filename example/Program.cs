/*
 * Drives the game from a console to exercise UI screens. It resets the host, applies the language
 * and platform arguments, and steps frames until Setup reports that the game has started. It then
 * loads any requested prefabs, opens the named popup or HUD screen, and reads commands from
 * standard input until the input ends or a quit command arrives. Commands find widgets by
 * slash-separated child paths and act on them through UICamera or the host's simulated input.
 * After every command three frames run, so each effect is visible before the next command, and
 * show prints the visible hierarchy with texts, colours, positions and markers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

class Program
{
	static void Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: dotnet run --project example -- <PopupName>");
			return;
		}
		Host.Reset();
		foreach (string arg in args.Skip(1).Where(a => a.StartsWith("language=")))
		{
			SystemLanguage language;
			// Substring(9) strips the nine-character prefix "language="; the "platform=" and
			// "load=" prefixes below are cut the same way by their own lengths.
			if (!Enum.TryParse(arg.Substring(9), true, out language)) { Console.WriteLine("no language " + arg.Substring(9)); return; }
			Application.systemLanguage = language;
		}
		RuntimePlatform platform;
		// Unlike the language and load scans, this scan also includes args[0].
		foreach (string arg in args.Where(a => a.StartsWith("platform=")))
		{
			if (!Enum.TryParse(arg.Substring(9), true, out platform)) { Console.WriteLine("platforms: " + string.Join(", ", Enum.GetNames(typeof(RuntimePlatform)))); return; }
			Host.SetPlatform(platform);
		}
		new GameObject("Setup").AddComponent<Setup>();
		EBGamepad.EBGamepadSnapShotData pad = new EBGamepad.EBGamepadSnapShotData();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The lambda captures the variable pad, so each step polls whatever value the pad
			// command last stored in it.
			Host.OnStep += () => EBGamepadDevice.Poll(pad);
		}
		// Stops after 300 steps even if the game never reports started.
		for (int i = 0; i < 300 && !Setup.Instance._gameStarted; i++)
		{
			Host.Step();
		}
		foreach (string arg in args.Skip(1).Where(a => a.StartsWith("load=")))
		{
			Load(arg.Substring(5));
		}
		// Both HUD variants are opened as persistent screens rather than popups. If a popup fails
		// to open, the run ends silently.
		if (args[0] == "GameHUD" || args[0] == "GameHUDAlt")
		{
			ScreenManager.Instance.AddPersistentScreen(args[0]);
		}
		else if (ScreenManager.Instance.OpenPopup(args[0], true, true, false, true) == null)
		{
			return;
		}
		Host.Step(5);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ');
			string rest = string.Join(" ", words.Skip(1));
			switch (words[0])
			{
			case "click": Touch(rest, go => UICamera.Click(go)); break;
			case "press": Touch(rest, go => UICamera.Press(go, true)); break;
			case "release": Touch(rest, go => UICamera.Press(go, false)); break;
			case "drag":
				if (words.Length < 4) { Console.WriteLine("drag PATH DX DY"); break; }
				// The last two words are the offsets, and every word between the command and them
				// forms the path. For example, "drag List/Grid 0 -40" drags List/Grid by (0,-40).
				Vector2 delta = new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
				Touch(string.Join(" ", words.Skip(1).Take(words.Length - 3)), go => UICamera.Drag(go, delta));
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key)) { Console.WriteLine("no key " + rest); break; }
				// The key is held for exactly one step and then released; the loop's three steps
				// come after the release.
				Host.SetKey(key, true);
				Host.Step();
				Host.SetKey(key, false);
				break;
			case "type":
				// Only the second word is the path, so a typed path can't contain spaces;
				// everything after it is the text.
				string text = string.Join(" ", words.Skip(2));
				Touch(words.Length > 1 ? words[1] : "", go => { UIInput input = go.GetComponent<UIInput>(); if (input == null) { Console.WriteLine("no input " + go.name); return; } input.text = text; input.Submit(); });
				break;
			case "axis":
				if (words.Length < 3) { Console.WriteLine("axis NAME VALUE"); break; }
				Host.SetAxis(words[1], Number(words[2]));
				break;
			case "button":
				Host.SetButton(rest, true);
				Host.Step();
				Host.SetButton(rest, false);
				break;
			case "load": Load(rest); break;
			case "open": if (ScreenManager.Instance.OpenPopup(rest, true, true, false, true) == null) Console.WriteLine("no popup " + rest); break;
			case "pad":
				FieldInfo field = typeof(EBGamepad.EBGamepadSnapShotData).GetField(words.Length > 1 ? words[1] : "");
				if (field == null || words.Length < 3) { Console.WriteLine("pad FIELD VALUE, fields: " + string.Join(", ", typeof(EBGamepad.EBGamepadSnapShotData).GetFields().Select(f => f.Name))); break; }
				// Going through an object reference lets FieldInfo.SetValue change the snapshot
				// even when its type is a struct. The changed value is then copied back into pad,
				// where the poll lambda reads it.
				object boxed = pad;
				field.SetValue(boxed, Number(words[2]));
				pad = (EBGamepad.EBGamepadSnapShotData)boxed;
				break;
			case "keyboardpad": EBGamepad.Instance.ToggleKeyboardGamepadType(rest == "on"); break;
			case "wait": Host.Wait(Number(rest)); break;
			case "show": Show(); break;
			case "quit": return;
			case "": break;
			default: Console.WriteLine("commands: click PATH, type PATH TEXT, press PATH, drag PATH DX DY, release PATH, key NAME, axis NAME VALUE, button NAME, load NAME, open NAME, pad FIELD VALUE, keyboardpad on|off, wait SECONDS, show, quit"); break;
			}
			// Lets each command take effect before the next line is read.
			Host.Step(3);
		}
	}

	static float Number(string s)
	{
		// Invariant culture makes "0.5" parse the same way in every locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Load(string name)
	{
		UnityEngine.Object prefab = Resources.Load(name);
		if (prefab == null)
		{
			Console.WriteLine("no prefab " + name);
			return;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		// When a level exists, the instance is parented under it.
		if (LevelData.Instance != null)
		{
			go.transform.parent = LevelData.Instance.transform;
		}
	}

	static List<GameObject> Screens(bool topPopupOnly = false)
	{
		List<GameObject> screens = new List<GameObject> { ScreenManager.Instance.GetPersistentScreen("BackgroundUI"), ScreenManager.Instance.GetPersistentScreen("StatusBar"), ScreenManager.Instance.GetPersistentScreen("GameHUD"), ScreenManager.Instance.GetPersistentScreen("GameHUDAlt") };
		List<GameObject> popups = ScreenManager.Instance.GetPopupStack().Reverse().Select(p => p.root).ToList();
		// With topPopupOnly, only the last popup of the reversed stack is kept. On an empty stack
		// the count is -1, and Skip with a negative count skips nothing.
		screens.AddRange(popups.Skip(topPopupOnly ? popups.Count - 1 : 0));
		// Persistent screens that aren't present come back null and are dropped here.
		return screens.Where(go => go != null).ToList();
	}

	static void Touch(string path, Action<GameObject> touch)
	{
		// Enumerable.Reverse is used because List's own Reverse reverses in place and returns
		// void. Searching from the end tries the kept popup first, then GameHUDAlt, GameHUD,
		// StatusBar and BackgroundUI.
		foreach (GameObject screen in Enumerable.Reverse(Screens(true)))
		{
			GameObject go = Find(screen, path.Split('/'));
			if (go != null)
			{
				touch(go);
				return;
			}
		}
		Console.WriteLine("no object " + path);
	}

	static GameObject Find(GameObject go, string[] names)
	{
		foreach (string name in names)
		{
			Transform t = go.transform;
			go = null;
			// Only direct children are matched, by exact name, and the first sibling with that
			// name wins. For example, "Buttons/Ok" means the child Buttons, then its child Ok.
			for (int i = 0; i < t.childCount && go == null; i++)
			{
				if (t.GetChild(i).gameObject.name == name)
				{
					go = t.GetChild(i).gameObject;
				}
			}
			if (go == null)
			{
				return null;
			}
		}
		return go;
	}

	static void Show()
	{
		foreach (GameObject screen in Screens())
		{
			Print(screen, "");
		}
		foreach (Type type in new[] { typeof(Player), typeof(Crate), typeof(RangeWeapon), typeof(UILabel) })
		{
			// Only components on parentless objects are listed, and Print walks down from each of
			// them.
			foreach (Component c in UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => c.transform.parent == null))
			{
				Print(c.gameObject, "");
			}
		}
	}

	static string Rgba(Color c)
	{
		// Each channel gets at most two decimals, for example " rgba(1,0.5,0,1)".
		return string.Format(CultureInfo.InvariantCulture, " rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
	}

	static string Printed(UILabel label)
	{
		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<Color> cols = new BetterList<Color>();
		// Fills cols with the colours font.Print produces for the label's processed text.
		label.font.Print(label.processedText, label.color, verts, new BetterList<Vector2>(), cols, true, SymbolStyle.None, Alignment.Left, label.lineWidth, false);
		string printed = "", run = "";
		Color? colour = null;
		int glyph = 0;
		foreach (char ch in NGUITools.StripSymbols(label.processedText))
		{
			// Spaces and newlines are treated as having no colour entries. A drawn character
			// advances four entries, and a colour change closes the current run. For example, with
			// "Hi yo" where H and i are red and y and o are white, the output is "Hi " in red,
			// then "yo" in white.
			bool drawn = ch != ' ' && ch != '\n';
			if (drawn && glyph < cols.size && cols[glyph] != colour)
			{
				printed += run.Length > 0 ? " \"" + run + "\"" + Rgba(colour.Value) : "";
				colour = cols[glyph];
				run = "";
			}
			glyph += drawn ? 4 : 0;
			run += ch == '\n' ? "\\n" : ch.ToString();
		}
		// Closes the last run. If no glyph was drawn, the label's own colour is used.
		return printed + " \"" + run + "\"" + Rgba(colour ?? label.color);
	}

	static void Print(GameObject go, string indent)
	{
		// Returning here also skips the whole subtree, so children of an inactive object are never
		// printed.
		if (!go.activeSelf)
		{
			return;
		}
		string text = indent + go.name;
		foreach (UIWidget w in go.GetComponents<UIWidget>().Where(w => w.enabled))
		{
			UILabel label = w as UILabel;
			UISprite sprite = w as UISprite;
			// Only labels whose text changes under StripSymbols are split into coloured runs.
			if (label != null && label.font != null && NGUITools.StripSymbols(label.processedText) != label.processedText)
			{
				text += Printed(label);
				continue;
			}
			text += label != null ? " \"" + label.processedText.Replace("\n", "\\n") + "\"" : sprite != null ? " sprite=" + sprite.spriteName : " " + w.GetType().Name;
			text += Rgba(w.color);
		}
		Vector3 p = go.transform.localPosition, s = go.transform.localScale;
		// Position is shown only when it isn't zero, and scale only when it isn't one.
		text += p != Vector3.zero ? string.Format(CultureInfo.InvariantCulture, " at({0:0.#},{1:0.#},{2:0.#})", p.x, p.y, p.z) : "";
		text += s != Vector3.one ? string.Format(CultureInfo.InvariantCulture, " scale({0:0.##},{1:0.##},{2:0.##})", s.x, s.y, s.z) : "";
		UIPanel panel = go.GetComponent<UIPanel>();
		text += panel != null && panel.clipRange != Vector4.zero ? string.Format(CultureInfo.InvariantCulture, " clip({0:0.#},{1:0.#},{2:0.#},{3:0.#})", panel.clipRange.x, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w) : "";
		foreach (Graphics.DrawCall call in Graphics.calls.Where(d => d.camera != null && d.camera.gameObject == go))
		{
			Matrix4x4 m = call.matrix;
			// The angle is the z rotation read from the matrix, wrapped into 0 to 360. For
			// example, m00=0 and m10=-1 give atan2 = -90, which prints as 270.
			text += string.Format(CultureInfo.InvariantCulture, " marker({0:0.#},{1:0.#} turned {2:0})", m.m03, m.m13, (Math.Atan2(m.m10, m.m00) * 180 / Math.PI + 360) % 360);
		}
		Console.WriteLine(text);
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Print(go.transform.GetChild(i).gameObject, indent + "  ");
		}
	}
}
