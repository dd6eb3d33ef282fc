// Placeholder prefabs (stand-ins for the prefab files, not written here): blank objects carrying the components their users ask of them, found by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class PlaceholderScenes
{
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    // The prefab of that name (Resources.Load, PhotonNetwork.Instantiate and the scenes' prefab fields), built once; null if none.
    public static GameObject Prefab(string name)
    {
        GameObject go;
        if (prefabs.TryGetValue(name, out go) && go != null) return go;
        Func<GameObject> build = Builder(name);
        return build == null ? null : prefabs[name] = Engine.MakeAsset(build);
    }

    // What each prefab carries; the prefabs it holds are fetched first (outside the build).
    static Func<GameObject> Builder(string name)
    {
        switch (name)
        {
            case "Human": { GameObject character = Prefab("HumanCharacter"); return () => Human(character); }
            case "HumanCharacter": return () => Build(name, p => p.Layout(p.Root.GetComponent<HumanAnimation>(), "=animator"),
                typeof(MeshRenderer), typeof(HumanAudio), typeof(HumanAnimation));
            case "HumanPhotonVoice": return () => Build(name, p => p.Layout(p.Root.GetComponent<HumanPhotonVoice>(),
                "=audioSource", "=photonVoiceRecorder", "=photonVoiceSpeaker"), typeof(PhotonView), typeof(HumanPhotonVoice));
            case "Character": case "Character1": case "Character2": return () => Build(name, null, typeof(MeshRenderer));
            case "FriendInfoUI": return () => Build(name, null, typeof(FriendInfoUI));
            case "LastTeammateInfoUI": return () => Build(name, null, typeof(LastTeammateInfoUI));
            case "ChiJiPerWeekPlayerInfoUI": return () => Build(name, null, typeof(ChiJiPerWeekPlayerInfoUI));
            case "LeaderboardPlayerInfo": return () => Build(name, null, typeof(LeaderboardPlayerInfo));
            case "SycObj": return () => Build(name, null, typeof(SycObj));
            case "HpUI": return () => Build(name, p => p.Layout(p.Root.GetComponent<HpUI>(), "hpRoot/slider1", "hpRoot/slider2",
                "hpRoot/name_UILabel", "-chatBubble"), typeof(HpUI));
            case "FlagUI": return () => Build(name, null, typeof(FlagUI));
            case "HpChangeValueText": return () => Build(name, p => p.Layout(p.Root.GetComponent<HpChangeValueText>(), "=textMeshPro"),
                typeof(HpChangeValueText));
            case "ChatBubble": return () => Build(name, null, typeof(ChatBubble));
            case "BroadcastMessage": return () => Build(name, null, typeof(UILabel), typeof(BroadcastMessage));
            case "ItemDescriptionUI": return () => Build(name, null, typeof(ItemDescriptionUI));
            case "Cloud": return () => Build(name, null, typeof(SpriteRenderer), typeof(Cloud));
            case "MiniMapSign": return () => Build(name, p => Blanks.Set(p.Root.GetComponent<MiniMap_Sign>(), "spriteRenderers",
                new[] { p.Root.GetComponent<SpriteRenderer>() }), typeof(SpriteRenderer), typeof(MiniMap_Sign));
            case "Bullet": return () => Build(name, p => Shot(p.Root, "Bullet"), typeof(Rigidbody), typeof(Bullet));
            case "AreaDamage": return () => Build(name, p => Trigger(p.Root.AddComponent<SphereCollider>()).radius = 10, typeof(Rigidbody), typeof(AreaDamage));
            case "Rocket": { GameObject area = Prefab("AreaDamage"); return () => Build(name, p => {
                Shot(p.Root, "Rocket");
                Blanks.Set(p.Root.GetComponent<Rocket>(), "areaDamage", area); }, typeof(Rigidbody), typeof(Rocket)); }
            case "GrenadeBomb": { GameObject area = Prefab("AreaDamage"); return () => Build("Grenade", p => {
                Shot(p.Root, "Grenade");
                Blanks.Set(p.Root.GetComponent<Grenade>(), "areaDamage", area); }, typeof(Rigidbody), typeof(MeshRenderer), typeof(Grenade)); }
            case "Bombing": { GameObject area = Prefab("AreaDamage"), blast = Prefab("BombExplosionArea"); return () => Build(name, p => {
                Blanks.Set(p.Root.GetComponent<Bombing>(), "areaDamage_Prefab", area);
                Blanks.Set(p.Root.GetComponent<Bombing>(), "bombExplosionArea_Prefab", blast); }, typeof(Bombing)); }
            case "BombExplosionArea": return () => Build(name, null);
            case "AirDrop": return () => Build(name, p => p.Layout(p.Root.GetComponent<AirDrop>(), "-airDropObj", "airDropObj/parachute",
                "airDropObj/parachuteBox_Close", "-airDropObj/parachuteBox_Open", "airDropObj/signelSmokeParticle", "-airDropSign"), typeof(AirDrop));
            case "Barrel": return () => Build(name, null, typeof(Rigidbody), typeof(GameObjectRight));
            case "hu": return () => Build(name, p => { p.Root.layer = 4; Trigger(p.Root.AddComponent<BoxCollider>()).size = new Vector3(40, 2, 40); }, typeof(Water));
        }
        int pool;
        if (name.StartsWith("Particle") && int.TryParse(name.Substring(8), out pool)) return () => Build(name, p => Blanks.Set(p.Root.GetComponent<ParticleControl>(), "poolIndex", pool),
            typeof(ParticleSystem), typeof(ParticleControl));
        if (name.EndsWith("Weapon")) return WeaponBuilder(name);
        if (name.StartsWith("Car")) return CarBuilder(name);
        GameItemName item;
        if (Enum.TryParse(name, out item) && Enum.IsDefined(typeof(GameItemName), name) && item >= GameItemName.EnergyDrink && item <= GameItemName.Telescope) return ItemBuilder(item);
        return null;
    }

    // A prefab root carrying the components, set up, then its blanks filled.
    static GameObject Build(string name, Action<Blanks> setup, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
        Blanks p = new Blanks(go);
        foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true)) Shape(p, m);
        if (setup != null) setup(p);
        return p.Done();
    }

    static T Trigger<T>(T collider) where T : Collider { collider.isTrigger = true; return collider; }

    // A shot's trigger, tagged as the others shots skip it, on the shots' layer (9), which passes the cores and the
    // humans' own triggers (PlaceholderScenes.Install).
    static void Shot(GameObject go, string tag)
    {
        Trigger(go.AddComponent<SphereCollider>());
        go.tag = tag;
        go.layer = 9;
    }

    // The player's human (PhotonNetwork.Instantiate("Human")): its parts as Human, its fire control and action trigger find them.
    // The cores aimed at are on layers 11 (human) and 23 (car), which the aim ray sees; the fire control's enemy
    // sphere is on layer 12, which only meets those two (HumanFireControlSystem takes whatever enters it as a target).
    static GameObject Human(GameObject character)
    {
        return Build("Human", p =>
        {
            GameObject go = p.Root;
            // The root's CharacterController is on a layer shots pass through: they stop at the body trigger ("HumanBody").
            go.layer = 2;
            // Human's [RequireComponent] put a HumanAudio here; the prefab has it on the body model only (its Awake
            // reaches two parents up).
            HumanAudio extra = go.GetComponent<HumanAudio>();
            if (extra != null) UnityEngine.Object.DestroyImmediate(extra);
            go.GetComponent<Rigidbody>().isKinematic = true;
            Human human = go.GetComponent<Human>();
            // Each owner judges the damage to its own human (BackgroundManager turns this off only while paused).
            human.selfJudgmentDamage = true;
            p.Layout(human, "bodys/hand", "-parachute", "coreTrigger:SphereCollider", "myBodyTrigger");
            human.coreTrigger.tag = "Human";
            human.coreTrigger.gameObject.layer = 11;
            Trigger(human.coreTrigger.GetComponent<SphereCollider>());
            BoxCollider body = (BoxCollider)Blanks.Get(human, "myBodyTrigger");
            body.tag = "HumanBody";
            Trigger(body).size = new Vector3(2.5f, 2, 2.5f);
            Blanks.Set(go.GetComponent<HumanControl>(), "body", human.bodys.transform);
            Blanks.Set(go.GetComponent<HumanCharactor>(), "characterPrefabs", new[] { character });

            HumanFireControlSystem fire = Blanks.Child(go, "HumanFireControlSystem").AddComponent<HumanFireControlSystem>();
            p.Layout(fire, "=sphereCollider", "-aimUISprite", "-weaponAimRay");
            Trigger(fire.sphereCollider);
            fire.gameObject.layer = 12;
            fire.body = human.bodys.transform;
            fire.hand = Blanks.Find(human.bodys.transform, "hand");
            human.humanFireControlSystem = fire;

            HumanActionTrigger action = Blanks.Child(go, "HumanActionTrigger").AddComponent<HumanActionTrigger>();
            Trigger(action.gameObject.AddComponent<SphereCollider>()).radius = 3;
            action.gameObject.layer = 2;
            p.None(action, "nearestCar", "nearestItem", "nearestTeammate");
            human.humanActionTrigger = action;

            // The heal slots hold their kinds from the start (Backpack counts them by slot: medkit, bandage, energy drink).
            Backpack pack = go.GetComponent<Backpack>();
            pack.gameBackpackItemInfos_Heal[0].gameItemName = GameItemName.Medkit;
            pack.gameBackpackItemInfos_Heal[1].gameItemName = GameItemName.Bandage;
            pack.gameBackpackItemInfos_Heal[2].gameItemName = GameItemName.EnergyDrink;
        }, typeof(PhotonView), typeof(CharacterController), typeof(Rigidbody), typeof(HumanProperty), typeof(HumanStatus),
            typeof(HumanControl), typeof(Backpack), typeof(HumanUIs), typeof(NetworkHuman), typeof(HumanCharactor), typeof(Human));
    }

    // The components a script asks of the object it is on (GetComponent) or of the parts it is given, wherever it is made.
    public static void Shape(Blanks b, Component c)
    {
        if (c is UIButtonEffect) b.Layout(c, ":UISprite", ":UIButton", "uiSprite_OnTheButton:UILabel");
        else if (c is LeaderboardPlayerInfo) b.Layout(c, "label_UILabel:UILocalize");
        else if (c is Cloud) b.Layout(c, "=spriteRenderer");
        else if (c is GameBGM) b.Layout(c, "=myAudioSource");
        else if (c is PersonSpeak) b.Layout(c, "=audioSource");
    }

    // A weapon (WeaponsAndItemsDepot, Instantiate'd into a hand or turret): its numbers (range, accuracy, ammo per clip,
    // shot interval, reload time, damage) and its fire point.
    static Func<GameObject> WeaponBuilder(string name)
    {
        GameItemName item;
        if (!Enum.TryParse(name.Substring(0, name.Length - 6), out item)) return null;
        float[] n;
        switch (item)
        {
            case GameItemName.Pistol: n = new float[] { 100, 0.9f, 12, 0.4f, 1.5f, 10 }; break;
            case GameItemName.Shotgun: n = new float[] { 60, 0.6f, 6, 0.9f, 2.5f, 8 }; break;
            case GameItemName.AK47: n = new float[] { 120, 0.85f, 30, 0.5f, 2, 9 }; break;
            case GameItemName.GatlingGun: n = new float[] { 110, 0.7f, 100, 0.1f, 4, 6 }; break;
            case GameItemName.RPG: n = new float[] { 150, 1, 1, 1.5f, 3, 60 }; break;
            case GameItemName.Grenade: n = new float[] { 40, 1, 1, 1, 1, 50 }; break;
            case GameItemName.SniperRifle: n = new float[] { 200, 1, 5, 1.5f, 3, 40 }; break;
            case GameItemName.TankGun: n = new float[] { 120, 0.8f, 50, 0.3f, 3, 12 }; break;
            default: return null;
        }
        GameObject grenade = item == GameItemName.Grenade ? Prefab("GrenadeBomb") : null;
        return () => Build(name, p =>
        {
            Weapon w = p.Root.GetComponent<Weapon>();
            w.gameItemName = item;
            w.range = (int)n[0];
            Blanks.Set(w, "accuracy", n[1]);
            w.ammunitionQuantityPerBandolier = (int)n[2];
            Blanks.Set(w, "shotInterval", (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)n[3]);
            Blanks.Set(w, "reloadingTime", (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)n[4]);
            Blanks.Set(w, "damage", (int)n[5]);
            DeathCauses cause;
            if (Enum.TryParse(item.ToString(), out cause)) Blanks.Set(w, "deathCauses", cause);
            if (grenade != null) Blanks.Set(w, "grenadePrefab", grenade);
            p.Layout(w, "firePoint", "myMeshRenderers[1]", "fireEffect:ParticleSystem");
        }, typeof(WeaponAudio), typeof(Weapon));
    }

    // A pickable item (WeaponsAndItemsDepot.virtualGameItems, by name for PhotonNetwork.Instantiate): a trigger tagged
    // Item, its description, and for equipment its stats.
    static Func<GameObject> ItemBuilder(GameItemName item)
    {
        GameObject ui = Prefab("ItemDescriptionUI");
        return () => Build(item.ToString(), p =>
        {
            GameObject go = p.Root;
            go.tag = "Item";
            GameItem g = go.GetComponent<GameItem>();
            g.gameItemName = g.gameBackpackItemInfo.gameItemName = item;
            g.gameBackpackItemInfo.itemCountOrAmmo = item >= GameItemName.Shotgun && item < GameItemName.Grenade ? 30
                : item == GameItemName.Grenade ? 3 : item == GameItemName.SniperRifle ? 10 : 1;
            p.Layout(g, "=boxCollider", "-beHitEffect");
            Trigger(g.GetComponent<BoxCollider>()).size = new Vector3(2, 2, 2);
            Blanks.Set(go.GetComponent<ItemDescription>(), "itemDescriptionUI", ui.GetComponent<ItemDescriptionUI>());
            if (item > GameItemName.SniperRifle)
            {
                Equipment e = go.AddComponent<Equipment>();
                e.gameItemName = item;
                string s = item.ToString();
                int level = s.StartsWith("Lv") ? s[2] - '0' : 1;
                if (s.EndsWith("Cap") || s.EndsWith("Clothing")) e.base_hp = 10 * level;
                else if (s.EndsWith("Shoes")) e.base_moveSpeedPercent = 5 * level;
                else if (s.EndsWith("Bullets")) e.base_weaponAtkPercent = 10;
                else if (item == GameItemName.Telescope) e.base_viewPercent = 20;
                else if (item == GameItemName.GunSight) e.base_hitRatePercent = 10;
                else if (item == GameItemName.GunGrip) e.base_weaponAccuracyPercent = 10;
                else e.base_weaponReloadSpeedPercent = 10;
                // Mercury bullets poison, electric shock bullets slow (the equipment's passive skill).
                if (item == GameItemName.MercuryBullets) e.skillProprety = new SkillProprety { skillType = SkillType.Poison, damage = 3 };
                if (item == GameItemName.ElectricShockBullets) e.skillProprety = new SkillProprety { skillType = SkillType.Ice, slowDonwPercent = 30 };
            }
        }, typeof(BoxCollider), typeof(ItemDescription), typeof(GameItem));
    }

    // A car (CarsManager.carInfo, by its number "Car2"): a Rigidbody resting until driven, its body collider on a child
    // tagged CarBody (what triggers, bullets and crashes look for), the core aimed at (tag Car, two levels down), the
    // seats (driver, turrets), two axles of wheels touching the ground, turbo, a water trigger; hp and seats as the game
    // describes the type (the 4x4 (2) 100 hp and 2 seats, the troop carrier (18) and the hovercraft (24, with spoilers)
    // 150 hp and 4 seats).
    static Func<GameObject> CarBuilder(string name)
    {
        int num;
        if (!int.TryParse(name.Substring(3), out num)) return null;
        GameObject ui = Prefab("ItemDescriptionUI");
        bool hovercraft = num == 24;
        CarType type = hovercraft ? CarType.Hovercraft : num == 18 ? CarType.Troop : CarType.Small4x4;
        return () => Build(name, p =>
        {
            GameObject go = p.Root;
            Rigidbody rb = go.GetComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.mass = 1000;
            GameObject body = Blanks.Child(go, "body");
            body.tag = "CarBody";
            body.transform.localPosition = new Vector3(0, 1.5f, 0);
            body.AddComponent<BoxCollider>().size = new Vector3(3, 2, 5);
            CarInfo info = go.GetComponent<CarInfo>();
            info.carNum = num; info.carName = name; info.stunt = string.Empty;
            info.hp = type == CarType.Small4x4 ? 100 : 150;
            info.maxPeople = type == CarType.Small4x4 ? 2 : 4;
            Blanks.Set(go.GetComponent<ItemDescription>(), "itemDescriptionUI", ui.GetComponent<ItemDescriptionUI>());
            Car car = go.GetComponent<Car>();
            Blanks.Set(car, "carType", type);
            car.carCore = Blanks.Child(Blanks.Child(go, "core"), "carCore").transform;
            car.carCore.localPosition = new Vector3(0, 1, 0);
            car.carCore.tag = "Car";
            car.carCore.gameObject.layer = 23;
            Trigger(car.carCore.gameObject.AddComponent<SphereCollider>());
            CarSeatAndTurret[] seats = new CarSeatAndTurret[info.maxPeople];
            for (int i = 0; i < seats.Length; i++)
            {
                GameObject seat = Blanks.Child(go, "seat" + i);
                seats[i] = new CarSeatAndTurret { index = i, seat = seat.transform, turret = Blanks.Child(seat, "turret").transform,
                    getOffPoint = Blanks.Child(seat, "getOffPoint").transform };
                seat.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 2, i < 2 ? 0.5f : -1.5f);
                seats[i].getOffPoint.localPosition = new Vector3(i % 2 == 0 ? -2.5f : 2.5f, -2, 0);
            }
            Blanks.Set(car, "carSeatAndTurrets", seats);
            // The water trigger meets only water (layer 4; PlaceholderScenes.Install).
            GameObject water = Blanks.Child(go, "sprayOfWaterTrigger");
            water.layer = 24;
            Trigger(water.AddComponent<BoxCollider>()).size = new Vector3(3, 1, 5);
            CarSprayOfWaterTrigger spray = water.AddComponent<CarSprayOfWaterTrigger>();
            Blanks.Set(spray, "myRig", rb);
            Blanks.Set(spray, "dontSlowDownWater", hovercraft);

            SimpleCarController drive = go.GetComponent<SimpleCarController>();
            AxleInfo[] axles = new AxleInfo[2];
            for (int i = 0; i < axles.Length; i++)
                axles[i] = new AxleInfo { leftWheel = Wheel(p, go, "wheel" + i + "L", new Vector3(-1.6f, 0.5f, i == 0 ? 1.8f : -1.8f), hovercraft),
                    rightWheel = Wheel(p, go, "wheel" + i + "R", new Vector3(1.6f, 0.5f, i == 0 ? 1.8f : -1.8f), hovercraft), motor = true, steering = i == 0 };
            Blanks.Set(drive, "axleInfos", axles);
            Blanks.Set(drive, "maxMotorTorque", 1500f);
            Blanks.Set(drive, "maxBrakeTorque", 3000f);
            Blanks.Set(drive, "isHovercraft", hovercraft);
            p.Layout(drive, "turboEffect");
            p.Layout((TurboEffect)Blanks.Get(drive, "turboEffect"), "turboParticles[1]");
            if (hovercraft) p.Layout(go.AddComponent<HovercraftSpoilers>(), "spoilers[2]");
            p.Layout(go.GetComponent<CarPhysicsSimulationAnimation>(), "carBodyModel");

        }, typeof(Rigidbody), typeof(PhotonView), typeof(NetworkCar), typeof(SimpleCarController), typeof(CarRigidbodyIsKinematicControl),
            typeof(CarUIs), typeof(CarAudio), typeof(CarInfo), typeof(ItemDescription), typeof(CarPhysicsSimulationAnimation),
            typeof(CrashAudioTrigger), typeof(Car));
    }

    static Wheel Wheel(Blanks p, GameObject car, string name, Vector3 position, bool hovercraft)
    {
        GameObject go = Blanks.Child(car, name);
        go.transform.localPosition = position;
        go.AddComponent<WheelCollider>();
        Wheel wheel = go.AddComponent<Wheel>();
        Blanks.Set(wheel, "isHovercraft", hovercraft);
        p.Layout(wheel, "=wheelCollider", "wheelModel");
        return wheel;
    }
}
