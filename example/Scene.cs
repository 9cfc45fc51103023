// The game's scene, built as a Unity scene file would hold it: every manager on its own
// GameObject named after its class, the inspector values and references, the UI, the pools, the
// monster and boss prefabs, the stage buttons and the field. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the whole scene in one call, which Program hands to Host.Load. The only state that
/// outlives the call is FieldHit and the popup depth counter, and Build resets the counter each
/// time it starts.
/// </summary>
public static class Scene
{
    /// <summary>World units per UI pixel (NGUI's UIRoot scale).</summary>
    public const float UIScale = 0.0025f;
    /// <summary>
    /// The field background's collider, set by Build. Player.Touch puts it into UICamera.lastHit,
    /// so every simulated touch counts as a hit on the field. It stays null until Build has run.
    /// </summary>
    public static Collider FieldHit;

    /// <summary>
    /// Every object in the scene is made here. SetParent is called with worldPositionStays false,
    /// so the position set next is local to the parent. For example, a child at (0, -70) under a
    /// parent at (0, 400) ends up 330 up the field.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        // Deactivating here also hides every child later added under this object. Player.Button
        // and Player.Look only see objects that are activeInHierarchy.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes a fresh GameObject for each component. Callers then reach the object through the
    /// component's gameObject or transform.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component, new()
        => Go(name, parent, x, y, active).AddComponent<T>();

    /// <summary>
    /// The text is set after the component is added, so a label made without text starts with an
    /// empty string. Player.Look skips empty labels, so it does not list them.
    /// </summary>
    static UILabel Label(string name, Transform parent, string text = "", float x = 0, float y = 0) { var l = Add<UILabel>(name, parent, x, y); l.text = text; return l; }
    static UISprite Sprite(string name, Transform parent) => Add<UISprite>(name, parent);

    /// <summary>What NGUI's touch can hit: a collider, tagged as the game's buttons are.</summary>
    static GameObject Clickable(GameObject g)
    {
        // These are the three things Player.Button checks for a tap target: the Button tag, a
        // collider and an active object. A collider is added only when the object has none, so
        // wiring one object twice still leaves it with one collider.
        g.tag = "Button";
        if (g.GetComponent<Collider>() == null) g.AddComponent<Collider>();
        return g;
    }

    static UIButtonMessage Wire(GameObject g, GameObject target, string function, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
    {
        // Each call adds a new UIButtonMessage. The battle missile buttons are wired twice on
        // purpose and so carry two of them, one for each trigger.
        var b = Clickable(g).AddComponent<UIButtonMessage>();
        b.target = target;
        b.functionName = function;
        b.trigger = trigger;
        return b;
    }

    static UIButtonMessage Button(string name, Transform parent, GameObject target, string function) => Wire(Go(name, parent), target, function);

    /// <summary>NGUI's UIButton whose onClick calls method with the value set in the inspector.</summary>
    static void ValueButton(GameObject g, MonoBehaviour target, string method, int value)
    {
        // The value goes into the delegate's first parameter. The method named must therefore take
        // exactly one argument, which gets the fixed int, such as 0 to 3 for the four store
        // products.
        var d = new EventDelegate(target, method);
        d.parameters[0].value = value;
        Clickable(g).AddComponent<UIButton>().onClick.Add(d);
    }

    /// <summary>A button that opens a popup as NGUI does: enables it and plays its TweenAlpha.</summary>
    static void Opener(GameObject g, TweenAlpha pop)
    {
        // EnableThenPlay activates a popup that is still inactive before playing its tween. Every
        // popup except StartLoading is made inactive, so without this flag an opener would play a
        // tween on a hidden object.
        var t = Clickable(g).AddComponent<UIPlayTween>();
        t.tweenTarget = pop.gameObject;
        t.ifDisabledOnPlay = UIPlayTween.EnableCondition.EnableThenPlay;
        // resetOnPlay restarts the fade from the start, so reopening a popup fades it in again
        // rather than jumping to its end state.
        t.resetOnPlay = true;
    }

    static TweenScale Scale(string name, Transform parent, bool hidden)
    {
        var t = Add<TweenScale>(name, parent);
        // The tween is disabled so it does not run on its own when the scene starts. Game code
        // must enable or play it.
        t.enabled = false;
        // A hidden scale has a lossyScale of zero, so Player.Button and Player.Look pass over it
        // and everything under it. TouchStartButton, for example, cannot be tapped until its
        // TweenScale grows it.
        if (hidden) t.transform.localScale = Vector3.zero;
        return t;
    }

    /// <summary>
    /// Counts the popups made in this Build, so each new one gets the next panel depth.
    /// </summary>
    static int _depth;

    /// <summary>A popup panel, drawn over those made before it; a modal one has a full-screen collider that stops touches going through.</summary>
    static TweenAlpha Popup(string name, Transform parent, bool active = false, bool modal = true)
    {
        // The order of calls sets the stacking. StartLoading is made first and gets depth 1,
        // StagePop gets 2, and so on up to PlaySupplyPop at 20. Objects with no UIPanel above them
        // count as depth 0 in Player.Depth.
        var g = Go(name, parent, 0, 0, active);
        g.AddComponent<UIPanel>().depth = ++_depth;
        // Player.Covered only looks for an active object that has both a Collider and a higher
        // UIPanel depth. A modal popup therefore blocks every button on lower panels while it is
        // active, and a non-modal one blocks nothing.
        if (modal) g.AddComponent<Collider>();
        var t = g.AddComponent<TweenAlpha>();
        // Disabled so the fade does not play until an opener or game code starts it.
        t.enabled = false;
        return t;
    }

    static List<GameObject> Many(string name, Transform parent, int n, bool active = false)
    {
        var list = new List<GameObject>();
        // Names are suffixed with their index, for example MissileIcon0 to MissileIcon4. The
        // objects are inactive unless the caller asks otherwise.
        for (int i = 0; i < n; i++) list.Add(Go(name + i, parent, 0, 0, active));
        return list;
    }

    /// <summary>
    /// Pre-sizes a list with nulls so Build can assign slots by index. Writing past the count
    /// throws ArgumentOutOfRangeException, and any slot Build never writes stays null.
    /// </summary>
    static List<T> Fill<T>(int n) where T : class { var l = new List<T>(); for (int i = 0; i < n; i++) l.Add(null); return l; }

    public static void Build()
    {
        // Without this reset, a second Build would keep counting from the last depth. The popups
        // would then stack differently from the first run.
        _depth = 0;
        // Managers first (Awake order: sound before the skill list).
        var sound = Add<MnSound>("MnSound");
        var ui = Add<MnUI>("MnUI");
        var game = Add<MnGame>("MnGame");
        var stage = Add<MnStage>("MnStage");
        var resource = Add<MnResource>("MnResource");
        var social = Add<MnSocial>("MnSocial");
        var firebase = Add<MnFirebase>("MnFirebase");
        var ads = Add<AdsManager>("AdsManager");
        var admob = Add<AdsAdmob>("AdsAdmob");
        var reward = Add<MnReward>("MnReward");
        var ammo = Add<MnAmmo>("MnAmmo");
        var fire = Add<MnFire>("MnFire");
        var touch = Add<MnTouch>("MnTouch");
        var effect = Add<MnEffect>("MnEffect");
        var slot = Add<MnSlot>("MnSlot");
        var tutorial = Add<MnTutorial>("MnTutorial");
        var facebook = Add<FacebookMN>("FacebookMN");
        var iap = Add<InAppPurchase>("InAppPurchase");
        var firebaseTest = Add<FirebaseTest>("FirebaseTest");
        // The prefab root is inactive, so the monster, boss and row templates under it are never
        // activeInHierarchy. Touches and Look never reach them.
        var prefabs = Go("Prefabs", null, 0, 0, false).transform;
        var root = Go("UIRoot").transform;
        // Everything under the root is laid out in UI pixels and scaled to world units.
        // Player.Touch undoes this: a world x of 0.5 gives 0.5 / 0.0025 = 200 pixels right of the
        // screen centre.
        root.localScale = new Vector3(UIScale, UIScale, 1);

        // Sound (placeholder clips)
        sound._audio = sound.gameObject.AddComponent<AudioSource>();
        sound._timerAudio = sound.gameObject.AddComponent<AudioSource>();
        // Twelve placeholder clips fill the effect list, so any index from 0 to 11 finds a clip.
        for (int i = 0; i < 12; i++) sound._effectList.Add(new AudioClip());

        // UI lists, as MnUI indexes them
        ui._uiLabel = Fill<UILabel>(43);
        ui._uiObj = Fill<GameObject>(49);
        ui._uiSprite = Fill<UISprite>(6);
        ui._tweenAlphaList = Fill<TweenAlpha>(28);
        ui._tweenScaleList = Fill<TweenScale>(13);
        ui._buttonList = Fill<UIButtonMessage>(4);
        ui._panelList = Fill<UIPanel>(2);

        // Start loading screen
        var startPop = Popup("StartLoading", root, true);
        ui._tweenAlphaList[13] = startPop;
        ui._uiLabel[4] = Label("LoadingText", startPop.transform);
        ui._uiObj[11] = Go("LoadingBar", startPop.transform);
        game._gameVersionText = Label("Version", startPop.transform);
        ui._tweenScaleList[11] = Scale("TouchStart", startPop.transform, true);
        // This button sits under a hidden scale, so it only becomes tappable once that TweenScale
        // grows it. The Facebook login button below works the same way.
        Button("TouchStartButton", ui._tweenScaleList[11].transform, game.gameObject, "SetStartPlayLobby");
        ui._tweenScaleList[12] = Scale("FacebookLogin", startPop.transform, true);
        Button("FacebookLoginButton", ui._tweenScaleList[12].transform, facebook.gameObject, "FacebookLogin");
        game._transitionAnim = Add<Animator>("Transition", startPop.transform);
        var dot = Sprite("LoadingDot", startPop.transform).gameObject.AddComponent<DotAnim>();
        // The dot animator draws on the sprite that shares its own GameObject.
        dot._sprite = dot.GetComponent<UISprite>();
        dot._timerLim = 0.3f;

        // Lobby
        var lobby = Go("Lobby", root).transform;
        ui._uiObj[2] = lobby.gameObject;
        ui._uiLabel[0] = Label("Coin", lobby, "0");
        ui._uiLabel[1] = Label("Diamond", lobby, "0");
        ui._uiLabel[2] = Label("Soul", lobby, "0");
        ui._uiLabel[12] = Label("CloudSaveTime", lobby);
        ui._uiLabel[26] = Label("PlayTime", lobby);
        ui._uiObj[48] = Go("Stage15Icon", lobby, 0, 0, false);
        ui._uiObj[4] = Go("TutorialHand", lobby, 0, 0, false);
        Label("TutorialText", ui._uiObj[4].transform, "-> 1");
        // This scale is not hidden, so the supply icon starts visible. Its tween starts from 1.3
        // times size.
        game._dailyCoinObj = Scale("SupplyIcon", lobby, false);
        game._dailyCoinObj.from = new Vector3(1.3f, 1.3f, 1);
        ui._uiLabel[39] = Label("SupplyTime", game._dailyCoinObj.transform);
        game._specialGift = Scale("SpecialGift", lobby, false);
        Label("SpecialGiftIcon", game._specialGift.transform, "GIFT");
        touch._botTPos = Add<TweenPosition>("BotTPos", lobby);
        touch._botTPos.enabled = false;
        var map = Go("Map", lobby);
        ui._uiObj[17] = map;
        // Produces MapTheme1 to MapTheme4 in _uiObj slots 20 to 23. All four start inactive.
        for (int i = 0; i < 4; i++)
        {
            ui._uiObj[20 + i] = Go("MapTheme" + (i + 1), lobby, 0, 0, false);
            Label("ThemeName", ui._uiObj[20 + i].transform, "Theme " + (i + 1));
        }
        var btnPool = Go("StageButtons", map.transform).transform;
        stage._stageBtnPool = btnPool;
        stage._targetObj = Go("StageTarget", map.transform).transform;
        // Twenty stage buttons are made, named "1" to "20", which are the names the tap command
        // uses.
        for (int n = 1; n <= 20; n++) StageButtonObj(n, btnPool);
        var lobbyAmmo = Add<AmmoLobbyBtn>("LobbyMissileButton", lobby);
        lobbyAmmo._ammoNum = Label("LobbyMissileNum", lobbyAmmo.transform);
        lobbyAmmo._iconList = Many("LobbyMissileIcon", lobbyAmmo.transform, 4);
        ammo._btnLobbyList.Add(lobbyAmmo);
        // Wired with no target, so the lobby missile button's own GameObject carries the collider
        // and tag that make it tappable.
        Wire(lobbyAmmo.gameObject, null, "OpenAmmoPop");
        Button("FirebaseTestButton", lobby, firebaseTest.gameObject, "SetData");

        // Battle screen and field
        var play = Go("Play", root, 0, 0, false).transform;
        ui._uiObj[3] = play.gameObject;
        ui._uiLabel[3] = Label("Wave", play);
        ui._uiLabel[5] = Label("WaveNum", play);
        ui._uiLabel[6] = Label("CastleHP", play);
        ui._uiLabel[8] = Label("Shells", play);
        ui._uiLabel[15] = Label("AdsMissile", play);
        ui._uiLabel[21] = Label("StageNum", play);
        ui._uiLabel[22] = Label("Attack", play);
        ui._uiLabel[41] = Label("BonusMissile", play);
        ui._uiSprite[0] = Sprite("WaveFill", play);
        ui._uiSprite[1] = Sprite("CastleBar", play);
        ui._tweenScaleList[9] = Scale("CastleHit", play, false);
        for (int i = 0; i < 3; i++)
        {
            // Three condition labels and three warning objects are made in step, so index i of
            // each list belongs to the same condition.
            stage._clearPlayText.Add(Label("Condition" + i, play));
            stage._clearPlayWarn.Add(Go("ConditionWarn" + i, play, 0, 0, false));
        }
        stage._mapImages = Many("FieldImage", play, 4);
        stage._playUIBossList = Many("BossIcon", play, 4);
        stage._infoIconList = Many("InfoIcon", play, 2);
        // Many makes every object inactive, so only the first info icon is switched on.
        stage._infoIconList[0].SetActive(true);
        stage._armorIcon = Go("ArmorIcon", play, 0, 0, false);
        stage._armorImg = Go("ArmorImage", play, 0, 0, false);
        stage._armorNumText = Label("ArmorNum", play);
        ui._playerAnimator.Add(Add<Animator>("PlayerFace", play));
        Button("Pause", play, stage.gameObject, "StagePaus");
        Button("ArmorAds", play, stage.gameObject, "SetAdsHeal");

        var field = Go("Field", play).transform;
        // This is a plain Collider, not a 2D one, so it is the hit Player.Touch reports rather
        // than something the physics shapes below collide with.
        FieldHit = Add<Collider>("FieldBG", field);
        // Seeds lastHit before any touch, so UICamera.lastHit already points at the field from the
        // start.
        UICamera.lastHit = new RaycastHit { collider = FieldHit };
        // The wall boxes are centred, so their inner edges sit at x = -280 + 30 = -250, x = 280 -
        // 30 = 250 and y = 440 - 30 = 410. This gives a field 500 wide.
        Wall("WallLeft", field, -280, 0, 60, 1000);
        Wall("WallRight", field, 280, 0, 60, 1000);
        Wall("WallTop", field, 0, 440, 620, 60);
        var line = Go("CastleLine", field, 0, -400);
        var lineBox = line.AddComponent<BoxCollider2D>();
        lineBox.size = new Vector2(600, 40);
        // Being a trigger, the castle line reports overlaps without stopping anything that crosses
        // it.
        lineBox.isTrigger = true;
        line.AddComponent<StageLine>();
        stage._hpLookPos = Go("HpLookPos", field, 0, -380).transform;

        var cannon = Go("Cannon", field, 0, -440).transform;
        touch._canonPos = cannon;
        fire._firePoint = Go("FirePoint", cannon).transform;
        var playerRoot = Go("PlayerRoot", field, 0, -440).transform;
        // The same Animator is shared by the touch and fire managers.
        touch._playerAnim = fire._playerAnim = Add<Animator>("Player", playerRoot);
        touch._targetPoint = Go("TargetPoint", field, 0, -800);
        touch._dotSprite = Sprite("AimDots", field);
        touch._dotSprite2 = Sprite("AimDots2", field);
        touch._attackLine = Sprite("AttackLine", field);
        touch._circleTimer = Sprite("CircleTimer", field);
        touch._circleTimer2 = Sprite("CircleTimer2", field);
        touch._circleTimer3 = Sprite("CircleTimer3", field);
        touch._circleTimer4 = Sprite("CircleTimer4", field);
        touch._fireTimerSprite = Sprite("FireTimer", field);
        touch._circleEffect = Go("CircleEffect", field, 0, 0, false);
        touch._plusPowerLabel = Label("PlusPower", field);
        touch._mainCamera = Add<Camera>("Camera");
        // These are inspector numbers copied straight into MnTouch; how they are used is not shown
        // here.
        touch._minY = -7700; touch._maxY = 100; touch._moveSensor = 5; touch._touchSenstivie = 3; touch._touchLimit = 500;
        touch._targetTimerLim = 0.3f; touch._touchTimerLim = 1f;

        fire._fireLine.Add(Sprite("FireLine0", field));
        fire._fireLine.Add(Sprite("FireLine1", field));
        fire._missileType = Many("MissileIcon", field, 5);
        // Builds one colour per missile icon, from (1, 1, 0) for i = 0 to (1, 0.2, 0.8) for i = 4.
        for (int i = 0; i < 5; i++) fire._missileColor.Add(new Color(1, 1 - 0.2f * i, 0.2f * i));
        // The missile timer starts at zero scale, so it and its bar are hidden from Look until
        // grown.
        fire._missileTime = Scale("MissileTime", field, true);
        fire._missileTimeBar = Sprite("MissileTimeBar", fire._missileTime.transform);

        // Missile buttons in battle (index 0 normal shells, 1-4 missiles)
        ammo._playAmmoBtn = Scale("PlayMissiles", play, false);
        // The button group tweens between normal size and 110 percent.
        ammo._playAmmoBtn.from = Vector3.one;
        ammo._playAmmoBtn.to = new Vector3(1.1f, 1.1f, 1);
        ammo._playObj = Go("PlayObj", play);
        ammo._fireGate = Go("FireGate", play, 0, 0, false);
        ammo._concernScale = Go("SlowMotion", play, 0, 0, false);
        // Index 0 is for normal shells and 1 to 4 are missiles. _chkPlay is set only on these
        // battle copies, not on the popup's AmmoTypeObj rows.
        for (int i = 0; i < 5; i++)
        {
            var b = Add<AmmoTypeObj>("PlayMissile" + i, ammo._playAmmoBtn.transform);
            b.index = i;
            b._chkPlay = true;
            b._ammoNumber = Label("PlayMissileNum" + i, b.transform);
            b._items = Go("PlayMissileItems" + i, b.transform);
            ammo._playMisileLabel.Add(b);
            // One message fires on press and another on release. Player.Tap sends both a press and
            // a release, while Player.Press and Player.Release split them across commands.
            Wire(b.gameObject, null, "SetNowAmmo", UIButtonMessage.Trigger.OnPress);
            Wire(b.gameObject, null, "SetNowAmmoRelease", UIButtonMessage.Trigger.OnRelease);
            ammo._btnPlaySelected.Add(Go("PlayMissileSelected" + i, b.transform, 0, 0, false));
        }

        // Pools: shells, monster missiles
        var ammoPool = Go("AmmoPool", field, -995, -1015).transform;
        ammo._ammoList1Pool = ammoPool;
        for (int i = 0; i < 30; i++)
        {
            var a = Go("Ammo", ammoPool, -1000, -1000, false);
            a.tag = "Ammo";
            var c = a.AddComponent<CircleCollider2D>();
            c.radius = 12;
            var o = a.AddComponent<AmmoObj>();
            o._colllider = c;
            o._timerLim = 15;
            o._misileList = Many("Look", a.transform, 5);
        }
        var enemyAmmoPool = Go("EnemyMissilePool", field).transform;
        ammo._enemyAmmo1Pool = enemyAmmoPool;
        // Ten enemy missiles are pooled the same way, each with two inactive look objects.
        for (int i = 0; i < 10; i++)
        {
            var m = Go("EnemyMissile", enemyAmmoPool, -1000, -1000, false);
            m.tag = "EnemyAmmo";
            var c = m.AddComponent<CircleCollider2D>();
            c.radius = 15;
            var f = m.AddComponent<AmmoEnemyFire>();
            f._collider = c;
            f._missileObj = Many("Look", m.transform, 2);
        }

        // Monsters: spawn points, pool, prefabs
        var enemyPool = Go("EnemyPool", field, 0, 400).transform;
        stage._enemyPool = enemyPool;
        var spawn = Go("Spawn", field, 0, 400).transform;
        // Spawn points fall at x = -200 + 80 * i, so i = 0 is at -200 and i = 5 is at 200. Their y
        // is 400 - 70 = 330 in the field.
        for (int i = 0; i < 6; i++)
        {
            var p = Go("EnemyPos" + i, spawn, -200 + 80 * i, -70);
            stage._enemyPosList.Add(p.transform);
            // Each spawn point has a matching inactive effect and a disabled alpha tween, stored
            // at the same index in three parallel lists.
            var eff = Go("EnemyPosEffect" + i, spawn, -200 + 80 * i, -70, false);
            stage._enemyPosEffList.Add(eff);
            var ta = eff.AddComponent<TweenAlpha>();
            ta.enabled = false;
            stage._enemyAlphaEffList.Add(ta);
        }
        stage._bossPos = Go("BossPos", spawn, 0, -90).transform;
        stage._enemyList = new List<GameObject>();
        stage._bossList = new List<GameObject>();
        // One speed per monster prefab, indexed by k. The array must hold at least 11 entries, or
        // the loop below throws.
        float[] speeds = { 40, 60, 35, 30, 30, 25, 40, 50, 35, 40, 40 };
        for (int k = 0; k < 11; k++) stage._enemyList.Add(Monster(k, prefabs, speeds[k]));
        for (int b = 0; b < 4; b++) stage._bossList.Add(Boss(b, prefabs));
        // Timing limits for the stage manager; how they are read is not shown here.
        stage._timerLim = 3f; stage._timerBoss = 2f; stage._cTimerLim = 1.5f;

        // Effects
        var effects = Go("Effects", play).transform;
        // Each pool item is created inactive, then handed to the setup callback to finish its
        // fields.
        effect._textListPool = Pool<TextObj>("Text", effects, 20, t => { t._label = Label("Number", t.transform); t._timerLim = 0.8f; });
        effect._eff1ListPool = Pool<EffectObj>("Effect1", effects, 10, e => e._timerLim = 0.3f);
        effect._eff2ListPool = Pool<EffectObj>("Effect2", effects, 10, e => e._timerLim = 0.3f);
        effect._effComboPool = Pool<EffectComboText>("Combo", effects, 5, c =>
        {
            c._label = c.gameObject.AddComponent<UILabel>();
            // The combo text fades from 1 to 0 over one second while moving from (-200, 0) to
            // (-200, 100).
            c._tA = c.gameObject.AddComponent<TweenAlpha>(); c._tA.enabled = false; c._tA.from = 1; c._tA.to = 0; c._tA.duration = 1;
            c._tP = c.gameObject.AddComponent<TweenPosition>(); c._tP.enabled = false; c._tP.from = new Vector3(-200, 0); c._tP.to = new Vector3(-200, 100);
            c._tS = c.gameObject.AddComponent<TweenScale>(); c._tS.enabled = false;
        });
        // Soul lines use type 1 and coin lines type 0. Otherwise they share speed, acceleration
        // and lifetime.
        effect._effSoulLine = Pool<EffectGetLine>("SoulLine", effects, 10, e => { e.type = 1; e._speed = 1; e._addSpeedRate = 0.05f; e._timerLim = 1f; });
        effect._effcoinLine = Pool<EffectGetLine>("CoinLine", effects, 10, e => { e.type = 0; e._speed = 1; e._addSpeedRate = 0.05f; e._timerLim = 1f; });
        effect._soulTarGet = Go("SoulTarget", effects, 300, 600).transform;
        effect._coinTarGet = Go("CoinTarget", effects, -300, 600).transform;
        effect._diaTarGet = Go("DiaTarget", effects, 0, 600).transform;
        effect._soulGetBG = Go("SoulGetBG", effects, 0, 0, false);
        effect._coinGetBG = Go("CoinGetBG", effects, 0, 0, false);
        effect._diaGetBG = Go("DiaGetBG", effects, 0, 0, false);
        effect._diacoinLine = Go("DiaLine", effects).transform;

        // Popups
        var stagePop = Popup("StagePop", root);
        ui._tweenAlphaList[1] = stagePop;
        ui._uiLabel[11] = Label("StageTitle", stagePop.transform);
        ui._uiLabel[13] = Label("StageText", stagePop.transform);
        // Slot 3 of _buttonList is the start button. The three notice buttons fill slots 0 to 2
        // below.
        ui._buttonList[3] = Button("StageStart", stagePop.transform, ui.gameObject, "SetUIForCombat");
        Button("StageClose", stagePop.transform, ui.gameObject, "CloseStagePop");
        var stagePopSt = stagePop.gameObject.AddComponent<StagePopST>();
        game._stagePopSt = stagePopSt;
        for (int i = 0; i < 3; i++) stagePopSt._conditionText.Add(Label("StageCondition" + i, stagePop.transform));
        for (int i = 0; i < 2; i++) stagePopSt._rewardText.Add(Label("StageReward" + i, stagePop.transform));
        // Each star is an inactive object holding a "*" label, so Look lists it only after it is
        // activated.
        for (int i = 0; i < 3; i++) { var s = Go("StageStar" + i, stagePop.transform, 0, 0, false); Label("Star", s.transform, "*"); stagePopSt._starList.Add(s); }

        var notice = Popup("Notice", root);
        ui._tweenAlphaList[2] = notice;
        // This is the notice's panel, whose depth is raised to 101 later in Build.
        ui._panelList[1] = notice.GetComponent<UIPanel>();
        ui._uiLabel[9] = Label("NoticeTitle", notice.transform);
        ui._uiLabel[10] = Label("NoticeText", notice.transform);
        // The two-button and one-button groups both start inactive. Their buttons stay untappable
        // until one group is turned on.
        ui._uiObj[0] = Go("NoticeTwoButtons", notice.transform, 0, 0, false);
        ui._uiObj[1] = Go("NoticeOneButton", notice.transform, 0, 0, false);
        ui._buttonList[1] = Button("NoticeYes", ui._uiObj[0].transform, ui.gameObject, "CloseNotice");
        ui._buttonList[0] = Button("NoticeNo", ui._uiObj[0].transform, ui.gameObject, "CloseNotice");
        ui._buttonList[2] = Button("NoticeOk", ui._uiObj[1].transform, ui.gameObject, "CloseNotice");
        ui._uiObj[5] = Button("NoticeClose", notice.transform, ui.gameObject, "CloseNotice").gameObject;

        ui._tweenAlphaList[3] = Popup("Loading", root);
        Label("LoadingIcon", ui._tweenAlphaList[3].transform, "...");

        var result = Popup("ResultPop", root);
        ui._tweenAlphaList[4] = result;
        ui._uiLabel[14] = Label("ResultTitle", result.transform);
        ui._uiLabel[17] = Label("ResultText", result.transform);
        ui._uiLabel[18] = Label("ResultCoin", result.transform);
        ui._uiLabel[19] = Label("ResultSoul", result.transform);
        Button("ResultOk", result.transform, ui.gameObject, "CloseResultPop");

        ui._tweenAlphaList[5] = SkillPop(root, ui);

        // The toast is the one popup built non-modal. Having no collider, it never covers buttons
        // beneath it.
        ui._tweenAlphaList[6] = Popup("Toast", root, false, false);
        ui._uiLabel[7] = Label("ToastText", ui._tweenAlphaList[6].transform);

        ui._tweenAlphaList[7] = SlotPop(root, slot, prefabs, ui);

        var supply = Popup("SupplyBoxPop", root);
        ui._tweenAlphaList[8] = supply;
        ui._uiLabel[27] = Label("SupplyReward", supply.transform);
        Button("SupplyGet", supply.transform, reward.gameObject, "CheckSupplyAmountDone");
        Button("SupplyAds", supply.transform, reward.gameObject, "ShowAdsSupply");

        ui._tweenAlphaList[9] = Popup("CouponPop", root);
        var review = Popup("ReviewPop", root);
        ui._tweenAlphaList[10] = review;
        Label("ReviewText", review.transform, "Bazuka ★★★★★");
        // Both review buttons call the same method and differ only by the bound value, 1 or 0.
        ValueButton(Go("ReviewRate", review.transform), ui, "AnswerReviewPop", 1);
        ValueButton(Go("ReviewLater", review.transform), ui, "AnswerReviewPop", 0);

        var ammoPop = Popup("MissilePop", root);
        ui._tweenAlphaList[11] = ammoPop;
        // Only missiles 1 to 4 appear in this popup; normal shells at index 0 have no row here.
        for (int i = 1; i <= 4; i++)
        {
            var b = Add<AmmoTypeObj>("Missile" + i, ammoPop.transform);
            b.index = i;
            b._ammoNumber = Label("MissileNum" + i, b.transform);
            b._ammoText = Label("MissileText" + i, b.transform);
            // The buy button's message goes to its own row object, so BuyAmmo runs on that row's
            // AmmoTypeObj.
            b._chargeBtn = Wire(Go("MissileBuy" + i, b.transform), b.gameObject, "BuyAmmo").gameObject;
            b._selectBtn = Go("MissileSelect" + i, b.transform, 0, 0, false);
            b._items = Go("MissileItems" + i, b.transform);
            b._tS = b.gameObject.AddComponent<TweenScale>();
            // With from and to both at one, playing this tween leaves the row at normal size.
            b._tS.from = b._tS.to = Vector3.one;
            b._tS.enabled = false;
            ammo._btnMisileMenuList.Add(b);
        }
        Button("MissileClose", ammoPop.transform, ui.gameObject, "CloseAmmoPop");

        ui._tweenAlphaList[12] = Popup("MessagePop", root);
        var mail = Popup("MailPop", root);
        ui._tweenAlphaList[15] = mail;
        firebase._rewardPool = Add<UIGrid>("MailGrid", mail.transform).transform;
        // The mail row template sits under the inactive prefab root, and its clicks go to the
        // row's own object.
        var row = Add<RewardObj>("RewardObj", prefabs);
        row.title = Label("MailTitle", row.transform);
        row.text = Label("MailText", row.transform);
        Wire(row.gameObject, null, "GetData");
        firebase._rewardObj = row.gameObject;
        // A UIButtonActivate with state false switches the mail popup off when tapped.
        var mailClose = Clickable(Go("MailClose", mail.transform)).AddComponent<UIButtonActivate>();
        mailClose.target = mail.gameObject;
        mailClose.state = false;

        var option = Popup("OptionPop", root);
        ui._tweenAlphaList[17] = option;
        ui._uiLabel[16] = Label("Sound", option.transform);
        ui._uiLabel[23] = Label("Push", option.transform);
        ui._uiLabel[24] = Label("Battery", option.transform);
        ui._uiLabel[25] = Label("UserCode", option.transform);
        ui._uiSprite[2] = Sprite("SoundIcon", option.transform);
        ui._uiSprite[4] = Sprite("BatteryIcon", option.transform);
        ui._uiSprite[5] = Sprite("PushIcon", option.transform);
        // Button names are "Option" plus the method name, such as OptionSetSoundOnOff, and the tap
        // command must use those names.
        foreach (var f in new[] { "SetSoundOnOff", "SetBatteryOnOff", "SetNotifiOnOff", "CopyUserCode", "PostEmail", "ShareStart" })
            Button("Option" + f, option.transform, game.gameObject, f);
        foreach (var f in new[] { "ShowLeaderBoard", "ShowAchievements", "FaceBookLink", "TweeterLink", "SolvinixLink" })
            Button("Option" + f, option.transform, social.gameObject, f);
        Button("OptionClose", option.transform, ui.gameObject, "CloseOptionPop");
        var language = Popup("LanguagePop", root);
        ui._tweenAlphaList[14] = language;
        foreach (var l in new[] { "English", "Korean", "Japanese", "ChineseSimplified", "ChineseTraditional" })
            Button("Language" + l, language.transform, game.gameObject, "Language" + l);
        Button("LanguageClose", language.transform, ui.gameObject, "CloseLanguagePop");
        // The language popup was made after the option popup, so its depth is 16 against 15. While
        // it is open, it covers the option buttons.
        Opener(Go("OptionLanguage", option.transform), language);

        var store = Popup("StorePop", root);
        ui._tweenAlphaList[18] = store;
        string[] products = { "StoreNoAds", "StoreDiamond1", "StoreDiamond2", "StoreDiamond3", "SpecialPackA", "SpecialPackS" };
        // The store holds the first four products, bound to values 0 to 3. Values 4 and 5 sit on
        // the two special popups below.
        for (int i = 0; i < 4; i++) ValueButton(Go(products[i], store.transform), reward, "BuyProduct", i);
        Button("StoreRestore", store.transform, iap.gameObject, "RestorePurchase");
        Button("StoreClose", store.transform, ui.gameObject, "CloseStorePop");
        var special = Popup("SpecialStorePop", root);
        var special2 = Popup("SpecialStorePop2", root);
        ui._tweenAlphaList[19] = special;
        ui._tweenAlphaList[24] = special2;
        ValueButton(Go(products[4], special.transform), reward, "BuyProduct", 4);
        // SpecialStorePop2 is made after SpecialStorePop, so once opened it is drawn over the
        // first and blocks its buttons.
        Opener(Go("SpecialPackNext", special.transform), special2);
        ValueButton(Go(products[5], special2.transform), reward, "BuyProduct", 5);
        Button("SpecialStoreClose", special.transform, ui.gameObject, "CloseSpStorePop");
        Button("SpecialStoreClose2", special2.transform, ui.gameObject, "CloseSpStorePop");
        // The lobby's gift object becomes the opener itself, gaining a tag and collider it did not
        // have before.
        Opener(game._specialGift.gameObject, special);

        var playSupply = Popup("PlaySupplyPop", root);
        ui._tweenAlphaList[27] = playSupply;
        ui._uiLabel[42] = Label("PlaySupplyText", playSupply.transform);
        // The bonus buttons live under a zero-scale group, so they cannot be tapped until that
        // scale is grown.
        ui._tweenScaleList[7] = Scale("PlaySupplyButtons", playSupply.transform, true);
        string[] bonuses = { "SupplyAttack", "SupplyShells", "SupplyCastle" };
        for (int i = 0; i < 3; i++) ValueButton(Go(bonuses[i], ui._tweenScaleList[7].transform), reward, "PlaySupplyAds", i);
        Button("SupplyGoOn", ui._tweenScaleList[7].transform, reward.gameObject, "PlaySupplyCancle");

        // Lobby buttons that open the popups
        Opener(Go("SkillButton", lobby), ui._tweenAlphaList[5]);
        Opener(Go("SlotButton", lobby), ui._tweenAlphaList[7]);
        Opener(Go("MailButton", lobby), mail);
        Opener(Go("StoreButton", lobby), store);
        Opener(Go("OptionButton", lobby), option);

        // The loading screen and the notice over every other popup
        ui._tweenAlphaList[3].GetComponent<UIPanel>().depth = 100;
        notice.GetComponent<UIPanel>().depth = 101;

        // Inspector values
        game._gameVersion = "1.0";
        game._url = "market://details?id=com.studio.bazuka";
        // All five level-up step values share 1.5.
        game._atLvUpStep = game._anLvUpStep = game._hpLvUpStep = game._asLvUpStep = game._rsLvUpStep = 1.5f;
        game._supplyBoxTime = 600;
        game._coinFact = 1000000; game._diaFact = 10000; game._soulFact = 1000000;
        // The four data names are handed to MnResource as a list.
        resource._dataList = new List<string> { "EnemyList", "WeaponList", "BossList", "StageList" };
        social._leaderBoardAndroid.Add("CgkI_stage");
        social._achievementAndroid.Add("CgkI_first_clear");
        social._facebookURL = "https://www.facebook.com/bazuka.game";
        social._tweeterURL = "https://twitter.com/bazuka_game";
        social._instaURL = "https://www.instagram.com/bazuka.game";
        social._solvinixUrl = "https://studio.example";
        ads._admobMN = admob;
        admob._appId = "ca-app-pub-bazuka"; admob._bannerId = "banner"; admob._interId = "interstitial"; admob._rewardId = "rewarded";
        facebook._fbUSE = true;
        iap._productConsume = new List<string> { "dia1", "dia2", "dia4" };
        iap._productNonConsume = new List<string> { "removeads", "special_a", "special_s" };
        firebaseTest.dBURL = "https://bazuka.firebaseio.example";
    }

    static void Wall(string name, Transform field, float x, float y, float w, float h)
    {
        // Wall boxes are solid, not triggers, and are tagged Wall.
        var g = Go(name, field, x, y);
        g.tag = "Wall";
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
    }

    static Transform Pool<T>(string name, Transform parent, int n, System.Action<T> setup) where T : Component, new()
    {
        // Every item shares the same name and is parked inactive at (-1000, -1000) under a
        // "<name>Pool" parent.
        var pool = Go(name + "Pool", parent).transform;
        for (int i = 0; i < n; i++) setup(Add<T>(name, pool, -1000, -1000, false));
        return pool;
    }

    static void StageButtonObj(int n, Transform pool)
    {
        // Stage n sits 400 pixels above stage n - 1, so stage 1 is at 0 and stage 20 at 7600.
        // Integer division puts stages 1 to 5 in map 0 and 16 to 20 in map 3.
        var b = Add<StageButton>(n.ToString(), pool, 0, 400 * (n - 1));
        Wire(b.gameObject, null, "OpenStagePop");
        b.mapNum = (n - 1) / 5;
        b._lockObj = Label("Lock", b.transform, "LOCK").gameObject;
        b._stageNum = Label("Num", b.transform, n.ToString());
        b._imgPool = Go("Images", b.transform).transform;
        b._starSet = Go("Stars", b.transform, 0, 0, false);
        for (int i = 0; i < 3; i++) { var s = Go("Star" + i, b._starSet.transform); Label("StarIcon", s.transform, "*"); b._StarList.Add(s); }
        for (int i = 0; i < 4; i++)
        {
            // Only the first boss face starts active.
            var boss = Go("BossFace" + i, b._imgPool, 0, 0, i == 0);
            // Builds the chain Face, Head, Body and returns Body, where Eye1 is shown and Eye2
            // hidden.
            var eyes = Go("Body", Go("Head", Go("Face", boss.transform).transform).transform).transform;
            Go("Eye1", eyes);
            Go("Eye2", eyes, 0, 0, false);
            b._bossList.Add(boss);
        }
    }

    static GameObject Monster(int k, Transform prefabs, float speed)
    {
        var g = Go("Enemy" + k, prefabs);
        g.tag = "Enemy";
        // Every monster shares a 60 by 60 box and moves straight down along _dirVec.
        g.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
        var e = g.AddComponent<EnemyST>();
        e.index = k;
        e._charMV = speed;
        e._dirVec = new Vector3(0, -1, 0);
        e._bossXMin = -200; e._bossXMax = 200;
        MonsterParts(e);
        // The special parts are chosen by index alone: k = 4 gets a heal area, 6 an explosion, 2
        // and 8 armor, and 8 also an ice effect.
        if (k == 4)
        {
            e._healMonObj = Go("HealArea", g.transform, 0, 0, false);
            var c = e._healMonObj.AddComponent<CircleCollider2D>();
            c.radius = 150;
            c.isTrigger = true;
            e._healMonObj.AddComponent<EnemyHealArea>();
        }
        if (k == 6) e._BombMonObj = Go("Explosion", g.transform, 0, 0, false);
        if (k == 2 || k == 8)
        {
            // Placed 42 below the centre and 80 wide, the armor sticks out past the 60 by 60 body
            // on its lower side.
            var armor = Go("Armor", g.transform, 0, -42);
            armor.tag = "Armor";
            armor.AddComponent<BoxCollider2D>().size = new Vector2(80, 16);
            var d = armor.AddComponent<CharDefence>();
            d._enemyST = e;
            d._charHPBar = Go("ArmorBar", armor.transform).transform;
            d._amorTween = armor.AddComponent<TweenScale>();
            // With from and to both at one, playing the armor tween leaves its size unchanged.
            d._amorTween.from = d._amorTween.to = Vector3.one;
            d._amorTween.enabled = false;
            if (k == 8) d._iceArmorEffect = Go("IceEffect", armor.transform);
        }
        return g;
    }

    static GameObject Boss(int b, Transform prefabs)
    {
        var g = Go("Boss" + b, prefabs);
        g.tag = "Enemy";
        g.AddComponent<BoxCollider2D>().size = new Vector2(120, 90);
        var e = g.AddComponent<EnemyST>();
        e.index = b;
        e._bossChk = true;
        e._charMV = 20;
        e._dirVec = new Vector3(0, -1, 0);
        e._bossSkillTimerLim = 6;
        e._bossXMin = -180; e._bossXMax = 180;
        MonsterParts(e);
        for (int i = 0; i < 2; i++)
        {
            // Two inactive weak points sit at x = -40 and x = 40, each 45 below the boss centre,
            // as 20-radius triggers.
            var w = Go("WeakPoint" + i, g.transform, i == 0 ? -40 : 40, -45, false);
            var c = w.AddComponent<CircleCollider2D>();
            c.radius = 20;
            c.isTrigger = true;
            w.AddComponent<EnemyWeakPoint>()._enemyST = e;
            e._bossWeakPoint.Add(w);
        }
        return g;
    }

    static void MonsterParts(EnemyST e)
    {
        e._hpLabel = Label("HP", e.transform);
        var anim = Go("Anim", e.transform);
        e._anim = anim.AddComponent<Animator>();
        anim.AddComponent<EnemyAnimST>()._enemyST = e;
        e._moveEffect = Go("MoveEffect", e.transform, 0, 0, false);
        e._damageEffect = Go("DamageEffect", e.transform, 0, 0, false);
        // Three inactive state objects are made per monster.
        e._stateEffectList = Many("State", e.transform, 3);
        e._timerForStateChkLim = 3;
    }

    static TweenAlpha SkillPop(Transform root, MnUI ui)
    {
        var pop = Popup("SkillPop", root);
        var scroll = Add<UIScrollView>("SkillScroll", pop.transform);
        var grid = Add<UIGrid>("SkillGrid", scroll.transform);
        // MnSkill gets its own GameObject here, after every manager Build adds first.
        var mnSkill = Add<MnSkill>("MnSkill");
        int[] normal = { 0, 1, 2, 3, 4 };
        // Normal rows get type 0 and special rows type 1. Each row's upgrade button passes its own
        // index to Upgrade.
        int[] special = { 5, 6, 7, 8, 9, 13, 14, 15, 16, 17, 18, 19, 20, 21 };
        foreach (var list in new[] { normal, special })
            foreach (int index in list)
            {
                var row = Add<SkillUIObj>("Skill" + index, grid.transform);
                row.type = list == normal ? 0 : 1;
                row.index = index;
                row._title = Label("SkillTitle" + index, row.transform);
                row._skillLV = Label("SkillLevel" + index, row.transform);
                row._description = Label("SkillText" + index, row.transform);
                row._upValue = Label("SkillCost" + index, row.transform);
                ValueButton(Go("SkillUp" + index, row.transform), mnSkill, "Upgrade", index);
            }
        mnSkill._skillBtnPool = grid;
        mnSkill._skillMenuBtnList = Many("SkillTab", pop.transform, 2);
        Button("SkillNormal", pop.transform, mnSkill.gameObject, "ShowNormalSkill");
        Button("SkillSpecial", pop.transform, mnSkill.gameObject, "ShowSpecialSkill");
        Button("SkillClose", pop.transform, ui.gameObject, "CloseSkillPop");
        return pop;
    }

    static TweenAlpha SlotPop(Transform root, MnSlot slot, Transform prefabs, MnUI ui)
    {
        var pop = Popup("SlotPop", root);
        for (int r = 0; r < 5; r++)
        {
            // Five reels are spaced 100 apart, from x = -200 to 200. Each holds three cells at y =
            // 100, 0 and -100.
            var reel = Add<SlotRillObj>("Reel" + r, pop.transform, -200 + 100 * r, 0);
            for (int c = 0; c < 3; c++)
            {
                var cell = Add<SlotRillObjDep>("Cell" + r + c, reel.transform, 0, 100 - 100 * c);
                // Cell symbols follow (r + c) % 7, which always falls between 0 and 6. For
                // example, reel 4, cell 2 gives 6. rillValueList holds seven entries, one for each
                // of these symbol values.
                cell.myValue = (r + c) % 7;
                cell._label = Label("Symbol" + r + c, cell.transform, cell.myValue.ToString());
                cell._answerObj = Go("Hit" + r + c, cell.transform, 0, 0, false);
                reel._finalData.Add(cell);
            }
            slot._rillObjList.Add(reel);
        }
        slot._rillRockObj = new List<GameObject>();
        slot._rillLockOutLine = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // ReelLock1 starts inactive while ReelLock2 to 4 start active. Only the first outline
            // and the first BetOn start active.
            slot._rillRockObj.Add(Go("ReelLock" + (i + 1), pop.transform, 0, 0, i > 0));
            slot._rillLockOutLine.Add(Go("BetOutline" + i, pop.transform, 0, 0, i == 0));
            var bet = Add<RillValueObj>("Bet" + i, pop.transform);
            bet._onObj = Go("BetOn" + i, bet.transform, 0, 0, i == 0);
            ValueButton(bet.gameObject, slot, "RillValueSet", i);
            slot._rillValueSet.Add(bet);
        }
        // Only the first two of the five reels start open.
        slot._rillOpen = new List<bool> { true, true, false, false, false };
        slot.rillValueList = new List<float> { 1, 4, 3, 1, 1, 1, 1 };
        slot._timeDelay = 0.2f;
        slot._rillStartObj = Go("SpinEffect", pop.transform, 0, 0, false);
        slot._rillStartObjS = slot._rillStartObj.AddComponent<TweenScale>();
        slot._rillStartObjS.enabled = false;
        slot._rillStartObjScale = Scale("Multiplier", pop.transform, false);
        slot._rillStartObjText = Label("MultiplierText", slot._rillStartObjScale.transform, "x1");
        slot._answerPool = Go("AnswerPool", pop.transform).transform;
        slot._answerCircle = Go("AnswerCircle", prefabs);
        slot._answerLine = Go("AnswerLine", prefabs);
        slot._answerLine.AddComponent<UISprite>();
        slot._anwserCircleList = new List<GameObject>();
        slot._anwserLineList = new List<GameObject>();
        slot._adBuff = Go("AdBuff", pop.transform);
        slot._adBuffText = Label("AdBuffText", slot._adBuff.transform);
        Wire(slot._adBuff, slot.gameObject, "ShowAdBuff");
        Button("Spin", pop.transform, slot.gameObject, "StartRillSet");
        Button("SlotClose", pop.transform, ui.gameObject, "CloseSlotPop");
        return pop;
    }
}
