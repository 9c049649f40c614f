/*
 * Builds the game's scenes and prefabs out of generated GameObjects and drives them from
 * command-line words. The static constructor registers Build as SceneManager.sceneBuilder and
 * fills PrefabManager with inactive objects made by Prefab. Build creates a root for the Splash,
 * Main or Play scene, and Fill gives each empty public reference field a generated child object.
 * Main loads Splash and then walks the arguments as a script. Each command reads its operands from
 * the arguments after it, and Show prints the visible text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
    public static string scene;

    /// <summary>
    /// Runs before Main, because the first use of a static member triggers it. Four copies of one
    /// font asset give one entry per LanguageType value, which LanguageComponent indexes. Prefab
    /// names matter: PrefabManager looks up maps and champions by GameObject name and field items
    /// by itemId.
    /// </summary>
    static Host () {
        SceneManager.sceneBuilder = Build;
        LanguageManager.Instance.fonts = Enumerable.Repeat (new TMP_FontAsset (), 4).ToArray ();
        PrefabManager prefabs = PrefabManager.Instance;
        prefabs.mapPrefabs = new[] { "map_tutorial", "map_field", "map_castle" }.Select (name => Prefab<Map> (name).gameObject).ToArray ();
        prefabs.championPrefabs = new[] { Prefab<Champion> ("knight").gameObject };
        prefabs.fieldItems = new[] { "gold_0", "gold_1", "gold_2", "upgrade", "gem", "chest", "key" }.Select (Prefab<FieldItem>).ToArray ();
        prefabs.restoreItems = new[] { "hp_restore" }.Select (Prefab<FieldItem>).ToArray ();
        prefabs.costumes = new[] { Prefab<CostumeObject> ("costume_knight") };
        prefabs.weapons = new[] { Prefab<WeaponObject> ("sword_wood") };
    }

    /// <summary>
    /// Creates an inactive GameObject named after the prefab under PrefabManager, so the added
    /// component's Awake does not run. For a FieldItem, the same name becomes its itemId, e.g.
    /// "gold_1".
    /// </summary>
    static T Prefab<T> (string name) where T : Component {
        GameObject prefab = new GameObject (name);
        prefab.SetActive (false);
        prefab.transform.SetParent (PrefabManager.Instance.transform);
        T component = Fill (prefab.AddComponent<T> ());
        if (component is FieldItem item) {
            item.itemId = name;
        }
        return component;
    }

    /// <summary>
    /// Gives each public field of the component that is still null a generated value, and recurses
    /// into every component it adds. Value-type fields such as int, float or Color box to a
    /// non-null value, so they are always skipped. HideInInspector fields and the fields named
    /// champion and map are skipped too.
    /// </summary>
    static T Fill<T> (T component) where T : Component {
        foreach (FieldInfo field in component.GetType ().GetFields ()) {
            Type type = field.FieldType;
            if (field.GetValue (component) != null || field.IsDefined (typeof (HideInInspector)) || field.Name == "champion" || field.Name == "map") {
                continue;
            }
            // Sprites and font assets are created directly rather than as child objects.
            if (type == typeof (Sprite) || type == typeof (TMP_FontAsset)) {
                field.SetValue (component, Activator.CreateInstance (type));
            } else if (type == typeof (GameObject) || typeof (Component).IsAssignableFrom (type)) {
                GameObject child = new GameObject (field.Name);
                child.transform.SetParent (component.transform);
                // Fields ending in "Prefab" (e.g. canvasHpPrefab, enemyPrefab) and particle
                // systems start inactive, so templates are not live in the scene.
                child.SetActive (!field.Name.EndsWith ("Prefab") && type != typeof (ParticleSystem));
                // A Button child first gets a filled Image, then the Button itself is added below.
                if (type == typeof (Button)) {
                    Fill (child.AddComponent<Image> ());
                }
                // A new GameObject already has a Transform, so Transform fields take that one
                // instead of adding another. Any other component type is added and filled in turn.
                field.SetValue (component, type == typeof (GameObject) ? child : type == typeof (Transform) ? child.transform : Fill (child.AddComponent (type)));
            }
        }
        return component;
    }

    /// <summary>
    /// Records the scene name and keeps the root inactive until every field is wired, so components
    /// wake with their references set. An unknown name returns early and leaves the root inactive.
    /// </summary>
    static void Build (string sceneName) {
        scene = sceneName;
        Console.WriteLine ("[scene " + sceneName + "]");
        GameObject root = new GameObject (sceneName);
        root.SetActive (false);
        if (sceneName == "Splash") {
            Fill (root.AddComponent<SplashManager> ());
        } else if (sceneName == "Main") {
            root.AddComponent<Consolation.Console> ();
            MainManager main = Fill (root.AddComponent<MainManager> ());
            // The four sizes follow LanguageType order: english, korean, japanese, chinese.
            main.text_version.gameObject.AddComponent<LanguageComponent> ().fontSizes = new float[] { 28, 28, 26, 26 };
            main.color_active = Color.white;
            main.color_deactive = new Color (0.5f, 0.5f, 0.5f);
            // Reparenting the login, new-player and existing-player controls under their wrappers
            // lets one SetActive on a wrapper show or hide the whole group.
            Move (main.wrapper_login, main.button_guestlogin, main.button_facebooklogin, main.button_googlelogin);
            Move (main.wrapper_newplayer, main.input_playername, main.button_newplayer);
            Move (main.wrapper_existplayer, main.text_playername, main.button_startgame);
        } else if (sceneName == "Play") {
            PlayManager play = root.AddComponent<PlayManager> ();
            // pum is set before Fill(play), so Fill sees a non-null value and keeps this
            // PlayUIManager rather than adding a child.
            play.pum = Fill (root.AddComponent<PlayUIManager> ());
            Fill (play);
            // Moves the pause button to the root so it stays active when InitPausePanel hides the
            // panel, because Click only finds active objects.
            play.pausePanel.button_pause.transform.SetParent (root.transform);
            for (int i = 0; i < 3; i++) {
                // Gives TutorialManager three children to hide and show.
                new GameObject ("helper_" + i).transform.SetParent (play.tutorialManager.transform);
            }
        } else {
            return;
        }
        root.SetActive (true);
    }

    static void Move (GameObject wrapper, params Component[] parts) {
        foreach (Component part in parts) {
            part.transform.SetParent (wrapper.transform);
        }
    }

    public static void Load (string sceneName) { SceneManager.LoadScene (sceneName); }

    public static void Wait (float seconds) {
        // Runs one frame per 0.02 seconds, rounded; e.g. 1.5 seconds gives 75 calls.
        for (int i = 0; i < Math.Round (seconds / 0.02f); i++) {
            PlayerLoop.Frame ();
        }
    }

    public static void Click (string name) {
        // GameObject.Find returns only active objects. A missing or hidden button and a
        // non-interactable one are all reported instead of clicked.
        Button button = GameObject.Find (name)?.GetComponent<Button> ();
        if (button == null || !button.interactable) {
            Console.WriteLine ("no active button " + name);
        } else {
            button.onClick.Invoke ();
        }
    }

    public static void Type (string name, string text) { GameObject.Find (name).GetComponent<InputField> ().text = text; }

    /// <summary>
    /// Copies the mission's stage list and the chosen champion and level into GameManager, then
    /// loads the Play scene.
    /// </summary>
    public static void Play (string missionId, string championId, int level) {
        GameManager game = GameManager.Instance;
        game.missionId = missionId;
        game.stageIds = RepositoryManager.Instance.GetMissionData (missionId).stages;
        game.championId = championId;
        game.missionLevel = level;
        game.LoadPlayScene ();
    }

    public static void Show () {
        // FindObjectsOfTypeAll also returns inactive objects and assets, hence the
        // activeInHierarchy check below.
        foreach (Component component in Resources.FindObjectsOfTypeAll (typeof (Component))) {
            // Tries TextMeshPro text, then legacy Text, then a button marker. Components with none
            // of these give null and are skipped.
            string text = (component as TextMeshProUGUI)?.text ?? (component as Text)?.text ?? (component is Button button ? button.interactable ? "[button]" : "[disabled]" : null);
            if (component.gameObject.activeInHierarchy && !string.IsNullOrEmpty (text)) {
                Console.WriteLine ("  " + component.gameObject.name + ": " + text);
            }
        }
    }

    static void Main (string[] args) {
        Load ("Splash");
        // Each command moves i past the operands it reads, and unknown words are ignored. E.g.
        // "wait 2 click button_guestlogin show" runs 100 frames, clicks, then prints.
        for (int i = 0; i < args.Length; i++) {
            switch (args[i]) {
                // InvariantCulture makes "1.5" parse the same under any system locale.
                case "wait": Wait (float.Parse (args[++i], CultureInfo.InvariantCulture)); break;
                case "click": Click (args[++i]); break;
                case "type": Type (args[++i], args[++i]); break;
                case "play": Play (args[++i], args[++i], int.Parse (args[++i])); break;
                case "show": Show (); break;
            }
        }
    }
}
