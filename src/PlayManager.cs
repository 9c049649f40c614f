/*
 * Runs one play session of a mission: it builds the map and champion for each stage, counts down
 * the mission timer, and decides between clear, failure and time-over. Start loads the first
 * stage, applies boost upgrades, starts waves and sends an initial mission log, while FixedUpdate
 * drains the timer. Other components report events back through public callbacks such as
 * OnChampionDead, OnChampionTakeDamage, ClearGame, AddCombo and MakeEnemyDeadReward. The flags
 * isTimeOver and isClear are shared state that keep the three endings from overriding each other.
 * Each ending waits three seconds, freezes time through Pause and opens the result panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Newtonsoft.Json;

public class PlayManager : MonoBehaviour
{
    public bool useGizmo;

    public PlaySceneState playSceneState;

    /// <summary>
    /// Set once the countdown has run out in a non-tutorial game; later champion death and stage
    /// clear return early when it is set.
    /// </summary>
    public bool isTimeOver;

    /// <summary>
    /// Filled from the server reply in PutMissionLogSuccess.
    /// </summary>
    public DDBLog missionLog;

    public bool isTutorial;

    /// <summary>
    /// Set by ClearGame, even when the clear itself is ignored, so FixedUpdate stops raising a
    /// time-over from then on.
    /// </summary>
    public bool isClear;

    [Header("Manager")]
    public PlayUIManager pum;
    public InputManager inputManager;
    public MapManager mapManager;
    public CameraController cameraController;
    public WaveManager waveManager;
    public TutorialManager tutorialManager;

    [Header("Sun")]
    public Light sun;

    [Header("Stage")]
    public int currentStageId;

    public int difficulty;

    [Header("Map")]
    public Map map;

    [Header("Enemy")]
    public List<Enemy> enemies = new List<Enemy>();

    [Header("Champion")]
    public Champion champion;

    public ParticleSystem upgradeEffect;

    public ChampionSpotLight spotLightPrefab;

    [Header("Time")]
    public float time;

    /// <summary>
    /// Elapsed seconds, counted up alongside time while the countdown runs.
    /// </summary>
    public float playTime;

    public List<Character> characters = new List<Character>();

    [Header("Character")]
    public Transform characterContainer;

    [Header("Item")]
    public Transform itemContainer;

    [Header("Effect")]
    public Transform effectContainer;

    [Header("Combo")]
    public float comboTime = 1f;

    public int comboCount;
    Coroutine comboCoroutine;

    public bool isComboCounting;

    [Header("Score, Currency")]
    public int score;

    public int coin;

    public int gem;

    public int key;

    public int chest;

    public int exp;

    [Header("Item Spawn")]
    public static float coinItemRatio = 782f;

    public static float upgradeItemRatio = 150f;

    public static float hpRestoreItemRatio = 50f;

    public static float gemItemRatio = 10f;

    public static float keyItemRatio = 8f;

    /// <summary>
    /// A zero weight makes the chest band empty, so no chest is dropped.
    /// </summary>
    public static float chestItemRatio = 0f;

    [Header("Panels")]
    public PausePanel pausePanel;
    public ResultPanel resultPanel;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        // Replaces any inspector value with the PlayUIManager on the same GameObject, which every
        // later UI call depends on.
        pum = GetComponent<PlayUIManager>();

        // Each panel is activated before its init call, in case it starts inactive in the scene.
        pausePanel.gameObject.SetActive(true);
        pausePanel.InitPausePanel();

        resultPanel.gameObject.SetActive(true);
        resultPanel.InitResultPanel();

        MasterAudio.StartPlaylist("sakura");

        isTutorial = GameManager.Instance.missionId.Equals("tutorial");
        // In the tutorial the timer display is reset right away; otherwise the tutorial helpers
        // are hidden.
        if(isTutorial)
        {
            pum.UpdateTimer(0f, false, false);
        }
        else
        {
            tutorialManager.HideAllHelper();
        }
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        playSceneState = PlaySceneState.play;

        difficulty = GameManager.Instance.missionLevel;

        // 캐릭터 생성, 업그레이드 수치 적용 후 wave spawn 시작
        PlayCharacterStats playStats = new PlayCharacterStats(-1, 0, 0, 0, 0, 0, 0);
        LoadStage(GameManager.Instance.stageIds[0], GameManager.Instance.championId, playStats);

        // Boost upgrades go through UpgradeChampion after the champion exists, so each one adds to
        // the champion's counters and plays the upgrade sound and effect.
        if (GameManager.Instance.boostStats.hpUpgrade != 0)
            UpgradeChampion(UpgradeType.hp, GameManager.Instance.boostStats.hpUpgrade);

        if (GameManager.Instance.boostStats.dashRangeUpgrade != 0)
            UpgradeChampion(UpgradeType.dashRange, GameManager.Instance.boostStats.dashRangeUpgrade);

        if (GameManager.Instance.boostStats.dashCountUpgrade != 0)
            UpgradeChampion(UpgradeType.dashCount, GameManager.Instance.boostStats.dashCountUpgrade);

        if (GameManager.Instance.boostStats.attackUpgrade != 0)
            UpgradeChampion(UpgradeType.attack, GameManager.Instance.boostStats.attackUpgrade);

        if (GameManager.Instance.boostStats.attackRadiusUpgrade != 0)
            UpgradeChampion(UpgradeType.attackRadius, GameManager.Instance.boostStats.attackRadiusUpgrade);

        if (GameManager.Instance.boostStats.magnetUpgrade != 0)
            UpgradeChampion(UpgradeType.magnet, GameManager.Instance.boostStats.magnetUpgrade);

        // Waves start only after the champion and its boosts are in place.
        waveManager.SetWave(GameManager.Instance.stageIds[0]);
        waveManager.StartWave(0, 0, true);

        // Refreshed after the boosts because an hp boost changes the maximum hp.
        pum.UpdateHpSlider(champion);

        StageModel stageData = RepositoryManager.Instance.GetStageData(GameManager.Instance.stageIds[0]);

        // 난이도 및 stageIndex/total stage 갱신
        pum.SetStageLabel(stageData);

        SetLight(stageData, GameManager.Instance.missionLevel);

        // set mission contents
        MissionModel mission = RepositoryManager.Instance.GetMissionData(GameManager.Instance.missionId);

        if (mission.missionId.Equals("tutorial"))
        {
            tutorialManager.StartTutorial();
        }

        // The mission time is read only after the tutorial check, and the per-run counters are
        // reset before the first score display.
        time = mission.time;

        playTime = 0f;
        score = 0;
        isTimeOver = false;

        pum.UpdateScore(0, 0, 0.2f);
        PutMissionLog();
    }


    /// <summary>
    /// This function is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    void FixedUpdate()
    {
        // Time
        if (playSceneState == PlaySceneState.play)
        {
            // Truncating to int lets the timer label refresh only when the whole second changes,
            // not on every physics step.
            int oldTime = (int)time;

            // Once time is over the countdown freezes, so playTime stops at the moment of timeout.
            if (!isTimeOver)
            {
                time -= Time.fixedDeltaTime;
                playTime += Time.fixedDeltaTime;
            }
                

            int newTime = (int)time;

            if (oldTime != newTime)
            {
                pum.UpdateTimer(time, true, true);
            }

            // Because the cast truncates toward zero, this fires as soon as time falls below 1.0,
            // e.g. at 0.98. It is skipped after a clear or a death. In the tutorial time is held
            // at 0 each step and no timeout is raised.
            if (newTime <= 0 && !isTimeOver && !isClear && champion.hp > 0)
            {
                time = 0f;

                if (!isTutorial)
                {
                    MasterAudio.PlaySound("timeout");
                    OnTimeOver();
                }
            }
        }
    }

    /// <summary>
    /// Registers the run with the server as waiting; PutMissionLogSuccess or PutMissionLogFail
    /// later switch the processing animation to its result.
    /// </summary>
    private void PutMissionLog()
    {
        // Create Mission Log
        // PlayerID & playID
        DDBLog log = new DDBLog(PlayerManager.Instance.playerData.PlayerId,
            null,
            DDBLogType.mission.ToString(),
            GameManager.Instance.missionId,
            difficulty,
            GameManager.Instance.championId,
            -1, -1,
            ResultType.Wait.ToString().ToLower(),
            null);

        StartCoroutine(SyncManager.Instance.PutMissionLog(log));
        pum.animaotr_processing.SetTrigger("processing");
    }

    /// <summary>
    /// Rebuilds the scene for a stage: the old map and its hp canvases are destroyed, a new map is
    /// loaded, the champion is recreated at the map's champion spot with the carried-over
    /// playStats, the camera is retargeted, and leftover enemies are destroyed.
    /// </summary>
    private void LoadStage(int stageId, string championId, PlayCharacterStats playStats)
    {
        Debug.Log("PlayManager.LoadStage(" + stageId + ")");

        this.currentStageId = stageId;

        StageModel stageData = RepositoryManager.Instance.GetStageData(stageId);

        characters.Clear();
        if (map != null)
        {
            map.RemoveCanvasHp();
            Destroy(map.gameObject);
        }

        map = mapManager.LoadMap(stageData.mapId);

        PlayerChampionModel playerChampionData = RepositoryManager.Instance.GetPlayerChampionData(championId);

        CharacterStats stats = RepositoryManager.Instance.GetChampionStats(championId, playerChampionData, -1);
        Champion newChampion = MakeChampion(championId, map.championPosition.position, stats, playStats);

        pum.UpdateUpgradeStatus(newChampion);
        pum.UpdateAttack(newChampion.attack);
        pum.UpdateSpeed(newChampion.walkSpeed);
        pum.UpdateBlockRate(50);

        cameraController.SetTarget(newChampion);
        cameraController.SetCameraPosition(map.championPosition.position);
        cameraController.Zoom(GameManager.Instance.CameraSizeOption.zoomInSize, GameManager.Instance.CameraSizeOption.cameraSize, 1f);

        // Enemies are destroyed last, so the new champion and map already exist when the old
        // stage's enemies go away.
        foreach (Enemy enemy in enemies)
        {
            Destroy(enemy.gameObject);
        }
        enemies.Clear();
    }

    /// <summary>
    /// Any previous champion is destroyed along with its hp and message canvases and removed from
    /// characters before the new one is made, so at most one champion is tracked.
    /// </summary>
    public Champion MakeChampion(string championId, Vector3 position, CharacterStats stats, PlayCharacterStats playStats)
    {
        if (this.champion != null)
        {
            Destroy(this.champion.gameObject);
            characters.Remove(this.champion);

            if (this.champion.canvasHp != null)
                Destroy(this.champion.canvasHp.gameObject);

            if (this.champion.canvasMessage != null)
                Destroy(this.champion.canvasMessage.gameObject);
        }

        ChampionModel championModelData = RepositoryManager.Instance.GetChampionData(championId);
        PlayerChampionModel playerChampionData = RepositoryManager.Instance.GetPlayerChampionData(championId);

        GameObject championPrefab = PrefabManager.Instance.GetChampionPrefab(championId);
        // The 180 degree yaw sets the champion's starting facing.
        GameObject championObject = Instantiate(championPrefab, position, Quaternion.Euler(new Vector3(0, 180, 0)));

        Champion champion = championObject.GetComponent<Champion>();
        // The field is set before InitChampion so the rest of the manager already points at the
        // new champion.
        this.champion = champion;

        champion.InitChampion(championModelData, stats, playStats);

        championObject.transform.SetParent(characterContainer);

        characters.Add(champion);

        // spotlight
        ChampionSpotLight spotLight = Instantiate(spotLightPrefab);

        spotLight.transform.SetParent(championObject.transform);
        spotLight.transform.localPosition = Vector3.zero;

        // The spotlight starts dark; ChampionDeadLight raises it to 8 when the champion dies.
        spotLight.spotLight.intensity = 0;
        champion.spotLight = spotLight;

        // Equipment
        ChampionEquipment equipment = champion.equipment.GetComponent<ChampionEquipment>();

        PlayerEquipmentModel playerCostume = RepositoryManager.Instance.GetEquippedPlayerEquipment(championId, EquipmentType.costume);
        CostumeObject costumeObject = PrefabManager.Instance.GetCostume(playerCostume.equipmentId);
        equipment.UpdateCostume(costumeObject, false);

        PlayerEquipmentModel playerWeapon = RepositoryManager.Instance.GetEquippedPlayerEquipment(championId, EquipmentType.weapon);
        WeaponObject weaponObject = PrefabManager.Instance.GetWeapon(playerWeapon.equipmentId);
        equipment.UpdateWeapon(weaponObject, false);

        champion.SetBodyRendererReference();

        // outline
        if (champion.GetComponent<Outline>() != null)
            Destroy(champion.GetComponent<Outline>());

        Outline outline = champion.gameObject.AddComponent<Outline>();
        outline.OutlineMode = Outline.Mode.SilhouetteOnly;
        outline.OutlineWidth = 2f;
        Color outlineColor = Color.blue;
        // The parsed hex value overwrites the Color.blue start value through the out parameter.
        ColorUtility.TryParseHtmlString("#4096FF", out outlineColor);
        outline.OutlineColor = outlineColor;

        return champion;
    }

    /// <summary>
    /// The champion's current hp and all six upgrade counters are packed into playStats so they
    /// survive into the next stage. The load itself runs in LoadNextStageHelper after a 2.5 second
    /// fade-in.
    /// </summary>
    public void LoadNextStage(int stageId, int difficulty)
    {
        Debug.Log("PM.LoadNextStage()");

        this.difficulty = difficulty;

        PlayCharacterStats playStats = new PlayCharacterStats(champion.hp, champion.maxHpUpgrade, champion.dashRangeUpgrade, champion.dashCountUpgrade, 
            champion.attackUpgrade, champion.attackRadiusUpgrade, champion.magnetUpgrade);
        pum.transition.FadeInTransition(2.5f, LoadNextStageHelper, stageId, GameManager.Instance.championId, playStats);
    }

    private void LoadNextStageHelper(int stageId, string championId, PlayCharacterStats playStats)
    {
        // Effects and field items from the finished stage are cleared before the new stage loads;
        // enemies are cleared inside LoadStage.
        DestroyChildGameObject(effectContainer);
        DestroyChildGameObject(itemContainer);
        LoadStage(stageId, championId, playStats);
        waveManager.SetWave(stageId);
        waveManager.StartWave(0, 0, true);
        // The fade-out starts only after the stage and its waves are in place.
        pum.transition.FadeOutTransition(0.5f);

        pum.UpdateHpSlider(champion);
        pum.SetStageLabel(RepositoryManager.Instance.GetStageData(stageId));
    }

    public void AddExp(int value)
    {
        exp += value;
    }

    /// <summary>
    /// The death sound plays and the playlist stops before the time-over check, so they happen even
    /// when the rest is skipped.
    /// </summary>
    public void OnChampionDead(Champion champion, Enemy enemy)
    {
        Debug.Log("PlayManager.OnChampionDead()");
        MasterAudio.PlaySound("noh");
        MasterAudio.StopPlaylist();

        if (isTimeOver)
        {
            Debug.Log("timeover so championdead is ignored");
            return;
        }

        // Failure opens the result panel after three seconds. The "you died" message waits one
        // second and comes with a zoom, and the light fade starts at once.
        StartCoroutine(OnMissionFailureHelper());

        pum.OnChampionDead();
        pum.UpdateHpSlider(champion);

        string[] messages = new string[] { LanguageManager.Instance.GetTranslate("ui_youdied") };
        float[] durations = new float[] { 1.0f };
        StartCoroutine(OnChampionDeadHelper(1f, messages, durations));
        StartCoroutine(ChampionDeadLight(0f, 2f));
    }

    /// <summary>
    /// After the delay, shows the messages in red and zooms the camera back from cameraSize to
    /// zoomInSize, the reverse of the zoom used in LoadStage.
    /// </summary>
    private IEnumerator OnChampionDeadHelper(float delay, string[] messages, float[] durations)
    {
        yield return new WaitForSeconds(delay);
        pum.SetCenterMessageLabel(messages, durations, Color.red, null);
        cameraController.Zoom(GameManager.Instance.CameraSizeOption.cameraSize, GameManager.Instance.CameraSizeOption.zoomInSize, 1f);
    }

    /// <summary>
    /// Fades the sun from its current intensity to 0 while raising the champion's spotlight from 0
    /// to 8. percent grows by deltaTime / duration each frame; with duration 2 it reaches 1 after
    /// about two seconds of scaled time. The final assignments pin the exact end values that the
    /// loop can overshoot.
    /// </summary>
    private IEnumerator ChampionDeadLight(float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        float initialSunIntensity = sun.intensity;

        Debug.Log("initialSunIntensity: " + initialSunIntensity);

        float percent = 0;
        while (percent <= 1)
        {
            percent += Time.deltaTime * (1 / duration);
            sun.intensity = Mathf.Lerp(initialSunIntensity, 0f, percent);
            champion.spotLight.spotLight.intensity = Mathf.Lerp(0f, 8f, percent);
            yield return null;
        }

        sun.intensity = 0f;
        champion.spotLight.spotLight.intensity = 8;
    }

    public void OnTimeOver()
    {
        Debug.Log("PlayManager.OnTimeOver()");

        MasterAudio.PlaySound("noh");

        // Set before anything else so ClearGame and OnChampionDead, which check it, ignore later
        // calls.
        isTimeOver = true;

        // Unlike the enemies list, this search also reaches inactive Enemy objects.
        Enemy[] enemies = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Enemy)) as Enemy[];
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].OnTimeOver();
        }

        StartCoroutine(OnTimeOverHelper());

        string[] messages = new string[] { LanguageManager.Instance.GetTranslate("ui_timeover") };
        float[] durations = new float[] { 1.0f };
        pum.SetCenterMessageLabel(messages, durations, Color.red, null);
    }

    /// <summary>
    /// The three ending helpers share one pattern: wait three seconds of scaled time, freeze the
    /// game, then open the result panel with that outcome.
    /// </summary>
    public IEnumerator OnMissionFailureHelper()
    {
        yield return new WaitForSeconds(3f);
        Pause();
        resultPanel.OpenResultPanel(ResultType.Failed, 1.0f);
    }

    public IEnumerator OnMissionClearHelper()
    {
        yield return new WaitForSeconds(3f);
        Pause();
        resultPanel.OpenResultPanel(ResultType.Clear, 1.0f);
    }

    public IEnumerator OnTimeOverHelper()
    {
        yield return new WaitForSeconds(3f);
        Pause();
        resultPanel.OpenResultPanel(ResultType.Timeover, 1.0f);
    }

    public void OnChampionTakeDamage(Champion champion, Enemy enemy)
    {
        pum.UpdateHpSlider(champion);

        // The ratio uses startingHp as the maximum, e.g. 49 / 100 = 0.49 shows the blood effect
        // and the spoken line, while 50 / 100 does not.
        float hpPercent = (float)champion.hp / champion.startingHp;

        if (hpPercent < 0.5f)
        {
            pum.ShowBloodEffect();
            champion.Say(LanguageManager.Instance.GetTranslate("say_no"), 3f);
        }
    }


    public void AddScore(int value)
    {
        int oldValue = score;
        score += value;

        // The old and new values are passed together so the UI can animate between them.
        pum.UpdateScore(oldValue, score);
    }

    public void AddCoin(int value)
    {
        coin += value;
    }

    public void AddGem(int value)
    {
        gem += value;
    }

    public void AddChest(int value)
    {
        chest += value;
    }

    public void AddKey(int value)
    {
        key += value;
    }

    /// <summary>
    /// The first hit only starts the timer; each later hit within comboTime restarts it and shows
    /// the running count in white, so the timer always ends comboTime after the latest hit.
    /// </summary>
    public void AddCombo()
    {
        comboCount++;

        if (isComboCounting)
        {
            if (comboCoroutine != null)
                StopCoroutine(comboCoroutine);

            comboCoroutine = StartCoroutine(AddComboTimer());
            pum.UpdateComboPanel(comboCount, Color.white, false);
        }
        else
        {
            isComboCounting = true;
            comboCoroutine = StartCoroutine(AddComboTimer());
        }
    }

    /// <summary>
    /// Runs when no new hit has come within comboTime. A combo of 2 or more scores
    /// floor(sqrt(count)) * 10, because the cast happens before the multiplication: 4 hits give 20,
    /// 5 hits give floor(2.236) * 10 = 20, 9 hits give 30. The counter is always reset afterwards.
    /// </summary>
    private IEnumerator AddComboTimer()
    {
        yield return new WaitForSeconds(comboTime);

        if (comboCount >= 2)
        {
            pum.UpdateComboPanel(comboCount, Color.red, true);

            int comboScore = (int)Mathf.Pow(comboCount, 0.5f) * 10;
            AddScore(comboScore);
        }

        comboCount = 0;
        isComboCounting = false;
    }

    /// <summary>
    /// Drops the pending combo without scoring it.
    /// </summary>
    public void ClearComboCoroutine()
    {
        if (comboCoroutine != null)
            StopCoroutine(comboCoroutine);

        comboCount = 0;
        isComboCounting = false;
    }

    /// <summary>
    /// For Temporality
    /// </summary>
    public void Pause()
    {
        // With timeScale at 0, scaled waits and FixedUpdate stop, which also halts the countdown.
        Time.timeScale = 0;
    }

    public void Resume()
    {
        Time.timeScale = 1;
    }

    public void ClearGame()
    {
        Debug.Log("Clear Game");

        // isClear is set before the time-over check, so FixedUpdate no longer triggers a timeout
        // during the victory ceremony.
        isClear = true;

        if (isTimeOver)
        {
            Debug.Log("timeover so cleargame is ignored");
            return;
        }

        // The attack and any pending state change are cancelled before the state is forced to
        // ceremony, so neither overrides it.
        champion.animator.SetTrigger("victory");
        champion.controller.CancelAttack();
        champion.CancelSetCharacterState();
        champion._state = CharacterState.ceremony;

        StartCoroutine(OnMissionClearHelper());
    }

    public FieldItem MakeFieldItem(string itemId, Vector3 position)
    {
        GameObject fieldItemPrefab = PrefabManager.Instance.GetFieldItemPrefab(itemId);
        GameObject fieldItemObject = Instantiate(fieldItemPrefab, position, Quaternion.identity);

        fieldItemObject.transform.SetParent(itemContainer);

        FieldItem fieldItem = fieldItemObject.GetComponent<FieldItem>();

        // The random yaw is one of 0, 90, 180 or 270 degrees, since the integer Range excludes 4.
        if (fieldItem.isRandomRotation)
            fieldItemObject.transform.localRotation = fieldItem.isRandomRotation ? Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0, 4) * 90, 0)) : Quaternion.identity;

        // The item receives the champion's current magnet value when it spawns.
        fieldItem.InitFieldItem(champion.magnet);
        return fieldItem;
    }

    public void OnHomeButtonClick()
    {
        Debug.Log("PM.OnHomeButtonClick()");

        LoadMainScene();
    }

    /// <summary>
    /// The stage index and stage list are reset from the mission data so the reloaded scene starts
    /// again at the first stage.
    /// </summary>
    public void OnRetryButtonClick()
    {
        Debug.Log("PM.OnRetryButtonClick()");
        MasterAudio.PlaySound("startgame");

        MissionModel mission = RepositoryManager.Instance.GetMissionData(GameManager.Instance.missionId);

        GameManager.Instance.stageIndex = 0;
        GameManager.Instance.stageIds = mission.stages;

        LoadPlayScene();
    }

    public void OnLeaderboardButtonClick(string missionId)
    {
        Debug.Log("PM.OnLeaderboardButtonClick()");
    }

    public void LoadMainScene()
    {
        pum.transition.FadeInTransition(.5f, GameManager.Instance.LoadLobbyScene);
    }

    public void LoadPlayScene()
    {
        Debug.Log("PlayManager.LoadPlayScene()");
        pum.transition.FadeInTransition(.5f, GameManager.Instance.LoadPlayScene);
    }

    /// <summary>
    /// Children are gathered into a list first, so the enumeration of the transform finishes before
    /// any Destroy is requested.
    /// </summary>
    public void DestroyChildGameObject(Transform parent)
    {
        List<GameObject> children = new List<GameObject>();

        foreach (Transform child in parent)
        {
            children.Add(child.gameObject);
        }

        children.ForEach(child => Destroy(child));
    }

    /// <summary>
    /// Each upgrade adds upgradeValue to the champion's running counter and reapplies it. Where
    /// stats are passed, the base stats are fetched fresh from the repository and combined with the
    /// whole counter rather than stacking on already-upgraded values. The UI status, sound,
    /// particle effect and, outside the tutorial, a spoken line follow for every type.
    /// </summary>
    public void UpgradeChampion(UpgradeType upgradeType, int upgradeValue)
    {
        MasterAudio.PlaySound("progress");

        PlayerChampionModel playerChampionData = RepositoryManager.Instance.GetPlayerChampionData(GameManager.Instance.championId);
        CharacterStats stats = RepositoryManager.Instance.GetChampionStats(GameManager.Instance.championId, playerChampionData);

        string[] messages = new string[] { "upgrade" };

        if (upgradeType == UpgradeType.hp)
        {
            champion.maxHpUpgrade += upgradeValue;
            champion.UpdateStartingHp(stats, champion.maxHpUpgrade);
            pum.UpdateHpSlider(champion);
            messages[0] = "Max HP Upgrade!";
        }
        else if (upgradeType == UpgradeType.dashRange)
        {
            champion.dashRangeUpgrade += upgradeValue;
            champion.UpdateDashRange(champion.dashRangeUpgrade);
            messages[0] = "Dash Range Upgrade!";
        }
        else if (upgradeType == UpgradeType.dashCount)
        {
            champion.dashCountUpgrade += upgradeValue;
            champion.UpdateDashCount(stats, champion.dashCountUpgrade);
            pum.UpdateDashCount(champion.dashCount, champion.remainDashCount);
            messages[0] = "Dash Count Upgrade!";
        }
        else if (upgradeType == UpgradeType.attack)
        {
            champion.attackUpgrade += upgradeValue;
            champion.UpdateAttack(stats, champion.attackUpgrade);
            pum.UpdateAttack(champion.attack);
            messages[0] = "Attack Upgrade!";
        }
        else if (upgradeType == UpgradeType.attackRadius)
        {
            champion.attackRadiusUpgrade += upgradeValue;
            champion.UpdateAttackRadius(stats, champion.attackRadiusUpgrade);
            messages[0] = "Attack Radius Upgrade!";
        }
        else if(upgradeType == UpgradeType.magnet)
        {
            champion.magnetUpgrade += upgradeValue;
            champion.UpdateMagnet(stats, champion.magnetUpgrade);
            messages[0] = "Magnet Upgrade!";
        }
        pum.UpdateUpgradeStatus(champion);

        // 업그레이드 이펙트
        if (upgradeEffect != null)
        {
            ParticleSystem effect = Instantiate(upgradeEffect, champion.transform.position, Quaternion.Euler(new Vector3(90, 0, 0)));
            effect.transform.SetParent(champion.transform);
            // The effect object is removed one second after its particle duration ends.
            Destroy(effect.gameObject, effect.main.duration + 1.0f);
        }

        if (!isTutorial)
            champion.Say(LanguageManager.Instance.GetTranslate("say_upgrade_" + upgradeType.ToString().ToLower()), 3f);
    }

    public void AddChampionHp(int value)
    {
        // The result stays between 0 and startingHp, e.g. 80 + 30 with a maximum of 100 gives 100,
        // and 10 - 25 gives 0.
        champion.hp = Mathf.Clamp(champion.hp + value, 0, champion.startingHp);

        // The floating hp canvas is created on demand if the champion has none.
        if (champion.canvasHp == null)
        {
            champion.canvasHp = pum.MakeCanvasHp(champion.transform, champion.canvasHpOffset, RepositoryManager.Instance.GetColor("hp_champion"));
        }

        champion.canvasHp.UpdateHpSlider(champion.startingHp, champion.hp);
        pum.UpdateHpSlider(champion);
    }

    /// <summary>
    /// The drop chance is 40 + 2 * level percent against an integer roll from 0 to 99: level 0
    /// drops 40% of the time, level 10 60%, and level 30 or more always. A second roll from 0 to
    /// 999 then picks an item band from the cumulative ratio fields. The return value tells whether
    /// anything dropped.
    /// </summary>
    public bool MakeEnemyDeadReward(int level, Vector3 position)
    {
        float randPercent = UnityEngine.Random.Range(0, 100);
        bool isRewardDrop = randPercent < (40f + level * 2);

        if (isRewardDrop)
        {
            float rand = UnityEngine.Random.Range(0, 1000);

            if (rand < coinItemRatio)
            {
                float randCoin = UnityEngine.Random.Range(0, 100);
                // The gold tiers shift with level: at level 0 the split is 50% gold_2, 30% gold_1
                // and 20% gold_0; at level 10 it is 40%, 30% and 30%.
                if (randCoin < 50 - level)
                {
                    MakeFieldItem("gold_2", position);
                }
                else if ((50 - level) <= randCoin && randCoin < (50 - level + 30))
                {
                    MakeFieldItem("gold_1", position);
                }
                else
                {
                    MakeFieldItem("gold_0", position);
                }
            }
            else if (coinItemRatio <= rand && rand < coinItemRatio + upgradeItemRatio)
            {
                MakeFieldItem("upgrade", position);
            }
            else if (coinItemRatio + upgradeItemRatio <= rand &&
                rand < coinItemRatio + upgradeItemRatio + hpRestoreItemRatio)
            {
                // The restore item is chosen evenly from the PrefabManager's restoreItems array
                // and spawned by its itemId.
                FieldItem restoreItem = PrefabManager.Instance.restoreItems[UnityEngine.Random.Range(0, PrefabManager.Instance.restoreItems.Length)];
                MakeFieldItem(restoreItem.itemId, position);
            }
            else if (coinItemRatio + upgradeItemRatio + hpRestoreItemRatio <= rand &&
                rand < coinItemRatio + upgradeItemRatio + hpRestoreItemRatio + gemItemRatio)
            {
                MakeFieldItem("gem", position);
            }
            else if (coinItemRatio + upgradeItemRatio + hpRestoreItemRatio + gemItemRatio <= rand &&
                rand < coinItemRatio + upgradeItemRatio + hpRestoreItemRatio + gemItemRatio + chestItemRatio)
            {
                MakeFieldItem("chest", position);
            }
            else if (coinItemRatio + upgradeItemRatio + hpRestoreItemRatio + gemItemRatio + chestItemRatio <= rand &&
                rand < coinItemRatio + upgradeItemRatio + hpRestoreItemRatio + gemItemRatio + chestItemRatio + keyItemRatio)
            {
                MakeFieldItem("key", position);
            }
        }

        return isRewardDrop;
    }

    public void PutMissionLogSuccess(APIResponse response)
    {
        pum.animaotr_processing.SetTrigger("success");
        // The response record is deserialized as JSON; the stored mission log and the player data
        // both come from that reply.
        PutMissionLogResponse res = JsonConvert.DeserializeObject<PutMissionLogResponse>(response.record);
        missionLog = res.MissionLog;
        PlayerManager.Instance.SetPlayerData(res.Player);
    }

    public void PutMissionLogFail(APIResponse response)
    {
        pum.animaotr_processing.SetTrigger("failure");
    }

    public void PutMissionLogFail(string message)
    {
        pum.animaotr_processing.SetTrigger("failure");
    }


    /// <summary>
    /// Player data is updated before the result panel is refreshed with the same response.
    /// </summary>
    public void UpdateMissionLogSuccess(APIResponse response)
    {
        UpdateMissionLogResponse res = JsonConvert.DeserializeObject<UpdateMissionLogResponse>(response.record);
        PlayerManager.Instance.SetPlayerData(res.Player);

        this.resultPanel.UpdateResultPanel(res);
    }

    public void UpdateMissionLogFail(APIResponse response)
    {
    }

    public void UpdateMissionLogFail(string message)
    {
    }

    private void SetLight(StageModel stageData, int difficulty)
    {
        sun.transform.localRotation = Quaternion.Euler(new Vector3(stageData.sun_x, stageData.sun_y, stageData.sun_z));
        sun.intensity = stageData.sun_intensity;
        // The sun's rotation and intensity come from the stage, while its color is looked up by a
        // key built from the difficulty, e.g. difficulty 2 reads "sun_difficulty_2".
        sun.color = RepositoryManager.Instance.GetColor("sun_difficulty_" + difficulty);
    }
}
