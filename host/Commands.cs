// The host's commands: what a player, the physics engine and the match server would do, one a
// line, as the README's table lists them. Output is plain lines on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each input line becomes one action on the engine, the scene or the stubs. Unknown names and bad
/// arguments are printed as a single line instead of ending the program.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Splitting on spaces and tabs with empty entries removed means runs of blanks count as
        // one separator.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line, or one whose first word starts with #, is a comment and does nothing.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // The command's arguments are the words after its name; each case below reads them by
        // index.
        string[] args = words.Skip(1).ToArray();
        try
        {
            switch (words[0])
            {
                // click takes a target such as "Script.Method" and, optionally, the name of the
                // object the method is given.
                case "click": Click(args[0], args.Length > 1 ? args[1] : null); break;
                case "down": Touch("OnMouseDown", args); break;
                case "drag": Touch("OnMouseDrag", args); break;
                case "up": Touch("OnMouseUp", args); break;
                case "hit": Contact(args[0], "OnCollisionEnter2D"); break;
                case "pass": Contact(args[0], "OnTriggerEnter2D"); break;
                case "bounce": Contact(args[0], "OnCollisionExit2D"); break;
                // The invariant culture makes "0.5" parse the same way whatever the machine's
                // locale is.
                case "wait": Engine.Run(float.Parse(args[0], CultureInfo.InvariantCulture)); break;
                case "photon": Photon(args); break;
                case "rpc":
                    // The first word is the RPC name and the rest are its arguments. A false
                    // return means no handler took the name.
                    if (!PhotonNetwork.ReceiveRpc(args[0], args.Skip(1).ToArray()))
                    {
                        Console.WriteLine("unknown rpc: " + args[0]);
                    }
                    break;
                case "ad": Ad(args[0]); break;
                case "show":
                    if (args.Length == 0)
                    {
                        Show();
                    }
                    else
                    {
                        // Joining the words again with single spaces lets a name containing a
                        // space, such as "Main Camera", be given. Tabs or repeated spaces in such
                        // a name become one space.
                        Show(Object(string.Join(" ", args)));
                    }
                    break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (UnknownException e)
        {
            // Unknown names throw UnknownException, whose message is the whole output line.
            Console.WriteLine(e.Message);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // A missing argument makes args[0] or args[1] throw IndexOutOfRangeException, and an
            // unparsable number throws FormatException. Both print the full line. Any other
            // exception still leaves Run.
            Console.WriteLine("bad arguments: " + line);
        }
    }

    class UnknownException : Exception
    {
        public UnknownException(string message) : base(message)
        {
        }
    }

    static GameObject Object(string name)
    {
        // Scene.Find gives null for a name it does not know. Throwing here turns that into the
        // message Run prints.
        return Scene.Find(name) ?? throw new UnknownException("unknown object: " + name);
    }

    /// <summary>A button: the public method of the scene's script, given the named object or its Button;
    /// an inactive object or a Button that is not interactable takes no click.</summary>
    static void Click(string target, string argument)
    {
        // "ControllerScript.Play" splits into a script name and a method name. Without a dot the
        // method name is empty, so the lookup below fails with "unknown method".
        string[] parts = target.Split('.');
        // The first script of that type name across all engine objects is taken, in Engine.Objects
        // order, whether or not its object is active.
        MonoBehaviour script = Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(s => s.GetType().Name == parts[0])
            ?? throw new UnknownException("unknown script: " + parts[0]);
        // Only public instance methods are found; static and private ones count as unknown.
        MethodInfo method = script.GetType().GetMethod(parts.Length > 1 ? parts[1] : "", BindingFlags.Instance | BindingFlags.Public)
            ?? throw new UnknownException("unknown method: " + target);
        ParameterInfo[] parameters = method.GetParameters();
        GameObject obj = argument == null ? null : Object(argument);
        // A method with parameters cannot be called without an object to pass. A parameterless one
        // may still be given an object, which is then only checked for clickability.
        if (parameters.Length > 0 && obj == null)
        {
            throw new UnknownException(target + " needs an object");
        }
        // With no Button, ?. gives null, and null == false is false. So only an existing Button
        // that is not interactable blocks the click, along with an inactive object.
        if (obj != null && (!obj.activeInHierarchy || obj.GetComponent<Button>()?.interactable == false))
        {
            Console.WriteLine("no click: " + argument + " is inactive or not interactable");
            return;
        }
        // Each parameter gets the object itself if it is typed GameObject, otherwise the object's
        // Button. When obj is null, parameters is empty, so the lambda never runs.
        Engine.Call(script, method, parameters.Select(p => p.ParameterType == typeof(GameObject) ? obj : (object)obj.GetComponent<Button>()).ToArray());
    }

    static void Touch(string message, string[] args)
    {
        // With two numbers the mouse position is set before the message is sent. With fewer, the
        // last position stays, so "drag" alone repeats it.
        if (args.Length >= 2)
        {
            Input.mousePosition = new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
        }
        // The single-player surface is tried before the multiplayer one; only the first active of
        // them gets the message.
        GameObject surface = FirstActive("Controller", "Multi");
        if (surface == null)
        {
            Console.WriteLine("no touch surface");
            return;
        }
        surface.SendMessage(message);
    }

    /// <summary>The first of the named objects that is active: the touch surface, the flying ball.</summary>
    static GameObject FirstActive(params string[] names)
    {
        // Order of the names sets priority. Names Scene.Find does not know give null and are
        // skipped, as are inactive objects.
        return names.Select(Scene.Find).FirstOrDefault(o => o != null && o.activeInHierarchy);
    }

    /// <summary>The flying ball meets the named object; an inactive object, a disabled collider or a ball at rest gives no contact.</summary>
    static void Contact(string name, string message)
    {
        // An unknown name throws before any contact check, so it reports "unknown object" rather
        // than "no contact".
        GameObject obj = Object(name);
        GameObject ball = FirstActive("Ball", "BallMulti");
        Collider2D collider = obj.GetComponent<Collider2D>();
        // A ball whose Rigidbody2D is not simulated counts as resting. An object without a
        // Collider2D cannot be met.
        if (ball == null || !ball.GetComponent<Rigidbody2D>().simulated || !obj.activeInHierarchy || collider == null || !collider.enabled)
        {
            Console.WriteLine("no contact with " + name);
            return;
        }
        // The message goes to the ball, not to the object. A trigger gets the object's Collider2D,
        // while a collision enter or exit gets a Collision2D built around the object.
        ball.SendMessage(message, message == "OnTriggerEnter2D" ? (object)collider : new Collision2D(obj));
    }

    static void Photon(string[] args)
    {
        // An opponent can only join or leave a room we are in. Waiting players and server failures
        // need no room.
        if ((args[0] == "join" || args[0] == "leave") && PhotonNetwork.room == null)
        {
            Console.WriteLine("no opponent can " + args[0] + ": we are in no room");
            return;
        }
        switch (args[0])
        {
            // The room defaults to "room0" when no third word is given.
            case "wait": PhotonNetwork.AddWaitingPlayer(args[1], args.Length > 2 ? args[2] : "room0"); break;
            case "join": PhotonNetwork.OpponentJoins(args[1]); break;
            case "leave": PhotonNetwork.OpponentLeaves(); break;
            // Server failures reach the scripts as the named Photon callbacks.
            case "connectfail": PhotonNetwork.ServerCallback("OnFailedToConnectToPhoton"); break;
            case "joinfail": PhotonNetwork.ServerCallback("OnPhotonJoinRoomFailed"); break;
            case "busy": PhotonNetwork.ServerCallback("OnPhotonMaxCccuReached"); break;
            default: throw new UnknownException("unknown photon command: " + args[0]);
        }
    }

    static void Ad(string what)
    {
        switch (what)
        {
            // This flag covers one video: the video stub clears it when a loaded video is shown.
            case "early": AdService.CloseNextVideoEarly = true; break;
            // Loading keeps failing until "ad ok" is given.
            case "fail": AdService.FailLoading = true; break;
            case "ok": AdService.FailLoading = false; break;
            default: throw new UnknownException("unknown ad command: " + what);
        }
    }

    /// <summary>Seen: active in the hierarchy and not scaled to nothing.</summary>
    static bool Visible(GameObject obj)
    {
        // Every transform from the object up to its root is checked. A zero x scale anywhere hides
        // it; the y and z scales are not looked at.
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0)
            {
                return false;
            }
        }
        return obj.activeInHierarchy;
    }

    /// <summary>What is on screen: active panels, visible texts and images, the ball, the aim dots.</summary>
    static void Show()
    {
        List<GameObject> seen = Engine.Objects.Where(Visible).ToList();
        // These holders are always on screen, so they are left out of the panel list.
        string[] holders = { "objsound", "cvPlay", "cvPopup", "cvCombo" };
        // Panels are the visible objects whose names start with "cv" or "obj".
        Console.WriteLine("panels: " + string.Join(", ", seen.Where(o => (o.name.StartsWith("cv") || o.name.StartsWith("obj")) && !holders.Contains(o.name)).Select(o => o.name)));
        foreach (GameObject obj in seen)
        {
            // Empty texts are skipped. Newlines become spaces so each text stays on one output
            // line.
            if (obj.GetComponent<Text>() is Text text && text.text != string.Empty)
            {
                Console.WriteLine("text " + obj.name + ": " + text.text.Replace("\n", " "));
            }
            if (obj.GetComponent<Image>() is Image image && image.sprite != null)
            {
                Console.WriteLine("image " + obj.name + ": " + image.sprite.name);
            }
        }
        // Sounds are the children of objsound that are themselves active. "(Clone)" is removed so
        // an instance shows under its prefab's name.
        Console.WriteLine("sounds playing: " + string.Join(", ", Children(Scene.Find("objsound")).Where(o => o.activeSelf).Select(o => o.name.Replace("(Clone)", ""))));
        if (FirstActive("Ball", "BallMulti") is GameObject ball)
        {
            Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
            // Casting to Vector2 drops z from the printed position.
            Console.WriteLine("ball " + ball.name + ": at " + (Vector2)ball.transform.position + " velocity " + body.velocity + (body.simulated ? " flying" : " resting"));
        }
        foreach (string line in new[] { "line", "lineMulti" })
        {
            GameObject dots = Scene.Find(line);
            // An aim line is reported only while its parent, the single or the multiplayer play
            // area, is active in the hierarchy.
            if (dots.transform.parent.gameObject.activeInHierarchy)
            {
                // Dots are counted by activeSelf, so the count holds even while the line itself is
                // hidden.
                int count = Children(dots).Count(o => o.activeSelf);
                Console.WriteLine("aim " + line + ": " + count + " dots enabled, " + (dots.activeSelf ? "shown" : "hidden"));
            }
        }
    }

    /// <summary>One object's state.</summary>
    static void Show(GameObject obj)
    {
        // activeSelf true but activeInHierarchy false means an ancestor is inactive.
        Console.WriteLine(obj.name + ": " + (obj.activeInHierarchy ? "active" : obj.activeSelf ? "active, under an inactive parent" : "inactive")
            + ", at " + (Vector2)obj.transform.position + ", rotation " + obj.transform.eulerAngles + ", scale " + (Vector2)obj.transform.localScale + ", " + obj.transform.childCount + " children");
        foreach (Component c in obj.GetComponents<Component>())
        {
            string state = null;
            // The first matching case wins. A null state leaves the component unprinted, and an
            // empty state prints its type name alone.
            switch (c)
            {
                case Text text: state = "\"" + text.text.Replace("\n", " ") + "\""; break;
                case Image image: state = image.sprite?.name ?? "no sprite"; break;
                case RawImage raw: state = (raw.texture?.name ?? "no texture") + ", alpha " + raw.color.a; break;
                case Button button: state = button.interactable ? "interactable" : "not interactable"; break;
                case Rigidbody2D body: state = "velocity " + body.velocity + (body.simulated ? ", simulated" : ", not simulated"); break;
                case Collider2D collider: state = collider.enabled ? "enabled" : "disabled"; break;
                // An Animator with no triggers yields null, so it is left out.
                case Animator animator: state = animator.triggers.Count == 0 ? null : "triggers " + string.Join(", ", animator.triggers); break;
                case SkeletonAnimation skeleton: state = Track(skeleton.AnimationState); break;
                case SkeletonGraphic skeleton: state = Track(skeleton.AnimationState); break;
                case ParticleSystem particles: state = particles.isPlaying ? "playing" : particles.isPaused ? "paused" : "stopped"; break;
                case Light light: state = "intensity " + light.intensity.ToString("0.00"); break;
                // A SpriteRenderer without a sprite gives null and is left out.
                case SpriteRenderer renderer: state = renderer.sprite?.name; break;
                case CanvasScaler scaler: state = "match " + scaler.matchWidthOrHeight; break;
                case Camera camera: state = "size " + camera.orthographicSize; break;
                // Transform is always present and is already covered by the line above, so it is
                // not printed.
                case Transform _: break;
                default: state = ""; break;
            }
            if (state != null)
            {
                Console.WriteLine("  " + c.GetType().Name + (state.Length > 0 ? ": " + state : ""));
            }
        }
    }

    static IEnumerable<GameObject> Children(GameObject obj)
    {
        // Children are produced in index order and read lazily, each time the sequence is
        // enumerated.
        return Enumerable.Range(0, obj.transform.childCount).Select(i => obj.transform.GetChild(i).gameObject);
    }

    static string Track(Spine.AnimationState state)
    {
        Spine.TrackEntry current = state.GetCurrent(0);
        // The current animation on track 0 is listed first, then each queued one, e.g. "track 0
        // idle then win".
        return current == null ? "no animation" : "track 0 " + current.Name + string.Concat(state.Queue(0).Select(e => " then " + e.Name));
    }
}
