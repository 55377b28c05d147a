/*
 * Builds the scene in code: helpers make named objects through New, add the game's components and
 * wire their fields, directly or by reflection on field names written as strings, so each such
 * string must name a public field or the call throws. Build fixes the order: ScriptsMgr and the
 * inactive Prefabs root exist before BuildCanvas and BuildPools use them, and the canvas is built
 * before the IAP price texts are looked up in it. Last, Fill runs over every game component, so
 * explicit wiring wins and only fields still null are generated.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the scene file would: objects named and nested as the
/// scripts find them, every public field set, blank placeholders for art, prefabs under an inactive
/// root "Prefabs". Fields not set below are filled by Fill (a child named after the field).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Vehicles sizes the per-vehicle arrays (car buttons, models, tanks, wheels, muzzles, bullet
    /// prefabs); Skins sizes the skin sprites and the per-scene enemy balls.
    /// </summary>
    const int Vehicles = 13;
    const int Skins = 14;
    /// <summary>
    /// Set by Build before any helper parents an object to it; being inactive, it keeps every
    /// prefab inactive in the hierarchy while each prefab's own activeSelf stays as New set it.
    /// </summary>
    static GameObject prefabs;

    public static void Build()
    {
        Physics.gravity = new Vector3(0, -1.5f, 0);
        GameObject cam = New("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, 1.732f);
        // Turned 180 degrees about y, the camera's right points to world -x, which is why WallLeft
        // sits at positive x.
        cam.transform.eulerAngles = new Vector3(0, 180, 0);

        GameObject mgr = New("ScriptsMgr");
        mgr.AddComponent<UtilsCtrl>();
        mgr.AddComponent<SdkCtrl>();
        MyGame game = mgr.AddComponent<MyGame>();
        prefabs = New("Prefabs");
        prefabs.SetActive(false);
        New("EventSystem").AddComponent<EventSystem>();

        // Ground top at y -0.85; each wall's inner face on its border (MyGame.Start sets their x).
        GameObject ground = Solid("Ground", new Vector3(0, -1.35f, 0), new Vector3(4, 1, 4), Vector3.zero);
        ground.tag = "Ground";
        // A box centred at local x 0.5 with width 1 spans from the wall's own x to x + 1, so the
        // inner face is the transform's x; WallRight mirrors this toward -x.
        game.wallLeft = Solid("WallLeft", new Vector3(0.5625f, 0, 0), new Vector3(1, 10, 4), new Vector3(0.5f, 0, 0));
        game.wallRight = Solid("WallRight", new Vector3(-0.5625f, 0, 0), new Vector3(1, 10, 4), new Vector3(-0.5f, 0, 0));
        GameObject bg = New("Bg");
        game.moon = New("Moon", bg);

        // BuildCanvas must follow ScriptsMgr, whose UtilsCtrl it fetches by name, and precede the
        // IAP lookups below, which need CarObject and NoAdsObject.
        BuildCanvas();
        game.emitter = BuildCharacter();
        BuildPools();

        GameObject audio = New("AudioCtrl");
        audio.AddComponent<AudioCtrl>();
        // One AudioSource per distinct AudioType value: casting to int before Distinct counts enum
        // members that share a value once.
        int sources = Enum.GetValues(typeof(AudioType)).Cast<int>().Distinct().Count();
        for (int i = 0; i < sources; i++)
        {
            audio.AddComponent<AudioSource>();
        }
        ShakeCtrl shake = New("ShakeCtrl").AddComponent<ShakeCtrl>();
        shake.MainCamera = cam.transform;
        shake.Bg = bg.transform;
        shake.Platform = ground.transform;

        GameObject iapObj = New("IAPManager");
        IAPManager iap = iapObj.AddComponent<IAPManager>();
        Sdkbox.IAP store = iapObj.AddComponent<Sdkbox.IAP>();
        // Each public delegate field of Sdkbox.IAP is bound to the IAPManager method of the same
        // name; CreateDelegate throws if IAPManager lacks a method of that name with a matching
        // signature.
        foreach (FieldInfo f in typeof(Sdkbox.IAP).GetFields().Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            f.SetValue(store, Delegate.CreateDelegate(f.FieldType, iap, f.Name));
        }
        // GameObject.Find sees the canvas because it is an active root; Path throws when a path is
        // missing.
        GameObject canvas = GameObject.Find("Canvas");
        iap.priceGift = Txt("priceGift", Path(canvas, "NoAdsObject/buyObj"));
        for (int i = 0; i < 3; i++)
        {
            // For i from 0 to 2 this sets priceCar1 to the price text under Car10/BtnBuy, up to
            // priceCar3 under Car12, the three cars BuildCanvas gives a buy button.
            typeof(IAPManager).GetField("priceCar" + (i + 1)).SetValue(iap, Txt("price", Path(canvas, "CarObject/Car" + (10 + i) + "/BtnBuy")));
        }
        // Filled here, ahead of the general pass, so messageText exists and can be hidden; the
        // later pass then skips it as already set.
        Fill(iap);
        iap.messageText.gameObject.SetActive(false);

        // ToList walks a fixed copy while Fill adds objects; components that Make creates on the
        // way are filled by Make itself.
        foreach (GameObject go in Host.AllObjects.ToList())
        {
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
            {
                Fill(c);
            }
        }
    }

    static void BuildCanvas()
    {
        GameObject canvas = New("Canvas");
        UICtrl ui = canvas.AddComponent<UICtrl>();
        // Under makes a child of the canvas for each named UICtrl field, typed by the field;
        // ui.background is used again below for the skin panel's Image.
        Under(ui, canvas, "background", "gameScore", "gameCoins", "loading");
        ui.pause = Btn("BtnPause", canvas).GetComponent<Button>();

        GameObject start = New("StartObject", canvas);
        StartAminEvent startAnim = start.AddComponent<StartAminEvent>();
        GameObject menu = startAnim.menu = New("Menu", start);
        Under(ui, menu, "gameBestScore", "startShoot");
        ui.btnSkin = Btn("BtnSkin", menu).GetComponent<Button>();
        GameObject modeBtn = Btn("BtnMode", menu);
        ui.btnEndless = modeBtn.GetComponent<Button>();
        Mode mode = modeBtn.AddComponent<Mode>();
        mode.btnMode = modeBtn;
        mode.modeText = Txt("modeText", modeBtn);
        mode.modeSprite = Sprites("mode", 2);
        ui.endlessOpenText = Txt("endlessOpenText", modeBtn);
        GameObject settings = Btn("Settings", menu);
        SettingAnimEvent setting = settings.AddComponent<SettingAnimEvent>();
        setting.vibrate = Btn("vibrate", settings);
        setting.sound = Btn("sound", settings);
        // Triples read as key, function, parameter: keys -1, 1 and 2 call AnimFunc with 1, 0 and
        // 1.
        Anim(settings, -1, "AnimFunc", 1, 1, "AnimFunc", 0, 2, "AnimFunc", 1);
        Btn("BtnRank", menu).AddComponent<RankList>();
        Btn("Gift", menu).AddComponent<Gift>();
        GameObject upgrade = startAnim.upgrade = New("UpgradeObject", start);
        upgrade.AddComponent<UpgradeAnimEvent>();

        GameObject over = New("OverPanel", start, false);
        OverPanel overPanel = over.AddComponent<OverPanel>();
        overPanel.pauseObj = New("Revive", over, false);
        overPanel.pauseObj.AddComponent<Revive>();
        overPanel.overObj = New("Over", over, false);
        Over overScreen = overPanel.overObj.AddComponent<Over>();
        overScreen.doubleCoins = Btn("doubleCoins", overPanel.overObj);
        Under(overScreen, overScreen.doubleCoins, "gameCoins", "doubleText");
        overScreen.doubleScores = Btn("doubleScores", overPanel.overObj);
        Under(overScreen, overScreen.doubleScores, "highestText", "highestScore");
        overPanel.chestObj = New("Chest", over, false);
        Chest chest = overPanel.chestObj.AddComponent<Chest>();
        chest.btnOpen = Btn("btnOpen", chest.gameObject);
        chest.openText = Txt("openText", chest.btnOpen);
        chest.btnSkip = Btn("btnSkip", chest.gameObject);
        chest.skipText = Txt("skipText", chest.btnSkip);
        chest.effectOpen = New("effectOpen", chest.gameObject, false);
        chest.chestProp = New("chestProp", chest.gameObject);
        chest.chestProp.AddComponent<ChestOpen>().parentNode = chest.gameObject;
        Anim(chest.chestProp, 1, "GetReward", 0);

        // List panels: hidden until their button opens them; the show clip ends with AnimFunc(SHOW).
        ui.skinObj = Panel(canvas, "SkinsObject");
        SkinAnimEvent skins = ui.skinObj.AddComponent<SkinAnimEvent>();
        // The Image goes on the background child Under created at the top of this method, so that
        // call must come first.
        skins.background = ui.background.AddComponent<Image>();
        skins.skins = Sprites("skin", Skins);
        Panel(canvas, "DailyObject").AddComponent<DailyReward>();
        GameObject carObj = Panel(canvas, "CarObject");
        CarList cars = carObj.AddComponent<CarList>();
        cars.cars = new GameObject[Vehicles];
        cars.carsModel = new GameObject[Vehicles];
        GameObject models = New("Models", carObj);
        // Each Car i is a button with an inactive Lock image holding a Text; only Car10 to Car12
        // get a BtnBuy, and each car has a matching ModelN under Models.
        for (int i = 0; i < Vehicles; i++)
        {
            GameObject car = cars.cars[i] = Btn("Car" + i, carObj);
            Txt("Text", Img("Lock", car, false).gameObject);
            if (i >= 10)
            {
                Btn("BtnBuy", car);
            }
            cars.carsModel[i] = New("Model" + i, models);
        }
        New("FeedbackObject", canvas, false).AddComponent<Feedback>();
        GameObject noAds = New("NoAdsObject", canvas, false);
        NoAds noAdsPanel = noAds.AddComponent<NoAds>();
        noAdsPanel.buyObj = Btn("buyObj", noAds);
        noAdsPanel.restoredObj = Btn("restoredObj", noAds);
        noAdsPanel.restoreText = Txt("restoreText", noAdsPanel.restoredObj);

        ui.offline = New("OfflinePanel", canvas, false);
        ui.offline.AddComponent<OfflineReward>();
        New("PausePanel", canvas, false).AddComponent<Pause>();

        // HUD of a round: stage progress (classic) or lives (endless), the boss warning, buffs.
        ui.stageObj = New("stageObj", canvas, false);
        Under(ui, ui.stageObj, "stageNow", "stageNext", "stageBar", "lifeBar", "progressText", "bossLeft", "bossRight", "nextObj");
        ui.endlessLifeObj = New("endlessLifeObj", canvas, false);
        Under(ui, ui.endlessLifeObj, "endlessLifeBar", "stageEndless");
        ui.warning = New("warning", canvas, false);
        Under(ui, ui.warning, "warningText");
        ui.levelUp = Txt("levelUp", canvas);
        ui.levelUp.gameObject.SetActive(false);
        ui.buff_obj = New("buff_obj", canvas);
        // Each name becomes an inactive slot image buff_NAME with a Buff and a fill image, stored
        // in the UICtrl field of the same name, which must exist.
        foreach (string b in new[] { "ice", "mad", "double", "protect", "move", "small", "satellite", "big", "slow" })
        {
            GameObject slot = Img("buff_" + b, ui.buff_obj, false).gameObject;
            slot.AddComponent<Buff>();
            Img("fill", slot);
            typeof(UICtrl).GetField("buff_" + b).SetValue(ui, slot);
        }
        ui.buff_prefab = Img("BuffCard", prefabs).gameObject;
        Txt("Text", ui.buff_prefab);
        ui.buff_sprites = Sprites("buff", 9);

        // GameObject.Find works here only because Build created the active ScriptsMgr before
        // calling this method.
        UtilsCtrl utils = GameObject.Find("ScriptsMgr").GetComponent<UtilsCtrl>();
        utils.dropText = Txt("dropText", canvas);
        utils.dropText.gameObject.SetActive(false);
    }

    static GameObject BuildCharacter()
    {
        GameObject chr = New("Character");
        chr.transform.position = new Vector3(0, -0.8f, 0);
        Emitter emitter = chr.AddComponent<Emitter>();
        emitter.tank = new GameObject[Vehicles];
        emitter.wheel1 = new GameObject[Vehicles];
        emitter.wheel2 = new GameObject[Vehicles];
        // Two slots more than vehicles: indexes 0 to 12 are the tank muzzles, 13 and 14 the bomb
        // muzzles set in the second loop.
        emitter.bulletPosObj = new GameObject[Vehicles + 2];
        for (int i = 0; i < Vehicles; i++)
        {
            GameObject tank = emitter.tank[i] = New("Tank" + i, chr);
            New("Body", tank);
            emitter.wheel1[i] = New("Wheel1", tank);
            emitter.wheel2[i] = New("Wheel2", tank);
            // EmitterCollision finds the Emitter as its grandparent: Character/TankN/Collision.
            GameObject hit = New("Collision", tank);
            hit.AddComponent<EmitterCollision>();
            Box(hit, new Vector3(0.12f, 0.08f, 0.1f), true);
            emitter.bulletPosObj[i] = New("Muzzle", tank);
            emitter.bulletPosObj[i].transform.localPosition = new Vector3(0, 0.06f, 0);
        }
        emitter.lightBullet = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Slot 0 goes to x +0.03 and slot 1 to -0.03, each muzzle with a beam pivot at the
            // same spot.
            float side = i == 0 ? 1 : -1;
            GameObject bomb = emitter.bulletPosObj[Vehicles + i] = New("BombMuzzle" + i, chr);
            bomb.transform.localPosition = new Vector3(0.03f * side, 0.06f, 0);
            GameObject pivot = New("BeamPivot" + i, chr);
            pivot.transform.localPosition = new Vector3(0.03f * side, 0.06f, 0);
            pivot.transform.eulerAngles = new Vector3(-90, 0, 0);
            // The stand-in's colliders are axis-aligned (rotations are not applied), so the beam's box
            // stands upright above the muzzle.
            GameObject beam = emitter.lightBullet[i] = New("Beam", pivot, false);
            beam.layer = 22;
            beam.AddComponent<Bullet>();
            // A box 2 tall centred 1 up spans from the pivot to 2 above it.
            Box(beam, new Vector3(0.05f, 2, 0.05f), true).center = new Vector3(0, 1, 0);
        }
        return chr;
    }

    static void BuildPools()
    {
        EnemysPool enemies = New("EnemysPool").AddComponent<EnemysPool>();
        enemies.enemySPrefab = EnemyPrefab("EnemyS", 0.04f);
        enemies.enemyMPrefab = EnemyPrefab("EnemyM", 0.06f);
        // The three ball sizes differ only in collider radius: 0.04, 0.06 and 0.09.
        enemies.enemyLPrefab = EnemyPrefab("EnemyL", 0.09f);

        CoinsPool coins = New("CoinsPool").AddComponent<CoinsPool>();
        foreach (string f in new[] { "coinSPrefab", "coinMPrefab", "coinLPrefab" })
        {
            // Each coin prefab is named after its field and tagged Gold;
            // AddComponent(...).gameObject hands back the same object Body made.
            typeof(CoinsPool).GetField(f).SetValue(coins, Body(f, "Gold", 0.02f).AddComponent<Coin>().gameObject);
        }

        BulletsPool bullets = New("BulletsPool").AddComponent<BulletsPool>();
        // One prefab per vehicle plus the bomb at index 13: Bullet0 to Bullet12 on layer 0 with
        // thin boxes, Bomb on layer 21, the layer Show counts as bombs.
        bullets.bulletObj = new GameObject[Vehicles + 1];
        for (int i = 0; i <= Vehicles; i++)
        {
            GameObject b = bullets.bulletObj[i] = New(i < Vehicles ? "Bullet" + i : "Bomb", prefabs);
            b.AddComponent<Bullet>();
            Box(b, i < Vehicles ? new Vector3(0.01f, 0.03f, 0.01f) : new Vector3(0.03f, 0.03f, 0.03f), true);
            b.layer = i < Vehicles ? 0 : 21;
        }

        GameObject propObj = New("PropPool");
        PropPool props = propObj.AddComponent<PropPool>();
        propObj.AddComponent<PropObject>();
        foreach (string f in new[] { "propIcePrefab", "propBombPrefab", "propDoublePrefab", "propLifePrefab" })
        {
            typeof(PropPool).GetField(f).SetValue(props, Body(f, "Prop", 0.03f).AddComponent<Prop>().gameObject);
        }

        GameObject particleObj = New("ParticlePool");
        ParticlePool particles = particleObj.AddComponent<ParticlePool>();
        // These five are pooled templates under Prefabs, each with a Particle System child
        // carrying the ParticleSystem and ParticleObject.
        foreach (string f in new[] { "particleBoomObj", "particleHitObj", "particleCoins", "particleSmoke", "particleFire" })
        {
            GameObject p = New(f, prefabs);
            GameObject system = New("Particle System", p);
            system.AddComponent<ParticleSystem>();
            system.AddComponent<ParticleObject>();
            typeof(ParticlePool).GetField(f).SetValue(particles, p);
        }
        // These nine are single inactive effects under the pool itself; the fields set here are
        // what the two Anim calls below read, so this loop must come first.
        foreach (string f in new[] { "particleShield", "particleBoom", "particleIce", "particleDouble", "particleMad", "particleObtain", "particleScale", "particleSatellite", "particleSlow" })
        {
            typeof(ParticlePool).GetField(f).SetValue(particles, New(f, particleObj, false));
        }
        GameObject boom = New("Boom", particles.particleBoom);
        boom.AddComponent<BoomAnimEvent>();
        Anim(boom, -1, "OnBoomOver", 0);
        particles.particleObtain.AddComponent<ObtainAnimEvent>();
        Anim(particles.particleObtain, -1, "AminFunc", 0);

        BossCtrl boss = New("BossObject").AddComponent<BossCtrl>();
        boss.satellite = New("Satellite", prefabs);
        boss.satellite.tag = "Satellite";
        Satellite sat = boss.satellite.AddComponent<Satellite>();
        sat.numObj = New("numObj", boss.satellite);
        sat.numObj.AddComponent<TextMesh>();
        Sphere(boss.satellite, 0.06f, 0).isTrigger = true;
        // Bullets carry no Rigidbody, so the bosses' triggers need a kinematic one to meet them.
        boss.satellite.AddComponent<Rigidbody>().isKinematic = true;
        // Six boss prefabs, Boss1 to Boss6, each a trigger sphere tagged Boss with radius 0.15 and
        // a kinematic Rigidbody like the satellite's.
        boss.bossList = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject b = boss.bossList[i] = New("Boss" + (i + 1), prefabs);
            b.tag = "Boss";
            b.AddComponent<Boss>();
            Sphere(b, 0.15f, 0).isTrigger = true;
            b.AddComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// A pooled ball: an EnemyObject holding one ball per scene skin and per special ball, all
    /// sharing the number text.
    /// </summary>
    static GameObject EnemyPrefab(string name, float radius)
    {
        GameObject root = New(name, prefabs);
        EnemyObject enemy = root.AddComponent<EnemyObject>();
        enemy.numObj = New("numObj", root);
        enemy.numObj.AddComponent<TextMesh>();
        // Every ball starts inactive, tagged Enemy, without gravity and with bounciness 1, and its
        // Enemy points at the prefab's one numObj.
        Func<string, GameObject> ball = n =>
        {
            GameObject b = New(n, root, false);
            b.tag = "Enemy";
            b.AddComponent<Enemy>().numObj = enemy.numObj;
            b.AddComponent<Rigidbody>().useGravity = false;
            Sphere(b, radius, 1);
            b.AddComponent<MeshRenderer>();
            return b;
        };
        enemy.enemyObj = Enumerable.Range(0, Skins).Select(i => ball("Scene" + i)).ToArray();
        enemy.specialObj = Enumerable.Range(0, 6).Select(i => ball("Special" + i)).ToArray();
        return root;
    }

    /// <summary>
    /// A template under Prefabs with a Rigidbody and a sphere collider of bounciness 0.3; coins and
    /// props share it.
    /// </summary>
    static GameObject Body(string name, string tag, float radius)
    {
        GameObject go = New(name, prefabs);
        go.tag = tag;
        go.AddComponent<Rigidbody>();
        Sphere(go, radius, 0.3f);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>
    /// A non-trigger box collider; the centre offsets the box from the position.
    /// </summary>
    static GameObject Solid(string name, Vector3 pos, Vector3 size, Vector3 center)
    {
        GameObject go = New(name);
        go.transform.position = pos;
        Box(go, size, false).center = center;
        return go;
    }

    static GameObject Panel(GameObject canvas, string name)
    {
        GameObject go = New(name, canvas, false);
        // Key -1 calls AnimFunc(SHOW) and key HIDE calls AnimFunc(HIDE); the enum values are cast
        // to int because Anim unboxes each key and parameter as int.
        Anim(go, -1, "AnimFunc", (int)ANIM_STATE.SHOW, (int)ANIM_STATE.HIDE, "AnimFunc", (int)ANIM_STATE.HIDE);
        return go;
    }

    /// <summary>
    /// Animator with its clip table: triples of (key, function, int parameter; 0 for a function without one).
    /// </summary>
    static void Anim(GameObject go, params object[] table)
    {
        Animator animator = go.AddComponent<Animator>();
        // Walks the table three entries at a time; a length that is not a multiple of 3 throws on
        // the index, and a key or parameter not boxed as int throws on the cast.
        for (int i = 0; i < table.Length; i += 3)
        {
            animator.clipEvents[(int)table[i]] = new AnimationEvent { functionName = (string)table[i + 1], intParameter = (int)table[i + 2] };
        }
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static SphereCollider Sphere(GameObject go, float radius, float bounciness)
    {
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.bounciness = bounciness;
        return sphere;
    }

    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays false keeps the new object's local position, rotation and scale
            // at identity under its parent.
            go.transform.SetParent(parent.transform, false);
        }
        // Activation is set after parenting; an active child of an inactive parent stays inactive
        // in the hierarchy.
        go.SetActive(active);
        return go;
    }

    static Text Txt(string name, GameObject parent)
    {
        return New(name, parent).AddComponent<Text>();
    }

    static Image Img(string name, GameObject parent, bool active = true)
    {
        return New(name, parent, active).AddComponent<Image>();
    }

    static GameObject Btn(string name, GameObject parent)
    {
        GameObject go = Img(name, parent).gameObject;
        go.AddComponent<Button>();
        return go;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Names run from name0 to name(count-1), e.g. Sprites("skin", 14) gives skin0 to skin13.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    }

    static GameObject Path(GameObject root, string path)
    {
        // Throws a NullReferenceException when the path is missing, since Transform.Find then
        // returns null.
        return root.transform.Find(path).gameObject;
    }

    /// <summary>
    /// Sets the named fields of a component to new children of parent (see Make).
    /// </summary>
    static void Under(Component owner, GameObject parent, params string[] fields)
    {
        foreach (string f in fields)
        {
            // GetField finds only public fields, and a wrong name gives null, so the SetValue
            // below throws.
            FieldInfo field = owner.GetType().GetField(f);
            field.SetValue(owner, Make(field.FieldType, f, parent));
        }
    }

    /// <summary>
    /// Sets every public field of a game component still null: a GameObject, Transform or component
    /// becomes a child named after the field (with that component), a Sprite a blank sprite, an
    /// array of them one element (arrays the scripts index are sized above).
    /// </summary>
    static void Fill(Component owner)
    {
        // Only the game's own components are filled; Unity's built-in ones, also passed in by the
        // final pass and by Make, return here.
        if (owner.GetType().Assembly != typeof(MyGame).Assembly)
        {
            return;
        }
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields already set, value types and strings are left alone, as are types not derived
            // from UnityEngine.Object, such as plain lists.
            if (f.GetValue(owner) != null || f.FieldType.IsValueType || f.FieldType == typeof(string))
            {
                continue;
            }
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (!t.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                continue;
            }
            if (f.FieldType.IsArray)
            {
                Array a = Array.CreateInstance(t, 1);
                // An array becomes one element named after the field plus 0, e.g. a Transform[]
                // named points gets a child points0.
                a.SetValue(Make(t, f.Name + "0", owner.gameObject), 0);
                f.SetValue(owner, a);
            }
            else
            {
                f.SetValue(owner, Make(t, f.Name, owner.gameObject));
            }
        }
    }

    static object Make(Type t, string name, GameObject parent)
    {
        if (t == typeof(Sprite))
        {
            return new Sprite(name);
        }
        // A field typed as one of the game's own components points at the scene's one.
        Component found = t.Assembly == typeof(MyGame).Assembly
            ? Host.AllObjects.Select(o => o.GetComponent(t)).FirstOrDefault(c => c != null) : null;
        if (found != null)
        {
            return found;
        }
        // Otherwise a new child of parent carries the field's name; GameObject and Transform
        // fields take the object or its transform, others get the component added.
        GameObject go = New(name, parent);
        if (t == typeof(GameObject))
        {
            return go;
        }
        if (t == typeof(Transform))
        {
            return go.transform;
        }
        Component c = go.AddComponent(t);
        // A newly added game component is filled in turn, so nested fields are generated depth
        // first.
        Fill(c);
        return c;
    }
}
