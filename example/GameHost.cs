// The start: runs the game as Unity would for a player, turning typed commands into clicks,
// keys, swipes and ball contacts, and printing what a player would see (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands. The constructor points the save path and platform at the
/// host's choices, registers the scenes and loads the main menu. Run splits each line into words
/// and sends it to one action. Clicks and slider moves pass through TakesInput, which checks the
/// control and every CanvasGroup above it. Drags feed pointer positions, hit and touch ask
/// EngineHost.Contact for a contact between two colliders, each action ends with EngineHost.Step,
/// and Show prints panels, lives, characters, rings, ball and saved values.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Set only by the Application.quitting handler hooked in the constructor; Program's read loop
    /// stops once it turns true.
    /// </summary>
    public bool QuitRequested { get; private set; }
    readonly TextWriter output;

    public GameHost(string saveFolder, bool android, TextWriter output)
    {
        this.output = output;
        // CreateDirectory does nothing when the folder already exists, so an earlier save folder
        // is reused; it is made before persistentDataPath points at it.
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Application.quitting += () => QuitRequested = true;
        // Register returns at once after its first call, so a second GameHost in the same process
        // reuses the materials, assets and scene builders made the first time.
        Scenes.Register();
        EngineHost.Reset();
        // The menu load is followed by one Step, as every acting command is, before the first
        // command is read.
        SceneManager.LoadScene("Mainmenu");
        EngineHost.Step();
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any machine locale; a malformed number
    /// throws, and Program's loop prints the error and goes on.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    void Say(string line) { output.WriteLine(line); }

    public void Run(string line)
    {
        // Any run of spaces or tabs separates words; a command missing its argument, such as
        // "click" alone, throws IndexOutOfRangeException when w[1] is read.
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing, so command scripts can hold comments.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        switch (w[0])
        {
            case "wait": EngineHost.Run(Number(w[1])); break;
            case "click": Click(w[1]); break;
            case "slide": Slide(w[1], Number(w[2])); break;
            // Enum.Parse here is case-sensitive, so the key name must match a KeyCode member
            // exactly; an unknown name throws.
            case "key": EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); EngineHost.Step(); break;
            case "drag": Drag(Number(w[1]), Number(w[2])); break;
            case "hit": Hit(w[1]); break;
            case "touch": Touch(w[1], w[2]); break;
            case "show": Show(); break;
            default: Say("unknown command: " + w[0]); break;
        }
    }

    // NAME, or NAME:N for the Nth active object of that name.
    public static GameObject Find(string name)
    {
        string[] parts = name.Split(':');
        // "Button:2" skips the first active object named Button and returns the second; a plain
        // name means the first. Order follows EngineHost.Objects, and null comes back when too few
        // match.
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return EngineHost.Objects.Where(o => o.name == parts[0] && o.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
    }

    static IEnumerable<T> Above<T>(GameObject go) where T : Component
    {
        // Walks from the object itself up through each parent, yielding the T on each level
        // nearest first; Show relies on this order when it takes First() as an element's own
        // panel.
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<T>() != null) yield return t.GetComponent<T>();
    }

    // As Unity's UI: the control and every canvas group above it must take input.
    static bool TakesInput(Selectable control)
    {
        // A null control, as when the named object has no Button or Slider, fails here first, so
        // Click and Slide print a message instead of throwing. With no CanvasGroup above, All is
        // true.
        return control != null && control.enabled && control.interactable && control.gameObject.activeInHierarchy
            && Above<CanvasGroup>(control.gameObject).All(g => g.interactable && g.blocksRaycasts);
    }

    /// <summary>
    /// Counts as visible when active and no CanvasGroup from the object upward has alpha 0;
    /// interactable and blocksRaycasts play no part here.
    /// </summary>
    static bool Visible(GameObject go) { return go.activeInHierarchy && Above<CanvasGroup>(go).All(g => g.alpha > 0f); }

    void Click(string name)
    {
        GameObject go = Find(name);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (!TakesInput(button)) { Say(name + " does not take a click now"); return; }
        // onClick.Invoke calls the listeners directly, without any pointer event.
        button.onClick.Invoke();
        EngineHost.Step();
    }

    void Slide(string name, float value)
    {
        GameObject go = Find(name);
        Slider slider = go == null ? null : go.GetComponent<Slider>();
        if (!TakesInput(slider)) { Say(name + " does not take input now"); return; }
        // The value is assigned as given; the volume sliders built in Scenes have maxValue 20, so
        // settings take numbers on that scale.
        slider.value = value;
        EngineHost.Step();
    }

    void Drag(float from, float to)
    {
        // Eleven held pointer positions in tenths of the way, each followed by a Step, then a
        // release; "drag 0 100" presses at x 0, 10, and so on up to 100, with y and z always 0.
        for (int i = 0; i <= 10; i++)
        {
            EngineHost.Pointer(true, new Vector3(from + (to - from) * i / 10f, 0, 0));
            EngineHost.Step();
        }
        EngineHost.Pointer(false, new Vector3(to, 0, 0));
        EngineHost.Step();
    }

    // A contact between the ball in flight and a piece of its colour, another colour, the centre
    // or the gem.
    void Hit(string what)
    {
        SegmentDestroyer clip = SegmentDestroyer.Instance;
        GameObject ball = clip == null ? null : clip.currentBall;
        // A ball counts as in flight only when it has no parent; Show reports a parented ball as
        // ready.
        if (ball == null || ball.transform.parent != null || clip.ballsAllGone) { Say("no ball in flight"); return; }
        string color = ball.GetComponent<BallCollision>().thisMatColorTag;
        Collider target = null;
        if (what == "match" || what == "miss")
        {
            foreach (GameObject group in RingAwarenessController.Instance.allSegmentGroupPieces)
            {
                Collider piece = group == null ? null : group.GetComponentInChildren<Collider>();
                // "match" takes the first group whose child collider carries the ball's colour
                // tag, "miss" the first whose tag differs; null groups and groups without a
                // collider are passed over.
                if (piece != null && (piece.tag == color) == (what == "match")) { target = piece; break; }
            }
        }
        else if (what == "center") target = GameObject.Find("LevelCenter").GetComponent<Collider>();
        else if (what == "gem") target = clip.rGem.GetComponent<Collider>();
        // Any other word leaves target null, so only the message prints; the Step below runs
        // either way.
        if (target == null || !EngineHost.Contact(ball.GetComponent<Collider>(), target)) Say("the ball touches no " + what);
        EngineHost.Step();
    }

    void Touch(string a, string b)
    {
        GameObject first = Find(a), second = Find(b);
        // A missing name and a reported lack of contact give the same message; the Step runs
        // either way.
        if (first == null || second == null || !EngineHost.Contact(first.GetComponent<Collider>(), second.GetComponent<Collider>()))
            Say(a + " and " + b + " do not touch");
        EngineHost.Step();
    }

    void Show()
    {
        Say("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in EngineHost.Objects)
        {
            CanvasGroup panel = go.GetComponent<CanvasGroup>();
            // Only objects with a CanvasGroup that are active and not faded to alpha 0 print, each
            // as one panel line.
            if (panel == null || !Visible(go)) continue;
            // A text belongs to a panel only when that panel is the nearest CanvasGroup above it,
            // so a nested group's texts print under the nested group and never twice.
            var texts = go.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text != "" && Visible(t.gameObject) && Above<CanvasGroup>(t.gameObject).First() == panel);
            var buttons = go.GetComponentsInChildren<Button>().Where(b => TakesInput(b) && Above<CanvasGroup>(b.gameObject).First() == panel);
            Say("panel " + go.name + ": " + string.Join(" | ", texts.Select(t => t.text)) + "  [buttons: " + string.Join(", ", buttons.Select(b => b.name)) + "]");
        }
        // Lives print as three marks, O for an enabled image and . for a disabled one, for example
        // "OO." when only the third image is off.
        LivesIcons lives = XUIManager.Instance == null ? null : XUIManager.Instance.GetComponentInChildren<LivesIcons>();
        if (lives != null && Visible(lives.gameObject))
            Say("lives: " + (lives.lifeOneImg.enabled ? "O" : ".") + (lives.lifeTwoImg.enabled ? "O" : ".") + (lives.lifeThreeImg.enabled ? "O" : "."));
        // Characters print only while XUIManager reports the player-select panel opaque; a slot
        // scaled above 1.2 on x is marked as in view.
        if (PlayerSelector.Instance != null && XUIManager.Instance != null && XUIManager.Instance.playerSelectPanelIsOpaque)
            foreach (PlayerSlot slot in PlayerSelector.Instance.GetComponentsInChildren<PlayerSlot>())
                Say("character " + slot.playerSprite.name + ": " + slot.playerSlotText.text + " " + slot.playerCostText.text + (slot.transform.localScale.x > 1.2f ? " (in view)" : ""));
        // GameObject.Find returns only active objects, so the ad line appears only while that
        // child panel is active.
        GameObject ad = GameObject.Find("bootstrappingAdPanelChild");
        if (ad != null) Say("ad: " + ad.GetComponentInChildren<Image>().sprite.name + " (game paused)");
        if (XGameController.Instance != null)
        {
            CurtainController curtain = XGameController.Instance.curtainControllerScript;
            // fadingOut is checked before fadingIn; with neither, an active fade-out animator
            // object or solid curtain means the rings are hidden, and otherwise they are showing.
            string rings = curtain.fadingOut ? "coming out from the curtain" : curtain.fadingIn ? "going behind the curtain"
                : curtain.menuAndGameCurtainFadeOut.gameObject.activeInHierarchy || curtain.solidFullCurtainGO.activeInHierarchy ? "behind the curtain" : "showing";
            // Pieces left counts groups still present that hold a collider somewhere beneath them.
            Say("rings " + rings + ", display " + XGameController.Instance.levelNumberDisplay.text
                + ", pieces left " + RingAwarenessController.Instance.allSegmentGroupPieces.Count(p => p != null && p.GetComponentInChildren<Collider>() != null));
            SegmentDestroyer clip = SegmentDestroyer.Instance;
            if (clip.currentBall != null && !clip.ballsAllGone)
                Say("ball: " + clip.currentBall.GetComponent<BallCollision>().thisMatColorTag + (clip.currentBall.transform.parent == null ? " (in flight)" : " (ready)")
                    + ", drawn as " + clip.currentBall.GetComponentInChildren<SpriteRenderer>().sprite?.name + (clip.rGem.gameObject.activeInHierarchy ? ", gem " + clip.rGem.colliderTag : ""));
        }
        // playersCurrentLevel is printed plus one, so a stored 0 shows as level 1.
        Say("saved: level " + (GameVariables.playersCurrentLevel + 1) + ", levels won " + GameVariables.playerHighestLevel + ", gems " + GameVariables.playerHighestGemScore
            + ", rounds " + GameVariables.totalRoundsPlayed + ", best score " + GameVariables.playerHighestHitCount + ", sfx " + GameVariables.soundEffectsVolume
            + ", music " + GameVariables.musicVolume + ", character " + GameVariables.selectedPlayer);
    }
}
