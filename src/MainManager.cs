/*
 * Runs the title and login screen. Awake picks the logo for the saved language, fills the version
 * label, fades in from black, resets the agree and processing panels, wires the buttons, and then
 * calls InitMainManager so SyncManager starts auth once the listeners exist. Each login path hides
 * the login wrapper and shows the processing wrapper before handing off to LoginManager or
 * SyncManager. A new player's name is checked by its trimmed length and then sent to SyncManager
 * as Base64. Start applies the saved sound settings, and the start button fades into the lobby
 * scene.
 */
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class MainManager : MonoBehaviour {
    [Header ("UI")]
    public ClientUpdatePanel panel_clientupdate;
    public AgreePanel panel_agree;
    public OverUIPanel processingOverUI;
    public GameObject wrapper_processing;
    public TextMeshProUGUI text_login;
    public TextMeshProUGUI text_version;
    public Button button_version;
    /// <summary>
    /// Counts taps on the version button. Every fifth tap toggles the console, and the count is
    /// never reset.
    /// </summary>
    public int consoleCount = 0;

    [Header ("Logo")]
    public Image image_logo;
    public Sprite sprite_logo_eng;
    public Sprite sprite_logo_kr;
    public Sprite sprite_logo_jp;
    public Sprite sprite_logo_sc;

    [Header ("Login")]
    public Button button_guestlogin;
    public Button button_facebooklogin;
    public Button button_googlelogin;
    public Button button_startgame;
    public GameObject wrapper_login;

    [Header ("New Player")]
    public GameObject wrapper_newplayer;
    public InputField input_playername;

    public Button button_newplayer;

    [Header ("Exsist Player")]
    public GameObject wrapper_existplayer;
    public Text text_playername;

    [Header ("Transition")]
    public SceneTransition transition;

    [Header ("Color")]
    public Color color_active;
    public Color color_deactive;

    [Header ("Test")]
    public Button button_initadmob;

    void Awake () {
        // Any language not matched below falls back to the English logo.
        LanguageType languageType = LanguageManager.Instance.GetLanguageTypeFromPref ();
        if (languageType == LanguageType.english) {
            image_logo.sprite = sprite_logo_eng;
        } else if (languageType == LanguageType.korean) {
            image_logo.sprite = sprite_logo_kr;
        } else if (languageType == LanguageType.japanese) {
            image_logo.sprite = sprite_logo_jp;
        } else if (languageType == LanguageType.chinese) {
            image_logo.sprite = sprite_logo_sc;
        } else {
            image_logo.sprite = sprite_logo_eng;
        }

        // Joins the translated prefix with Application.version, then lets LanguageComponent set
        // the font type and size for the current language.
        text_version.text = LanguageManager.Instance.GetTranslate ("ui_version") + " " + Application.version;
        text_version.GetComponent<LanguageComponent> ().UpdateFontType ();
        text_version.GetComponent<LanguageComponent> ().UpdateFontSize ();

        wrapper_processing.SetActive (false);

        transition.gameObject.SetActive (true);
        // Starts fully covered in black, then fades out over 0.5 seconds to reveal the screen.
        transition.InitSceneTransition (Color.black, SceneTransitionStatus.shown);
        transition.FadeOutTransition (0.5f);

        // Each overlay is activated first and then put into its closed or hidden state.
        panel_agree.gameObject.SetActive (true);
        panel_agree.CloseAgreePanel ();

        processingOverUI.gameObject.SetActive (true);
        processingOverUI.HideOverUIPanel (false);

        button_guestlogin.onClick.AddListener (() => {
            MasterAudio.PlaySound ("cursor");
            OnPressGuestLogin ();
        });
        button_facebooklogin.onClick.AddListener (() => {
            MasterAudio.PlaySound ("cursor");
            OnPressFacebookLogin ();
        });
        button_googlelogin.onClick.AddListener (() => {
            MasterAudio.PlaySound ("cursor");
            OnPressGoogleLogin ();
        });

        // Starts disabled until the name field holds an acceptable name.
        button_newplayer.interactable = false;
        button_newplayer.GetComponent<Image> ().color = color_deactive;
        input_playername.onValueChanged.AddListener ((string stringValue) => {
            // Both checks use the trimmed length, which must be 2 to 20. For example, " a " trims
            // to "a" (length 1) and stays disabled, while "Ann" (length 3) enables the button.
            button_newplayer.interactable = stringValue.Trim ().Length >= 2 && stringValue.Trim ().Length <= 20 ? true : false;
            button_newplayer.GetComponent<Image> ().color = stringValue.Trim ().Length >= 2 && stringValue.Trim ().Length <= 20 ? color_active : color_deactive;
        });
        button_newplayer.onClick.AddListener (() => {
            MasterAudio.PlaySound ("cursor");
            OnPressPlayerConfirm ();
        });

        // The click disables the button both here and inside OnPressStartGame, so repeated taps
        // cannot start a second fade.
        button_startgame.interactable = false;
        button_startgame.GetComponent<Image> ().color = color_deactive;
        button_startgame.onClick.AddListener (() => {
            MasterAudio.PlaySound ("startgame");
            OnPressStartGame ();
            button_startgame.interactable = false;
        });

        InitMainManager ();

        button_version.onClick.AddListener (() => {
            consoleCount++;
            // Taps 5, 10, 15 and so on toggle the console, while taps 1 to 4 do nothing.
            if (consoleCount % 5 == 0) {
                this.gameObject.GetComponent<Consolation.Console> ().Toggle ();
            }
        });
    }

    void Start () {
        // Saved on/off flags map to full volume (1) or mute (0), with no levels in between.
        float soundEffect = GameManager.Instance.GetSoundEffectActive () ? 1 : 0;
        MasterAudio.MasterVolumeLevel = soundEffect;

        float bgm = GameManager.Instance.GetMusicActive () ? 1 : 0;
        MasterAudio.PlaylistMasterVolume = bgm;

        MasterAudio.StopPlaylist ();

    }

    public void InitMainManager () {
        // SyncManager is initialised before its auth is started.
        SyncManager.Instance.InitSyncManager ();
        SyncManager.Instance.AuthInit ();
    }

    public void OnPressGuestLogin () {
        Debug.Log ("OnPressGuestLogin");
        wrapper_login.SetActive (false);
        wrapper_processing.SetActive (true);

        // The guest id is read from LoginManager as it stands before GuestLogin runs.
        GameManager.Instance.SetGuestAutoLogin (true);
        GameManager.Instance.SetGuestIdentityId (LoginManager.Instance.guestIdentityId);

        LoginManager.Instance.GuestLogin ();
    }

    public void OnPressFacebookLogin () {
        wrapper_login.SetActive (false);
        wrapper_processing.SetActive (true);

        //페이스북 프로시저 실행
        if (!FB.IsInitialized) {
            Debug.LogError ("Facebool SDK in not initialized. fix the logic");
        } else {
            // Reached only when the Facebook SDK is already initialised.
            SyncManager.Instance.FBLogin ();
        }
    }

    public void OnPressGoogleLogin () {
        Debug.Log ("OnPressGoogleLogin()");
        wrapper_login.SetActive (false);
        wrapper_processing.SetActive (true);

        LoginManager.Instance.GGLogin ();
    }

    public void OnPressPlayerConfirm () {

        wrapper_processing.SetActive (true);
        wrapper_newplayer.SetActive (false);

        var encoding = new System.Text.UTF8Encoding ();
        // Encodes the untrimmed field text, even though validation used the trimmed length. For
        // example, "Ann" gives the bytes 41 6E 6E and the Base64 "QW5u".
        byte[] bytes = encoding.GetBytes (input_playername.text);
        var userNameBase64 = System.Convert.ToBase64String (bytes);

        SyncManager.Instance.PutPlayer (userNameBase64);
    }

    public void OnPressStartGame () {

        button_startgame.interactable = false;
        // Fades in over 1 second and hands GameManager.LoadLobbyScene to the transition.
        transition.FadeInTransition (1.0f, GameManager.Instance.LoadLobbyScene);
    }
}
