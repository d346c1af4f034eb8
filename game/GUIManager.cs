/*
 * Draws the game's Unity immediate-mode interface from OnGUI and picks what to show by the loaded
 * scene's name. Those choices are splash messages, the main menu with its New, Continue and
 * Multiplayer pages, and, in gameplay scenes, the HUD handlers plus a panel where stat points are
 * spent while initialCustomization is set. Update latches whether the left mouse button or Return
 * went down this frame. Awake caches the option and content managers that the menu code reads, so
 * it must run before the first OnGUI pass. Starting a profile or entering the lobby sets
 * sceneMenuLoad for one second through a coroutine, which disables the menu page's controls
 * meanwhile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

[Serializable()] public partial class GUIManager : MonoBehaviour
{
    // Screen.
    private Vector2 screen = Vector2.zero;
    /// <summary>
    /// Cached once in Awake; content supplies the menu's label texts and its success sound, so both
    /// are null until Awake has run.
    /// </summary>
    private OptionManager options;
    private ContentManager content;
    /// <summary>
    /// When false, OnGUI returns before even setting the skin, so every menu, message and HUD
    /// element drawn by this class disappears at once.
    /// </summary>
    public bool drawGUI = true;
    // Skin.
    public GUISkin guiSkin;
    public GUISkin guiSkinMenu;
    public Texture2D logo;
    // Menu.
    public Texture2D mainMenuBackground;
    public Texture2D mainMenu;
    public Texture2D mainMenuNew;
    public Texture2D mainMenuContinue;
    public Texture2D menuCharacters;
    public Texture2D headerCharacters;
    public Texture2D iconCharacters;
    public Texture2D iconCharactersOn;
    public Texture2D headerHints;
    public Texture2D iconHints;
    public Texture2D iconHintsOn;
    public Texture2D iconBackMenu;
    public Texture2D menuQuests;
    public Texture2D headerQuests;
    public Texture2D iconQuests;
    public Texture2D iconQuestsOn;
    public Texture2D menuOptions;
    public Texture2D headerOptions;
    public Texture2D iconOptions;
    public Texture2D iconOptionsOn;
    public Texture2D iconClose;
    public Texture2D iconConfirm;
    public Texture2D iconCancel;
    public Texture2D iconAdd;
    public Texture2D iconAddOn;
    public Texture2D iconRemove;
    public Texture2D iconRemoveOn;
    public Texture2D iconHealth;
    public Texture2D iconMana;
    public Texture2D iconAttack;
    public Texture2D iconAttackOn;
    public Texture2D iconAgility;
    public Texture2D iconAgilityOn;
    public Texture2D iconVitality;
    public Texture2D iconVitalityOn;
    public Texture2D iconMagic;
    public Texture2D iconMagicOn;
    public Texture2D iconRegeneration;
    public Texture2D iconRegenerationOn;
    public Texture2D scrollSmallLeftOn;
    public Texture2D scrollSmallRightOn;   
    public Texture2D mapIcon;
    // In-Game.
    public Texture2D character;
    public Texture2D characterOn;
    public Texture2D mana;
    public Texture2D rage;
    public Texture2D comboImg;
    public Texture2D squareImg;
    public Texture2D dysanTex; 
    public Texture2D dysanTexCarreRouge;
    public Texture2D minigameBoard;
    public Texture2D selectionMarker;
    /// <summary>
    /// Indexed by the current language index in ShowCustomization, so the array needs an entry for
    /// every index that language option can return.
    /// </summary>
    public Texture2D[] statsExplications = new Texture2D[12];
    public Texture2D scroll;
    public Texture2D confirmationGUI;
    public Texture2D confirmationGUI2;
    public Texture2D[] mapIcons = new Texture2D[0];
    public Texture2D[] mapIconsOn = new Texture2D[0];
    public Texture2D[] portraitBGs = new Texture2D[0];
    public Texture2D portraitBG;
    public Texture2D[] portraitHealth = new Texture2D[0];
    public Texture2D[] portraitMana = new Texture2D[0];
    // Hints To Add In Code Directly Because I'm Lazy.
    public GameSpecific.HintData[] hints = new GameSpecific.HintData[0];
    /// <summary>
    /// While true in a single-player gameplay scene, comboImg is drawn each OnGUI pass.
    /// </summary>
    [HideInInspector()] public bool combo;
    public bool keycodeShortName;
    /// <summary>
    /// Set in Awake, so if several GUIManager objects wake, the last one to do so replaces the
    /// earlier reference.
    /// </summary>
    static GUIManager singleton;
    /// <summary>
    /// True only during the frame in which Mouse0 or Return was pressed, because GetKeyDown reports
    /// just the first frame of a press; Update refreshes it every frame.
    /// </summary>
    public bool MouseButtonDown;
    /// <summary>
    /// ShowMenu draws a page only for "New", "Continue" or "Multiplayer"; any other value, the
    /// empty string included, leaves just the background and menu art. It is reset to empty when a
    /// profile starts or the lobby loads.
    /// </summary>
    [HideInInspector()] public string menuPage = string.Empty;
    /// <summary>
    /// Each entry gets its own start and delete buttons on the Continue page, stacked 4.5 units
    /// apart.
    /// </summary>
    [HideInInspector()] public string[] profiles = new string[0];
    /// <summary>
    /// Zero hides the caption under the menu; any other value is cast to ButtonPurpose to build the
    /// caption's text key.
    /// </summary>
    [HideInInspector()] public int menuHighlight = 0;
    private string playerAccountName = "tttttt";
    private string playerAccountMail = "tttttt";
    private string playerAccountPass = "tttttt";
    /// <summary>
    /// Raised by the LockSceneControl coroutine and lowered one second later; while true the menu
    /// page's controls are disabled.
    /// </summary>
    private bool sceneMenuLoad;
    /// <summary>
    /// Frame count at the most recent level load, used by ShowSceneMenu to hold back the menu for a
    /// set number of frames.
    /// </summary>
    private int sceneMenuFrame;
    /// <summary>
    /// Horizontal positions of the three menu pages. Each starts at 101 and slides left at 15 units
    /// per second until it rests at 84. Traced at 60 fps, each frame moves it about 0.25, so the
    /// 17-unit trip takes roughly 68 frames.
    /// </summary>
    [HideInInspector()] public float _menuNew = 101;
    [HideInInspector()] public float _menuContinue = 101;
    [HideInInspector()] public float _menuMultiplayer = 101;
    /// <summary>
    /// While true, ShowCustomization draws the stat panel and locks the camera on every pass. Only
    /// the confirm button with zero points left clears it.
    /// </summary>
    private bool initialCustomization;
    /// <summary>
    /// Name of the profile chosen for deletion. It is filled together with showDelete by the
    /// Continue page's remove buttons and is read when the delete box is shown.
    /// </summary>
    private string profileDelete = string.Empty;
    private bool showDelete;
    private string page = "Characters";
    private string tab = "Character";
    private int selectedForm;
    private int selectedInventorySlot;
    private int selectedAttack;
    [HideInInspector()] public int previewIndex4 = -1;
    private int selectedHint = -1;
    private bool showUnload;
    private bool isLoadingMenu;
    private int transformationOffset;
    private int transformationOffset2;
    private bool editLanguage;
    private bool editQuality;
    private Vector2 scrollview;
    private string currentControl = string.Empty;
    private int mapIconIndex;
    private string message = string.Empty;
    private float messageTick;
    private string message2 = string.Empty;
    private float messageTick2;
    private Texture2D hint;
    private string hintArg1 = string.Empty;
    private string hintArg2 = string.Empty;
    private bool showTrackQuestDialog;
    private int trackQuestDialogIndex;
    [HideInInspector()] public Hashtable quest = new Hashtable();
    private string dialogEvent = string.Empty;
    [HideInInspector()] public string dialog = string.Empty;
    private Hashtable thumbnails = new Hashtable();
    private bool showPortrait = true;
    private bool minigame;
    // Credits.
    public bool showCredits;
    public float creditOffset;
    public float creditSpeed = 0.75f;
    private string textCredits =
        "Sample Interactive\nDungeon Gate\n\n" +
        "Producer / Producteur\n\tAlex Martin\n\n" +
        "Creative Director / Directeur Créatif\n\tAlex Martin\n\n" +
        "Lead Programmer / Programmeur\n\tSam Carter\n\n" +
        "Programmers / Programmeurs\n\tJordan Ellis\n\tTaylor Brooks\n\n" +
        "Concept Arts / Arts Concepts\n\tMorgan Hayes\n\n" +
        "Special Effects Artists / Artistes d'Effets Spéciaux\n\tCasey Reed\n\tRiley Stone\n\n" +
        "Technical Artists / Artistes Technique\n\tCasey Reed\n\tRiley Stone\n\tJamie Cole\n\n" +
        "Character Artists / Modeleurs de Personnages\n\tDrew Parker\n\tQuinn Baker\n\tAvery Lane\n\n" +
        "Environment Designers / Designers d'Environnements\n\tCasey Reed\n\tAlex Martin\n\tParker Gray\n\n" +
        "Environment Artists / Artistes d'Environnements\n\tCasey Reed\n\tDrew Parker\n\tMorgan Hayes\n\tJamie Cole\n\t" +
        "Parker Gray\n\tAvery Lane\n\tQuinn Baker\n\tRiley Stone\n\tRobin Hale\n\tDana Price\n\t" +
        "Chris Wells\n\tKim Foster\n\n" +
        "2D Artists / Artistes 2D\n\tPat Young\n\tMorgan Hayes\n\tAvery Lane\n\n" +
        "Animators / Animateurs\n\tLee Hunt\n\tCasey Reed\n\tTerry Walsh\n\tBlake Ward\n\tCameron Fields\n\tReese Bell\n\n" +
        "Level & Game Designers / Concepteurs de Jeux & de Niveaux\n\tSydney Cross\n\tEmerson Lowe\n\tAlex Martin\n\tCasey Reed\n\tJordan Ellis\n\n" +
        "Audio Designer / Concepteur de Sons\n\tJesse Nolan";  
    // Sounds.
    public AudioClip rectHoverSound;
    public AudioClip rectClickSound;
    public AudioClip rectMenuOpen;
    public AudioClip rectMenuChange;
    public float audioVolume = 0.4f;
    /// <summary>
    /// Cleared to an empty Rect after the customization stat rows whenever hoveredFrame stayed
    /// false through them.
    /// </summary>
    Rect rectHover;    
    [HideInInspector()] public bool hoveredFrame;

    /// <summary>
    /// Caches the managers before any OnGUI pass uses them, and publishes this instance as the
    /// singleton.
    /// </summary>
    public void Awake() 
    {
        singleton = this;
        options = OptionManager.Get();
        content = ContentManager.Get();
    }

    /// <summary>
    /// Recording the load frame starts the menu scene's frame delay in ShowSceneMenu from this
    /// level's first frame.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        sceneMenuFrame = Time.frameCount;
    }

    public void Update()
    {
        MouseButtonDown = Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Return);
    }
    
    /// <summary>
    /// Everything here reruns on every GUI event, so widget state lives in fields rather than
    /// locals. screen holds one percent of the window size; for example, 1920×1080 gives (19.2,
    /// 10.8).
    /// </summary>
    public void OnGUI() 
    {
        if (!drawGUI)
        {
            return;
        }
        GUI.skin = guiSkin;
        screen = new Vector2(Screen.width * 0.01f, Screen.height * 0.01f);
        // This check is not exclusive: after the splash messages, the minigame or camera branch
        // below still runs in the same pass.
        if (Application.loadedLevelName == "1_Splash") HandleMessageMenu();
        // The minigame takes over the whole interface. While it runs, no menu, message or HUD
        // handler is drawn, and without a main camera nothing past the splash messages is drawn
        // either.
        if (minigame) HandleMinigame();
        else if (Camera.main != null)
        {
            // Later calls draw over earlier ones, so the delete confirmation and messages appear
            // on top of the menu and credits.
            if (Application.loadedLevelName == "2_Menu") 
            {
                ShowSceneMenu();
                DrawCredits();
                ConfirmDelete();
                HandleMessage();
            } 
            else
            {
                HandleMessage();
                // 0_Black Or 1_Splash Or 2_Menu Or 3_CutScene_1 Or 4_Intro Or 5_Dream.
                if (Application.loadedLevelName != "0_Black" && Application.loadedLevelName != "1_Splash" && Application.loadedLevelName != "2_Menu" && Application.loadedLevelName != "3_CutScene_1" && Application.loadedLevelName != "4_Intro" && Application.loadedLevelName != "5_Dream" && Application.loadedLevelName != "119_MultiplayerLobby" && Application.loadedLevelName != "25_Loading")
                {
                    if (!GameManager.multiplayer && combo) GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(49, 36, 4.5f, 8), comboImg);
                    ShowCustomization();
                    // The unload confirmation can survive only in a paused single-player game;
                    // anywhere else it is dropped before the handlers run.
                    if (GameManager.multiplayer || !GameManager.paused) showUnload = false;
                    // While the unload confirmation is up, every handler below draws with its
                    // controls disabled. GUI.enabled is restored before ConfirmUnload so that
                    // box's own buttons stay usable.
                    GUI.enabled = !showUnload;
                    HandlePause();
                    HandleMap();
                    HandleDamage();
                    HandleStatus();
                    HandleHint();
                    HandleQuest();
                    HandleDialog();
                    HandleTrackQuestDialog();
                    HandleBehaviour();
                    DrawCredits();
                    GUI.enabled = true;
                    ConfirmUnload();
                }
            }
        }
    }

    private void ShowSceneMenu()
    {
        // A blank label is drawn for this many frames after the menu scene loaded before the menu
        // appears, so a larger value delays the menu longer; zero or a negative value draws the
        // menu on the first pass.
        int max = (int) content.GetLabelSettingFloat("UI", "screenRes", "x");
        // Example: with max at 3 and the scene loaded on frame 100, frames 100 to 102 draw only
        // the blank label, and the menu first appears on frame 103.
        if (Time.frameCount - sceneMenuFrame < max)
        {
            GUI.skin = guiSkin;
            GUI.Label(WildUtilities.WildUtilities.GUI2.Rect(0, 38, 50, 50, max), " ");
            return;
        }
        GUI.skin = guiSkin;
        // Background, menu panel and logo are drawn first so that ShowMenu's page widgets land on
        // top of them.
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(0, 0, 100, 100), mainMenuBackground);
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(6, 18.5f, 59, 29.25f), mainMenu);
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(65, 0, 35, 115), logo);
        ShowMenu();
    }

    void LockSceneControl()
    {
        // Convenience overload that always posts the "system-Working" message.
        StartCoroutine(LockSceneControl(true));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so with Time.timeScale at zero sceneMenuLoad would stay
    /// raised.
    /// </summary>
    IEnumerator LockSceneControl(bool showMessage)
    {
        sceneMenuLoad = true;
        if (showMessage) MessageRequest(ContentManager.Get().GetOtherDialogText("system-Working"));
        yield return new WaitForSeconds(1);
        sceneMenuLoad = false;
    }  

    /// <summary>
    /// Removes every run of characters outside ASCII letters and digits. For example, "Jo hn_2!"
    /// becomes "John2", and "Élise" becomes "lise" because accented letters are dropped too. A null
    /// input makes Regex.Replace throw ArgumentNullException.
    /// </summary>
    public virtual string CleanString(string input) 
    {
        return Regex.Replace(input, "[^A-Za-z0-9]+", string.Empty);
    }  

    public virtual void MenuNewGame()
    {
        // The position is clamped only on the call after it reaches or passes 84, so it can sit
        // just below 84 for one frame before settling.
        if (_menuNew > 84) _menuNew -= Time.deltaTime * 15;
        else _menuNew = 84;
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(_menuNew, 57f, 12f, 10), mainMenuNew);
    }

    public virtual void MenuContinue()
    {
        if (_menuContinue > 84) _menuContinue -= Time.deltaTime * 15;
        else _menuContinue = 84;
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(_menuContinue, 63f, 12.5f, 19), mainMenuContinue);
    }

    public virtual void MenuMultiplayer()
    {
        if (_menuMultiplayer > 84) _menuMultiplayer -= Time.deltaTime * 15;
        else _menuMultiplayer = 84;
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer, 74.5f, 12.5f, 19), mainMenuContinue);
    }

    /// <summary>
    /// The main menu's pages, opened by the MenuButtons through menuPage; the hovered button's
    /// name shows under the menu. The page controls wait while a load is starting
    /// (sceneMenuLoad) and while the delete box is open.
    /// </summary>
    void ShowMenu()
    {
        // The caption key is "menu-" plus the ButtonPurpose member name. A value that matches no
        // member converts to its digits instead.
        if (menuHighlight != 0) GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(6, 48, 59, 5), content.GetOtherDialogText("menu-" + (ButtonPurpose)menuHighlight), "MainMenuText");
        // Page controls stay disabled while a load is starting or while the delete box is open,
        // and GUI.enabled is set back to true at the end.
        GUI.enabled = !sceneMenuLoad && !showDelete;
        if (menuPage == "New")
        {
            MenuNewGame();
            GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(_menuNew + 1, 57.5f, 10, 3), content.GetOtherDialogText("menu-ProfileName"), "MenuTextSmall");
            // The name starts as the machine's user name and keeps only letters and digits.
            LevelManager.Get().profile = CleanString(GUI.TextField(WildUtilities.WildUtilities.GUI2.Rect2(_menuNew + 1, 61, 8, 4), LevelManager.Get().profile));
            // CreateProfile refuses a name already in use, with its message; an empty name does nothing.
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(_menuNew + 9, 60.5f, 2.5f, 5), iconConfirm, "Clear") && LevelManager.Get().profile != string.Empty && LevelManager.Get().CreateProfile(LevelManager.Get().profile))
                StartProfile(LevelManager.Get().profile);
        }
        else if (menuPage == "Continue")
        {
            MenuContinue();
            // Row i sits at height 64 + i × 4.5; the third profile (i = 2), for example, is drawn
            // at 73.
            for (int i = 0; i < profiles.Length; i++)
            {
                if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(_menuContinue + 1, 64 + i * 4.5f, 8.5f, 4), profiles[i], "MainMenuText")) StartProfile(profiles[i]);
                // Opens ConfirmDelete for this profile.
                if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(_menuContinue + 9.5f, 64 + i * 4.5f, 2, 4), iconRemove, "Clear"))
                {
                    profileDelete = profiles[i];
                    showDelete = true;
                }
            }
        }
        else if (menuPage == "Multiplayer")
        {
            MenuMultiplayer();
            GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 0.5f, 76, 4, 3.5f), content.GetOtherDialogText("menu-AccountName"), "MenuTextSmall");
            // Each field is reassigned from its own return value every pass. That write-back is
            // what keeps typed text from being lost on the next GUI event.
            playerAccountName = GUI.TextField(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 4.5f, 76, 7, 3.5f), playerAccountName);
            GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 0.5f, 80, 4, 3.5f), content.GetOtherDialogText("menu-AccountMail"), "MenuTextSmall");
            playerAccountMail = GUI.TextField(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 4.5f, 80, 7, 3.5f), playerAccountMail);
            GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 0.5f, 84, 4, 3.5f), content.GetOtherDialogText("menu-AccountPass"), "MenuTextSmall");
            playerAccountPass = GUI.PasswordField(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 4.5f, 84, 7, 3.5f), playerAccountPass, '*');
            // Only the account name has to be non-empty before the click is accepted; the mail and
            // password fields are not checked here.
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(_menuMultiplayer + 5, 88, 2.5f, 5), iconConfirm, "Clear") && playerAccountName != string.Empty)
            {
                AudioPlayer.Get().PlayAudio(content.soundSuccess, 1);
                LockSceneControl();
                // The lobby's NetworkManager reads the name back as the account's "username".
                PlayerAccount.Instance.Remember("username", playerAccountName);
                // menuPage is cleared before the lobby loads, so a return to the menu scene shows
                // no page open.
                menuPage = string.Empty;
                Application.LoadLevel("119_MultiplayerLobby");
            }
        }
        GUI.enabled = true;
    }

    /// <summary>
    /// LoadProfile runs before StartGame. StartGame is started as a coroutine on LevelManager
    /// rather than on this component.
    /// </summary>
    void StartProfile(string _profile)
    {
        // Loads the profile's row (model, options, save counter) and starts its game.
        AudioPlayer.Get().PlayAudio(content.soundSuccess, 1);
        LockSceneControl();
        LevelManager.Get().LoadProfile(_profile);
        menuPage = string.Empty;
        LevelManager.Get().StartCoroutine(LevelManager.Get().StartGame(_profile));
    }

    void ShowCustomization()
    {
        if (!initialCustomization)
        {
            return;

        }
        // The camera receives Lock on every GUI pass while the panel is open; confirming is the
        // only path here that sends Unlock.
        Camera.main.gameObject.SendMessage("Lock");
        GameSpecific.TransformationInfo transfo = PlayerManager.Get().transformations[0];
        // The whole panel shifts right by 32 units when the first transformation's asset
        // identifier is "Dysan", and by 0 otherwise.
        int offset = transfo.assetIdentifier == "Dysan" ? 32 : 0;
        ContentManager contentManager = ContentManager.Get();
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(13, 10, 40, 80), statsExplications[OptionManager.Get().GetLanguageIndex()]);
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(55, 10, 20, 80), scroll);
        // The thumbnail path is built from the asset identifier; for "Dysan" it is
        // "Creatures/_Highlight/Dysan".
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25 + offset, 12.5f, 6, 10), GetThumbnail("Creatures/_Highlight/" + transfo.assetIdentifier));
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(27 + offset, 22, 20, 8), contentManager.GetOtherDialogText("system-statPoints") + " : " + PlayerManager.Get().statPoints, "MenuTextBig2");
        // The health and mana buttons take no action on a click. Only the five stats below have
        // add and remove buttons.
        if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 26, 5, 8), iconHealth, "Clear")) { }
        // The y component of the health vector is what is displayed; mana below is shown the same
        // way.
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 28, 7, 8), contentManager.GetOtherDialogText("stat-Health") + ":\n\t" + PlayerManager.Get().playerStatistics.health.y.ToString(), "MenuTextSmall");
        if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 32.5f, 5, 8), iconMana, "Clear")) { }
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 34.5f, 7, 8), contentManager.GetOtherDialogText("stat-Mana") + ":\n\t" + PlayerManager.Get().playerStatistics.mana.y.ToString(), "MenuTextSmall");
        // Cleared before the stat rows so that, after them, rectHover is kept only if something in
        // this pass set hoveredFrame.
        hoveredFrame = false;
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 39, 4.75f, 8), iconAttack);
        // Each stat row works the same way, and rows sit 6.5 units apart starting at 39. The
        // hovered icon's button is the only one whose click is acted on; the plain icon is drawn
        // when the cursor is elsewhere, and its result is ignored.
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 40.55f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 40.55f, 1.5f, 2.4f), iconAddOn, "Clear")) IncreaseStatistic("Attack");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 40.55f, 1.5f, 2.4f), iconAdd, "Clear");
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 43.05f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 43.05f, 1.5f, 2.4f), iconRemoveOn, "Clear")) DecreaseStatistic("Attack");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 43.05f, 1.5f, 2.4f), iconRemove, "Clear");
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 40.1f, 7, 8), contentManager.GetOtherDialogText("stat-Attack") + ":\n\t" + PlayerManager.Get().playerStatistics.attack.ToString(), "MenuTextSmall");
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 45.5f, 4.75f, 8), iconAgility);
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 47.05f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 47.05f, 1.5f, 2.4f), iconAddOn, "Clear")) IncreaseStatistic("Agility");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 47.05f, 1.5f, 2.4f), iconAdd, "Clear");
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 49.55f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 49.55f, 1.5f, 2.4f), iconRemoveOn, "Clear")) DecreaseStatistic("Agility");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 49.55f, 1.5f, 2.4f), iconRemove, "Clear");
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 46.6f, 7, 8), contentManager.GetOtherDialogText("stat-Agility") + ":\n\t" + PlayerManager.Get().playerStatistics.agility.ToString(), "MenuTextSmall");
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 52, 4.75f, 8), iconVitality);
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 53.55f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 53.55f, 1.5f, 2.4f), iconAddOn, "Clear")) IncreaseStatistic("Vitality");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 53.55f, 1.5f, 2.4f), iconAdd, "Clear");
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 56.15f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 56.15f, 1.5f, 2.4f), iconRemoveOn, "Clear")) DecreaseStatistic("Vitality");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 56.15f, 1.5f, 2.4f), iconRemove, "Clear");
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 53.1f, 7, 8), contentManager.GetOtherDialogText("stat-Vitality") + ":\n\t" + PlayerManager.Get().playerStatistics.vitality.ToString(), "MenuTextSmall");
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 58.5f, 4.75f, 8), iconMagic);
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 60.05f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 60.05f, 1.5f, 2.4f), iconAddOn, "Clear")) IncreaseStatistic("Magic");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 60.05f, 1.5f, 2.4f), iconAdd, "Clear");
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 62.65f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 62.65f, 1.5f, 2.4f), iconRemoveOn, "Clear")) DecreaseStatistic("Magic");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 62.65f, 1.5f, 2.4f), iconRemove, "Clear");
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 59.6f, 7, 8), contentManager.GetOtherDialogText("stat-Magic") + ":\n\t" + PlayerManager.Get().playerStatistics.magic.ToString(), "MenuTextSmall");
        GUI.DrawTexture(WildUtilities.WildUtilities.GUI2.Rect2(25.5f + offset, 65, 4.75f, 8), iconRegeneration);
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 66.55f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 66.55f, 1.5f, 2.4f), iconAddOn, "Clear")) IncreaseStatistic("Regeneration");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 66.55f, 1.5f, 2.4f), iconAdd, "Clear");
        if (CursorIsWithin(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 69.05f, 1.5f, 2.4f)))
        {
            if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 69.05f, 1.5f, 2.4f), iconRemoveOn, "Clear")) DecreaseStatistic("Regeneration");
        }
        else GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(29.65f + offset, 69.05f, 1.5f, 2.4f), iconRemove, "Clear");
        GUI.Label(WildUtilities.WildUtilities.GUI2.Rect2(31.5f + offset, 66.1f, 7, 8), contentManager.GetOtherDialogText("stat-Regeneration") + ":\n\t" + PlayerManager.Get().playerStatistics.regeneration.ToString(), "MenuTextSmall");
        if (!hoveredFrame) rectHover = new Rect();
        if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(28 + offset, 78, 5, 8), iconConfirm, "Clear"))
        {
            AudioSource audio = (AudioSource) GameObject.Find("AudioPlayer").GetComponent(typeof(AudioSource));
            // Confirming is refused with the failure sound while any stat point remains unspent.
            if (PlayerManager.Get().statPoints > 0)
            {
                AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1);
            }
            else
            {
                AudioPlayer.Get().PlayAudio(ContentManager.Get().soundSuccess, 1);
                // Clearing the flag first stops the panel from drawing on the next pass. The
                // remaining steps record the PDstart memory, finish customization, stop attacking,
                // save, and then unlock the camera and the player.
                initialCustomization = false;
                ContentManager.Get().SetMemory("PDstart", 1);
                PlayerManager.Get().FinishCustomization();
                PlayerManager.GetScript().statistics.attacking = false;
                LevelManager.Get().SaveGame(false);
                Camera.main.gameObject.SendMessage("Unlock");
                EventManager.Get().SendMessage("UnlockPlayer");
            }
        }
        if (GUI.Button(WildUtilities.WildUtilities.GUI2.Rect2(32 + offset, 78, 5, 8), iconCancel, "Clear"))
        {
            AudioPlayer.Get().PlayAudio(ContentManager.Get().soundFailure, 1);
            // Cancel puts the pool back to 15 points and each of the five spendable stats back to
            // 3; health and mana are left unchanged.
            PlayerManager.Get().statPoints = 15;
            PlayerManager.Get().playerStatistics.attack = 3;
            PlayerManager.Get().playerStatistics.agility = 3;
            PlayerManager.Get().playerStatistics.vitality = 3;
            PlayerManager.Get().playerStatistics.magic = 3;
            PlayerManager.Get().playerStatistics.regeneration = 3;
        }
    }

    /// <summary>
    /// Callers pass one of the five names the switch handles. With no points left it returns at
    /// once, with no change and no sound. Example: with 15 points and attack at 3, one Attack click
    /// leaves 14 points and attack at 4, plays the success sound, and then calls
    /// DetermineStatistics so it reads the new value.
    /// </summary>
    void IncreaseStatistic(string statistic)
    {
        if (PlayerManager.Get().statPoints < 1) return;
        PlayerManager.Get().statPoints -= 1;
        switch (statistic)
        {
            case "Attack":
                PlayerManager.Get().playerStatistics.attack += 1;
                break;
            case "Agility":
                PlayerManager.Get().playerStatistics.agility += 1;
                break;
            case "Vitality":
                PlayerManager.Get().playerStatistics.vitality += 1;
                break;
            case "Magic":
                PlayerManager.Get().playerStatistics.magic += 1;
                break;
            case "Regeneration":
                PlayerManager.Get().playerStatistics.regeneration += 1;
                break;
        }
        // The success sound plays through the AudioSource on the GameObject named "AudioPlayer",
        // which must exist in the scene.
        AudioSource audio = (AudioSource) GameObject.Find("AudioPlayer").GetComponent(typeof(AudioSource));
        audio.clip = ContentManager.Get().soundSuccess;
        audio.Play();
        PlayerManager.GetScript().DetermineStatistics();
    }
}
