// The host example: starts the game at its title scene and plays it from typed commands, one a
// line, doing Unity's part (scenes, frames, touches). Settings: GAME_DATA (data folder),
// GAME_DEVICE (device file), GAME_STORE_URL (store server), GAME_SEED (random seed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene("entry");
        Host.Run(0.5f);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Command(words)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        Host.ApplicationPause(true);
        return 0;
    }

    /// <summary>Runs one typed command; false ends the run.</summary>
    public static bool Command(string[] words)
    {
        switch (words[0])
        {
            case "click":
                var button = Find<Button>(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, b => b.interactable);
                button.onClick.Invoke();
                Console.WriteLine("clicked " + PathOf(button.transform));
                Host.Frame();
                break;
            case "tap":
                var target = Find<Transform>(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, _ => true);
                IT_Gesture.ShortTap(target.position);
                Console.WriteLine("tapped " + PathOf(target) + " at " + (Vector2)target.position);
                Host.Frame();
                break;
            case "swipe":
                var across = words.Length > 2 ? (Vector2)Find<Transform>(words[2], 0, _ => true).position : new Vector2(Screen.width / 2f, Screen.height / 2f);
                var half = new Vector2(words[1] == "left" ? -150 : 150, 0);
                IT_Gesture.Swipe(across - half, across + half);
                Console.WriteLine("swiped " + words[1] + " across " + across);
                Host.Frame();
                break;
            case "crank":
                Crank(int.Parse(words[1]));
                Console.WriteLine("cranked " + words[1]);
                Host.Frame();
                break;
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                Console.WriteLine("waited " + words[1] + " s");
                break;
            case "key":
                Host.KeyUp(KeyCode.Space);
                Host.Frame();
                Console.WriteLine("pressed space");
                break;
            case "pause":
                Host.ApplicationPause(true);
                Console.WriteLine("paused");
                break;
            case "resume":
                Host.ApplicationPause(false);
                Host.Frame();
                Console.WriteLine("resumed");
                break;
            case "load":
                Host.LoadScene(words[1]);
                Host.Frame();
                Console.WriteLine("loaded " + words[1]);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>The active T whose path is path or ends with "/" + path; index picks among same-named ones.</summary>
    public static T Find<T>(string path, int index, Func<T, bool> usable) where T : Component
    {
        var found = UnityEngine.Object.FindObjectsOfType<T>()
            .Where(c => { var p = PathOf(c.transform); return p == path || p.EndsWith("/" + path); })
            .Where(usable).ToList();
        if (index >= found.Count) throw new ArgumentException("no active " + typeof(T).Name + " at " + path + (index > 0 ? " #" + index : ""));
        return found[index];
    }

    /// <summary>Drags the crank's handle clockwise round its circle, as a finger would, n times.</summary>
    public static void Crank(int turns)
    {
        var handle = UnityEngine.Object.FindObjectOfType<DragTarget>();
        var center = handle.transform.parent.position;
        var radius = (handle.transform.position - center).magnitude;
        var data = new PointerEventData { position = handle.transform.position };
        ExecuteEvents.Execute<IBeginDragHandler>(handle.gameObject, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
        const int steps = 12;
        for (var i = 1; i <= turns * steps; i++)
        {
            var angle = -2 * Math.PI * i / steps;
            data.position = center + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle)) * radius;
            ExecuteEvents.Execute<IDragHandler>(handle.gameObject, data, (h, d) => h.OnDrag((PointerEventData)d));
        }
        ExecuteEvents.Execute<IEndDragHandler>(handle.gameObject, data, (h, d) => h.OnEndDrag((PointerEventData)d));
    }

    /// <summary>Every active text with its path, every active image's sprite, and the buttons' state.</summary>
    public static string Show()
    {
        var lines = new List<string>();
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text)) lines.Add("text   " + PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
        }
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (image.sprite != null) lines.Add("image  " + PathOf(image.transform) + ": " + image.sprite.name);
        }
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            lines.Add("button " + PathOf(button.transform) + (button.interactable ? "" : " (not interactable)"));
        }
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            if (sprite.enabled && sprite.sprite != null) lines.Add("sprite " + PathOf(sprite.transform) + ": " + sprite.sprite.name + " at " + (Vector2)sprite.transform.position);
        }
        return string.Join("\n", lines) + "\n";
    }
}
