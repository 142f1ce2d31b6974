// The start's part of the Unity player: it builds the root objects that the game's scene holds,
// and turns a player's taps, typing and joystick drags into what the engine stand-in expects.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build must run before the other calls; each input call then ends with one Engine.Frame, so the
/// game's Update sees the input before the call returns, and Wait advances whole frames.
/// </summary>
public static class Scene
{
    /// <summary>The scene's root objects, then one frame: the game starts and shows its menu.</summary>
    public static void Build()
    {
        // Reset comes first, so objects left from an earlier Build count as destroyed and the
        // clock restarts at zero before the new roots exist.
        Engine.Reset();
        PlayerPrefs.Reload();
        var cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(750, 1334);
        canvas.AddComponent<Canvas>();
        // Joystick finds the stick by the path EasyTouchControlsCanvas/MyJoyStick, so these two
        // names and this parenting must stay as they are.
        var touch = new GameObject("EasyTouchControlsCanvas");
        var joy = new GameObject("MyJoyStick");
        joy.transform.SetParent(touch.transform);
        joy.AddComponent<ETCJoystick>();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("AniManager").AddComponent<AniManager>();
        Engine.Frame();
    }

    /// <summary>
    /// A null from GameObject.Find becomes an exception, so a wrong path fails at the call that
    /// used it rather than later.
    /// </summary>
    static GameObject Find(string path) =>
        GameObject.Find(path) ?? throw new ArgumentException("no active object at " + path);

    /// <summary>A tap on an active, interactable button, then the frame it happens in.</summary>
    public static void Click(string path)
    {
        var button = Find(path).GetComponent<Button>() ?? throw new ArgumentException(path + " is not a button");
        // A disabled Button component, or one marked not interactable, is refused, because
        // invoking onClick directly would bypass both checks.
        if (!button.interactable || !button.enabled) throw new ArgumentException(path + " is not interactable");
        button.onClick.Invoke();
        Engine.Frame();
    }

    public static void Type(string path, string text)
    {
        var field = Find(path).GetComponent<InputField>() ?? throw new ArgumentException(path + " is not an input field");
        field.text = text;
        Engine.Frame();
    }

    /// <summary>
    /// Looked up on every use, so once the game hides the stick, Drag and Release throw.
    /// </summary>
    static ETCJoystick Joystick => Find("EasyTouchControlsCanvas/MyJoyStick").GetComponent<ETCJoystick>();

    /// <summary>Holds the joystick toward (x, y) until Release.</summary>
    public static void Drag(float x, float y)
    {
        Joystick.Hold(new Vector2(x, y));
        Engine.Frame();
    }

    public static void Release()
    {
        Joystick.Release();
        Engine.Frame();
    }

    /// <summary>
    /// Frames are counted as seconds times targetFrameRate, rounded: at 60, Wait(0.5f) runs 30
    /// frames and Wait(0.004f) runs none.
    /// </summary>
    public static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>The active objects under path (or the whole scene), one a line, with what they show.</summary>
    public static string Show(string path = null)
    {
        var sb = new StringBuilder();
        if (path != null) Describe(Find(path).transform, 0, sb);
        else foreach (var go in Engine.SceneObjects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
                Describe(go.transform, 0, sb);
        return sb.ToString();
    }

    /// <summary>
    /// Invariant culture, at most two decimals: 1.5f gives 1.5, 2f gives 2, 0.333f gives 0.33.
    /// </summary>
    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.name);
        // Position and scale are written only for objects that are not RectTransforms and whose
        // root is not named Canvas.
        if (!(t is RectTransform) && t.root.name != "Canvas")
        {
            sb.Append(" pos=").Append(F(t.position.x)).Append(',').Append(F(t.position.y));
            // The absolute y of lossyScale is used, so a flip on y still shows its size, and
            // values within 0.01 of 1 are left out: 1.005 prints nothing, 0.5 prints scale=0.5.
            float scale = Mathf.Abs(t.lossyScale.y);
            if (Mathf.Abs(scale - 1) > 0.01f) sb.Append(" scale=").Append(F(scale));
        }
        foreach (var c in t.GetComponents<Component>())
        {
            if (c is Text text) sb.Append(" text=\"").Append(text.text).Append('"');
            else if (c is InputField input) sb.Append(" input=\"").Append(input.text).Append('"');
            else if (c is Image img)
            {
                if (img.sprite) sb.Append(" sprite=").Append(img.sprite.name);
                if (img.fillAmount < 1) sb.Append(" fill=").Append(F(img.fillAmount));
            }
            else if (c is SpriteRenderer sr && sr.sprite) sb.Append(" sprite=").Append(sr.sprite.name);
            else if (c is Slider slider) sb.Append(" value=").Append(F(slider.value));
            else if (c is Spine.Unity.SkeletonGraphic sg) sb.Append(" skin=").Append(sg.initialSkinName);
            else if (c is Spine.Unity.SkeletonAnimation sa && sa.initialSkinName != null) sb.Append(" skin=").Append(sa.initialSkinName);
            else if (c is Button button) sb.Append(button.interactable ? " [button]" : " [button off]");
        }
        sb.AppendLine();
        // An inactive child hides its whole subtree; each level indents two more spaces.
        foreach (Transform ch in t)
            if (ch.gameObject.activeSelf) Describe(ch, depth + 1, sb);
    }
}
