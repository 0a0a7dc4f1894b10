// Stand-in for the player's fingers and eyes: clicks an NGUI control by its name, as NGUI's camera
// would on a tap, and describes what is on screen (the visible labels, sprites and buttons of
// each active root object).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayerInput
{
    /// <summary>Clicks the first active control of that name (a "(Clone)" suffix is ignored)
    /// whose collider takes taps, or else the 2D Toolkit UI item of that name; false when there is
    /// none.</summary>
    public static bool Click(string name)
    {
        foreach (UIEventListener listener in Object.FindObjectsOfType<UIEventListener>())
            if ((listener.name == name || listener.name == name + "(Clone)") && listener.Click()) return true;
        foreach (tk2dUIItem item in Object.FindObjectsOfType<tk2dUIItem>())
            if ((item.name == name || item.name == name + "(Clone)") && item.Click()) return true;
        return false;
    }

    /// <summary>Taps the middle of the active 3D collider of that name (the actors' touch
    /// colliders) as seen from the battle camera (tagged "ButtomCamera", else the main camera); the
    /// game sees the button go down in the next frame. False when there is no such collider.</summary>
    public static bool Touch(string name)
    {
        GameObject battle = GameObject.FindGameObjectWithTag("ButtomCamera");
        Camera camera = battle != null ? battle.GetComponent<Camera>() : Camera.main;
        if (camera == null) return false;
        foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            if (box.enabled && (box.name == name || box.name == name + "(Clone)"))
            {
                Input.Tap(camera.WorldToScreenPoint(box.transform.TransformPoint(box.center)));
                return true;
            }
        return false;
    }

    public static string Show()
    {
        var text = new StringBuilder();
        text.AppendLine("scene: " + Application.loadedLevelName);
        foreach (GameObject root in Player.RootObjects())
        {
            if (!root.activeInHierarchy) continue;
            Camera camera = root.GetComponent<Camera>();
            if (camera != null && root.GetComponent<UICamera>() == null)
                text.AppendLine("[" + root.name + "] at " + root.transform.position);
            foreach (Transform child in root.transform)
            {
                var lines = new List<string>();
                Describe(child, 1, lines);
                if (lines.Count == 0) continue;
                text.AppendLine("[" + child.name.Replace("(Clone)", "") + "]");
                foreach (string line in lines) text.AppendLine(line);
            }
        }
        return text.ToString();
    }

    static void Describe(Transform t, int depth, List<string> lines)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var parts = new List<string>();
        UIEventListener listener = t.GetComponent<UIEventListener>();
        if (listener != null && listener.onClick != null && listener.Tappable) parts.Add("button " + t.name);
        foreach (UISprite s in t.GetComponents<UISprite>()) if (s.enabled && s.spriteName != "") parts.Add("sprite " + s.spriteName + (s.fillAmount < 1f ? " " + Mathf.RoundToInt(s.fillAmount * 100f) + "%" : ""));
        foreach (UILabel l in t.GetComponents<UILabel>()) if (l.enabled && l.text != "") parts.Add("\"" + l.text + "\"");
        foreach (TextMeshPro m in t.GetComponents<TextMeshPro>()) if (m.enabled && m.text != "") parts.Add("\"" + m.text + "\"");
        tk2dUIItem item = t.GetComponent<tk2dUIItem>();
        if (item != null && item.isActiveAndEnabled && item.sendMessageTarget != null) parts.Add("button " + t.name);
        foreach (tk2dBaseSprite s in t.GetComponents<tk2dBaseSprite>()) if (s.enabled && s.spriteName != "") parts.Add("sprite " + s.spriteName);
        foreach (tk2dTextMesh m in t.GetComponents<tk2dTextMesh>()) if (m.enabled && m.text != "") parts.Add("\"" + m.text + "\"");
        Animator animator = t.GetComponent<Animator>();
        if (animator != null && animator.enabled && animator.StateName != "") parts.Add("animation " + animator.StateName);
        int next = depth;
        if (parts.Count > 0) { lines.Add(new string(' ', depth * 2) + string.Join("  ", parts)); next++; }
        foreach (Transform child in t) Describe(child, next, lines);
    }
}
