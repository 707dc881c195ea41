// Scene 1 "Level", built in code as its scene file would hold it, and the Resources prefabs the level
// loads (enemies, food, weapon, skill items) with the inventory's icon asset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityChan;

namespace Example
{
    /// <summary>
    /// Builds every template object the scenes copy and registers the items and enemies with
    /// Resources under the same path each one stores in its Item.prefab.
    /// </summary>
    public static class Prefabs
    {
        // The enemies' own layer, the one every AOEStack scans.
        public const int EnemyLayer = 9;

        /// <summary>
        /// Templates kept in Prefabs. LevelScene places clones of them, and Respawn is handed these
        /// templates themselves.
        /// </summary>
        public static GameObject Goblin;
        public static GameObject Wizard;
        // Food, the sword and the skill items, in the order they lie around the player.
        public static GameObject[] Items;
        // The icon Inventory puts into slots.
        public static GameObject Icon;

        /// <summary>
        /// The order here matters. Items must be filled before the first Enemy call, because each
        /// enemy's DropList reads Items[0] to Items[6]; calling Enemy earlier throws a
        /// NullReferenceException. Game.Start runs this once, after Host.Reset and before any scene
        /// is built.
        /// </summary>
        public static void Register()
        {
            // With hand false, Loot gives food a plain Item, with no HandItem, no half scale and
            // no particle child.
            GameObject food = Loot("Food", "food", "Хлеб", "Восстанавливает четверть здоровья", false);
            GameObject sword = Loot("Sword", "hand", "Меч", "Меч: урон 2-6, мастерство +2", true);
            HandItem swordItem = sword.GetComponent<HandItem>();
            swordItem.typeWeapon = "sword";
            swordItem.minDamage = 2;
            swordItem.maxDamage = 6;
            swordItem.prof = 2;
            swordItem.radius = 1.2f;
            // Overrides the 0.5 scale Loot gives every hand item, so the sword alone keeps full
            // size.
            swordItem.scale = Vector3.one;
            // A Trail child 0.4 above the sword's origin.
            Make("Trail", sword.transform, 0, 0.4f, 0);
            // Index i is placed at i × 45° round the player in LevelScene.Build, so reordering
            // moves items on the floor. It also breaks the Items[3] lookup below and the two drop
            // groups in Enemy.
            Items = new GameObject[]
            {
                food,
                sword,
                Skill(Loot("SkillTrue", "indefinitelySkill", "Верный удар", "Бесконечный навык", true), typeof(Skills), ""),
                Skill(Loot("SkillPain", "indefinitelySkill", "Пробуждение чувства боли", "Бесконечный навык", true), typeof(Skills), ""),
                Skill(Loot("SkillCleave", "toBattleSkill", "Рассекание", "Боевой навык: задевает соседнего врага", true), typeof(Skills), "doubleNext"),
                Skill(Loot("SkillPrecise", "toSessionSkill", "Точный удар", "Навык вне боя", true), typeof(Skills), ""),
                Skill(Loot("SkillReaping", "indefinitelySkill", "ReapingStrike", "Бесконечный навык", true), typeof(ReapingStrike), "")
            };
            // Items[3] is the SkillPain entry, which is the only skill given added damage (1 to
            // 4). The lookup is by index, so it has to follow the array's order.
            Skills pain = Items[3].GetComponent<Skills>();
            pain.addDamageMin = 1;
            pain.addDamageMax = 4;
            foreach (GameObject item in Items)
            {
                // The key is the "Items/" + name path Loot wrote into Item.prefab, so an item's
                // prefab string always finds its own template.
                Resources.Add(item.GetComponent<Item>().prefab, item);
            }

            // Health 20 and experience 300, against 15 and 500 for the wizard.
            Goblin = Enemy("Goblin", "Гоблин", 20, 300);
            Goblin.AddComponent<Goblin1>();
            // Set after Enemy has added the NavMeshAgent, so the goblin stops 1.5 short of its
            // destination.
            Goblin.GetComponent<NavMeshAgent>().stoppingDistance = 1.5f;
            // Same string as the Item.prefab that Enemy wrote, "Enemies/" + "Goblin".
            Resources.Add("Enemies/Goblin", Goblin);

            Wizard = Enemy("Wizard", "Маг", 15, 500);
            Wizard.AddComponent<Wizard>();
            // A particle child one unit up on the wizard, added on top of what Enemy builds.
            Make("particle_attack_short_01", Wizard.transform, 0, 1, 0).AddComponent<ParticleSystem>();
            Resources.Add("Enemies/Wizard", Wizard);

            // Nearer to the cursor than the slot's box and touching it, so the cursor's ray meets the
            // icon first and the icon's trigger is over its slot.
            Icon = new GameObject("Icon");
            Icon.AddComponent<Image>();
            Icon.AddComponent<Drag>();
            // Centre 0.0065 with depth 0.003 spans z 0.005 to 0.008. A slot's box (Button: centre
            // 0.009, depth 0.002) spans 0.008 to 0.010, so the two faces meet at 0.008.
            Box(Icon, new Vector3(0, 0, 0.0065f), new Vector3(0.022f, 0.022f, 0.003f)).isTrigger = true;
            Host.Asset(Icon);
        }

        /// <summary>
        /// Builds one item template. Its prefab and sprite paths come from name, so "Sword" gives
        /// "Items/Sword" and "Sprites/Sword". It always gets a 100 chance to drop and a 0.3 cube
        /// collider, and hand items also get half scale and a particle child.
        /// </summary>
        static GameObject Loot(string name, string type, string nameItem, string info, bool hand)
        {
            GameObject go = new GameObject(name);
            go.tag = "Item";
            // HandItem is stored in an Item variable, so it derives from Item. Later code can
            // therefore always read a template's Item, whichever kind it is.
            Item item = hand ? go.AddComponent<HandItem>() : go.AddComponent<Item>();
            item.type = type;
            item.prefab = "Items/" + name;
            item.sprite = "Sprites/" + name;
            item.nameItem = nameItem;
            item.info = info;
            // Type here is the game's component, not System.Type, which is why Skill spells out
            // System.Type.
            Type kind = go.AddComponent<Type>();
            kind.name = nameItem;
            kind.chanceDrop = 100;
            Box(go, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f));
            if (hand)
            {
                ((HandItem)item).scale = Vector3.one * 0.5f;
                Make("Particle System", go.transform, 0, 0, 0).AddComponent<ParticleSystem>();
            }
            return go;
        }

        /// <summary>
        /// Adds the skill component of the given type to an item built by Loot. The cast means type
        /// must be Skills or derive from it (ReapingStrike does); any other type throws
        /// InvalidCastException.
        /// </summary>
        static GameObject Skill(GameObject go, System.Type type, string typeAttack)
        {
            Skills skill = (Skills)go.AddComponent(type);
            // Copies the name Loot stored, so the skill and its item always share one name.
            skill.nameSkill = go.GetComponent<Item>().nameItem;
            skill.attack = "AC";
            skill.typeAttack = typeAttack;
            return go;
        }

        /// <summary>
        /// Builds an enemy template on the enemy layer, with a box, characteristics, a drop list
        /// and a patrol script. It also gets a hidden health bar above the head and an AOEStack
        /// child scanning the enemy layer.
        /// </summary>
        static GameObject Enemy(string name, string typeName, int health, int experience)
        {
            GameObject go = new GameObject(name);
            go.tag = "Enemy";
            go.layer = EnemyLayer;
            go.AddComponent<Animator>();
            go.AddComponent<NavMeshAgent>();
            // Strange 12, vitality 10 and dextery 12. Hero sets the other stats.
            Hero(go, health, 12, 10, 12).experience = experience;
            Type kind = go.AddComponent<Type>();
            kind.name = typeName;
            // This Item holds only the prefab path, the same key Register passes to Resources.Add.
            go.AddComponent<Item>().prefab = "Enemies/" + name;
            DropList drop = go.AddComponent<DropList>();
            // Two groups: the first holds only the food, the second the sword and the five skills.
            drop.dropList0 = new DropList.DropGroup[]
            {
                new DropList.DropGroup { dropList = new GameObject[] { Items[0] } },
                new DropList.DropGroup { dropList = new GameObject[] { Items[1], Items[2], Items[3], Items[4], Items[5], Items[6] } }
            };
            // Starts as an empty list. LevelScene.Patrol replaces it with two points on each
            // placed clone.
            go.AddComponent<EnemyPatrool>().patroolPoint = new List<Transform>();
            // Centre 0.9 with height 1.8 spans y 0 to 1.8, from the feet to the top of the head.
            Box(go, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));

            // The bar sits 2.2 up, just above the 1.8 box, and LookAt is on its canvas. It starts
            // inactive.
            GameObject canvas = Make("Canvas", go.transform, 0, 2.2f, 0);
            canvas.AddComponent<LookAt>();
            GameObject ui = Make("UI", canvas.transform, 0, 0, 0);
            Make("Health", ui.transform, 0, 0.1f, 0).AddComponent<TextMesh>();
            GameObject slider = Make("Slider", ui.transform, 0, 0, 0);
            slider.AddComponent<Slider>();
            // Fill sits under Fill Area under Slider, three levels deep.
            Make("Fill", Make("Fill Area", slider.transform, 0, 0, 0).transform, 0, 0, 0).AddComponent<Image>();
            canvas.SetActive(false);

            // 1 << 9 is 512, a mask with only the enemy layer set.
            Make("AOETrigger1", go.transform, 0, 0, 0).AddComponent<AOEStack>().groundLayer = 1 << EnemyLayer;
            return go;
        }

        // The characteristics of the player or an enemy; the mental ones stay at an average 10.
        public static СharacteristicsHero Hero(GameObject go, int health, int strange, int vitality, int dextery)
        {
            // Every character starts with minDamage 1 and 10 in the three stats set after the
            // physical ones.
            СharacteristicsHero hero = go.AddComponent<СharacteristicsHero>();
            hero.health = health;
            hero.minDamage = 1;
            hero.strange = strange;
            hero.vitality = vitality;
            hero.dextery = dextery;
            hero.inteligence = 10;
            hero.wisdom = 10;
            hero.charism = 10;
            return hero;
        }

        // A new object under parent (or at the root), at that local position.
        public static GameObject Make(string name, Transform parent, float x, float y, float z)
        {
            // Parents first and then sets the local values. SetParent keeps the world position, so
            // setting local values afterwards is what places the object relative to its parent.
            // With a null parent the object sits at the root, where local equals world.
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            return go;
        }

        /// <summary>
        /// Adds a BoxCollider with the given centre and size and returns it, so callers can set
        /// isTrigger.
        /// </summary>
        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return box;
        }
    }

    /// <summary>
    /// Builds scene 1. It lays out the room and loot, builds the player and headset with two
    /// mirrored eye canvases, then wires Inventory and the hero's UI fields to those canvases by
    /// name. Enemies, the end-of-level logic and the timer come last.
    /// </summary>
    public static class LevelScene
    {
        // Eye canvases: a 0.03 step between slots and buttons, 3 s of a full stick for the cursor.
        const float Step = 0.03f;

        /// <summary>
        /// Expects Prefabs.Register to have run, since it reads Items, Goblin, Wizard and Icon.
        /// </summary>
        public static void Build()
        {
            GameObject level = Prefabs.Make("Level_1", null, 0, 0, 0);
            GameObject room = Prefabs.Make("corridor_0", level.transform, 0, 0, 0);

            // Loot lying around the player, 1.2 away, each seen with the headset turned 30 down and
            // 0, 45, 90 ... 270 round.
            for (int i = 0; i < Prefabs.Items.Length; i++)
            {
                // Example: i = 2 gives yaw 90°, so the item lies at (1.2, 0.9, 0). i = 4 gives
                // 180°, so (0, 0.9, -1.2).
                float yaw = i * 45 * Mathf.Deg2Rad;
                // Instantiate names its clone with "(Clone)" appended, so Place gets the
                // template's own name back.
                Place(Object.Instantiate(Prefabs.Items[i]), Prefabs.Items[i].name, room, 1.2f * Mathf.Sin(yaw), 0.9f, 1.2f * Mathf.Cos(yaw));
            }
            // Something for a foot to step on.
            Prefabs.Box(Prefabs.Make("Stone", room.transform, 3, 0.05f, 0), Vector3.zero, new Vector3(0.5f, 0.1f, 0.5f));

            // The player.
            GameObject player = Prefabs.Make("Player", null, 0, 0, 0);
            player.tag = "Player";
            player.AddComponent<Animator>();
            // From 0.2 to 2.2 high: the camera (1.6) sits inside, so its rays leave the player's box.
            Prefabs.Box(player, new Vector3(0, 1.2f, 0), new Vector3(0.6f, 2, 0.6f));
            // Before Inventory, so the freeze that EndGame sets in Update holds in the next FixedUpdate.
            player.AddComponent<UnityChanControlScriptWithRgidBody1>();
            // Health 30, strange 14, vitality 12 and dextery 14: higher than both enemy templates.
            СharacteristicsHero hero = Prefabs.Hero(player, 30, 14, 12, 14);
            Inventory inventory = player.AddComponent<Inventory>();
            player.AddComponent<MooveCursor>();
            player.AddComponent<Use>();
            player.AddComponent<TrailWeapon>();

            GameObject head = Prefabs.Make("Head", player.transform, 0, 1.6f, 0);
            // A root object 5 ahead at eye height. Body turns toward it at speed 5.
            GameObject lookPoint = Prefabs.Make("LookPoint", null, 0, 1.6f, 5);
            RotatePlayer body = Prefabs.Make("Body", player.transform, 0, 0, 0).AddComponent<RotatePlayer>();
            body.posTarget = lookPoint.transform;
            body.turnSpeed = 5;
            Prefabs.Make("Fairydust_LvlUp", player.transform, 0, 1, 0).AddComponent<ParticleSystem>();
            Prefabs.Make("Particle_HealPotion", player.transform, 0, 1, 0).AddComponent<ParticleSystem>();
            // The same mask the enemies use, so the player's AOEStack also sees only the enemy
            // layer.
            Prefabs.Make("AOETrigger1", player.transform, 0, 0, 0).AddComponent<AOEStack>().groundLayer = 1 << Prefabs.EnemyLayer;
            Prefabs.Make("TargetPartcleAttack", player.transform, 0, 0, 0);
            // A trigger box at foot height, 0.15 to the side. FootSteps gets two clips, known only
            // by the names step1 and step2.
            GameObject foot = Prefabs.Make("Foot", player.transform, 0.15f, 0.05f, 0);
            foot.AddComponent<AudioSource>();
            AudioClip step1 = new AudioClip();
            step1.name = "step1";
            AudioClip step2 = new AudioClip();
            step2.name = "step2";
            foot.AddComponent<FootSteps>().clips = new AudioClip[] { step1, step2 };
            Prefabs.Box(foot, Vector3.zero, new Vector3(0.1f, 0.1f, 0.2f)).isTrigger = true;

            GameObject reference = Prefabs.Make("Character1_Reference", player.transform, 0, 0, 0);
            Transform bone = Prefabs.Make("Character1_Hips", reference.transform, 0, 1, 0).transform;
            // Three skill anchor points round the hips: left, right and behind.
            Prefabs.Make("indefinitely", bone, -0.25f, 0, -0.1f);
            Prefabs.Make("toBattle", bone, 0.25f, 0, -0.1f);
            Prefabs.Make("toSession", bone, 0, 0, -0.25f);
            // Each name is made under the one before, so this is a single chain. Only the shoulder
            // moves 0.2 sideways; every link rises 0.05.
            foreach (string name in new string[] { "Character1_Spine", "Character1_Spine1", "Character1_Spine2", "Character1_RightShoulder", "Character1_RightArm", "Character1_RightForeArm", "Character1_RightHand", "Character1_RightHandMiddle1", "Trail" })
            {
                bone = Prefabs.Make(name, bone, name == "Character1_RightShoulder" ? 0.2f : 0, 0.05f, 0).transform;
            }
            // After the loop bone is Trail. Its parent is Character1_RightHandMiddle1, so
            // parent.parent is Character1_RightHand.
            inventory.rHand = bone.parent.parent;

            // The headset: follows the player's head; the eye canvases hang in front of it, apart.
            GameObject vr = Prefabs.Make("VR_Camera", null, 0, 1.6f, 0);
            vr.AddComponent<CamToBody>().gamObj = head;
            GameObject camera = Prefabs.Make("VRCamera", vr.transform, 0, 0, 0);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<TargetIdentity>();
            // Head takes its turn from the camera while the camera rig follows the head: each side
            // holds the other.
            head.AddComponent<RotateHeadPlayer>().gamObj = camera;
            // In camera space the right canvas sits at x 0.03 + 0.27 = 0.3 and the left at -0.3.
            Transform canvasR = Eye(camera.transform, "R", 0.03f, 0.27f);
            Transform canvasL = Eye(camera.transform, "L", -0.03f, -0.27f);

            // These lookups use the names Eye builds with the side suffix. Renaming an object
            // there makes Find return null, and .gameObject then throws. Quit has no suffix and is
            // still found separately because each Find searches one canvas.
            inventory.inventoryR = canvasR.Find("InventoryR").gameObject;
            inventory.inventoryL = canvasL.Find("InventoryL").gameObject;
            inventory.heroInterfaceR = canvasR.Find("HeroR").gameObject;
            inventory.heroInterfaceL = canvasL.Find("HeroL").gameObject;
            inventory.buttonQuitR = canvasR.Find("Quit").gameObject;
            inventory.buttonQuitL = canvasL.Find("Quit").gameObject;
            inventory.panelChatR = canvasR.Find("ChatR").gameObject;
            inventory.panelChatL = canvasL.Find("ChatL").gameObject;
            inventory.container = Prefabs.Icon;
            // Paths such as "HeroR/Exp/Level" follow the Hero, Exp and Level nesting made in Eye.
            hero.sliderExpR = canvasR.Find("HeroR/Exp").GetComponent<Slider>();
            hero.sliderExpL = canvasL.Find("HeroL/Exp").GetComponent<Slider>();
            hero.levelTextR = canvasR.Find("HeroR/Exp/Level").GetComponent<Text>();
            hero.levelTextL = canvasL.Find("HeroL/Exp/Level").GetComponent<Text>();
            hero.expTextR = canvasR.Find("HeroR/Exp/Experience").GetComponent<Text>();
            hero.expTextL = canvasL.Find("HeroL/Exp/Experience").GetComponent<Text>();
            hero.maxExpTextR = canvasR.Find("HeroR/Exp/MaxExperience").GetComponent<Text>();
            hero.maxExpTextL = canvasL.Find("HeroL/Exp/MaxExperience").GetComponent<Text>();

            // Enemies, far from the player: they patrol until it comes near.
            GameObject goblin = Place(Object.Instantiate(Prefabs.Goblin), "Goblin", room, 0, 0, 30);
            goblin.GetComponent<Goblin1>().startPoint = Patrol(goblin, room, 0, 30, 6, 30);
            GameObject wizard = Place(Object.Instantiate(Prefabs.Wizard), "Wizard", room, -20, 0, 30);
            wizard.GetComponent<Wizard>().startPoint = Patrol(wizard, room, -20, 30, -26, 30);
            // The old goblin looks toward the player, the only way it starts to chase.
            GameObject oldGoblin = Prefabs.Make("OldGoblin", room.transform, 0, 0, -20);
            oldGoblin.AddComponent<Animator>();
            oldGoblin.AddComponent<NavMeshAgent>().stoppingDistance = 1.2f;
            oldGoblin.AddComponent<Goblin>();

            // A root spawn point at (20, 0, 30), given both templates.
            Prefabs.Make("Respawn", null, 20, 0, 30).AddComponent<Respawn>().prefabEnemy = new GameObject[] { Prefabs.Goblin, Prefabs.Wizard };

            GameObject option = Prefabs.Make("OptionObject", null, 0, 0, 0);
            EndGame endGame = option.AddComponent<EndGame>();
            // The goblin, the wizard and the one the respawn point brings.
            endGame.count = 3;
            endGame.endPanelR = canvasR.Find("EndR").gameObject;
            endGame.endPanelL = canvasL.Find("EndL").gameObject;
            endGame.endPanelEstR = canvasR.Find("RateR").gameObject;
            endGame.endPanelEstL = canvasL.Find("RateL").gameObject;
            // The one consumable product id, the same one the menu scene lists.
            option.AddComponent<PurchaseManager>().consumableProducts = new string[] { "buy_time" };

            // Last, so the scripts that read its bindings in Update run before it clears them.
            GameObject timer = Prefabs.Make("Timer", null, 0, 0, 0);
            timer.AddComponent<Timer>();
            timer.AddComponent<OverrideInput>();
        }

        /// <summary>
        /// Names a clone and sets its local position in the room. The position is set after
        /// SetParent for the same reason as in Prefabs.Make.
        /// </summary>
        static GameObject Place(GameObject go, string name, GameObject room, float x, float y, float z)
        {
            go.name = name;
            go.transform.SetParent(room.transform);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        // Two patrol points in the room; the first is where the enemy starts.
        static Transform Patrol(GameObject enemy, GameObject room, float x1, float z1, float x2, float z2)
        {
            Transform first = Prefabs.Make(enemy.name + "Point1", room.transform, x1, 0, z1).transform;
            Transform second = Prefabs.Make(enemy.name + "Point2", room.transform, x2, 0, z2).transform;
            enemy.GetComponent<EnemyPatrool>().patroolPoint = new List<Transform> { first, second };
            return first;
        }

        // One eye's canvas, in the camera's axes: x right, y up, z forward. Buttons and slots have
        // boxes 0.009 behind their point; a backing box 0.013 behind catches the cursor between them.
        static Transform Eye(Transform camera, string side, float eyeX, float canvasX)
        {
            GameObject eye = Prefabs.Make(side + "Camera", camera, eyeX, 0, 0);
            Transform canvas = Prefabs.Make("Canvas" + side, eye.transform, canvasX, -0.2f, 0.5f).transform;

            // The health slider sits 0.09 above the canvas centre and the chat panel 0.09 below
            // it.
            GameObject health = Prefabs.Make("Slider", canvas, 0, 0.09f, 0);
            health.AddComponent<Slider>();
            Prefabs.Make("TextHealth", health.transform, 0, 0, 0).AddComponent<Text>();

            GameObject chat = Prefabs.Make("Chat" + side, canvas, 0, -0.09f, 0);
            for (int i = 0; i < 5; i++)
            {
                // Five text lines, 0.01 apart, running downward.
                Prefabs.Make("Line" + i, chat.transform, 0, -0.01f * i, 0).AddComponent<Text>();
            }

            // Ten slots, two rows of five; then a row of buttons below and two columns of the hero's
            // equipment to the right.
            GameObject grid = Prefabs.Make("Inventory" + side, canvas, 0, 0, 0);
            for (int i = 0; i < 10; i++)
            {
                // Integer maths: i % 5 - 2 gives columns -2 to 2, and 1 - i / 5 gives row 1 for
                // slots 0–4 and row 0 for slots 5–9. Example: i = 7 gives (0, 0), and i = 3 gives
                // (0.03, 0.03).
                GameObject slot = Button("Slot" + i, grid.transform, i % 5 - 2, 1 - i / 5, "Untagged");
                slot.AddComponent<Drop>();
            }
            grid.SetActive(false);

            // At (-0.06, 0.03), the same spot as Slot0 (column -2, row 1). It starts hidden.
            GameObject pointer = Prefabs.Make("VRpointer", Prefabs.Make("Canvas", canvas, 0, 0, 0).transform, -2 * Step, Step, 0);
            pointer.AddComponent<Image>();
            pointer.SetActive(false);

            // Column -2, row -1, below the slot grid, tagged quit. It starts hidden.
            Button("Quit", canvas, -2, -1, "quit").SetActive(false);

            GameObject heroUI = Prefabs.Make("Hero" + side, canvas, 0, 0, 0);
            Back(heroUI);
            GameObject equip = Prefabs.Make("PanelEquip", heroUI.transform, 0, 0, 0);
            // Column 3 lies past the grid's last column 2, which keeps the equipment to the right
            // of the slots.
            Prefabs.Make("PointEquipWeapon", equip.transform, 3 * Step, Step, 0);
            Prefabs.Make("nameWeapon", equip.transform, 3 * Step, 2 * Step, 0).AddComponent<Text>();
            GameObject skills = Prefabs.Make("PanelSkills", heroUI.transform, 0, 0, 0);
            Prefabs.Make("PointIindefinitely", skills.transform, 3 * Step, 0, 0);
            Prefabs.Make("PointToBattle", skills.transform, 4 * Step, Step, 0);
            Prefabs.Make("PointToSession", skills.transform, 4 * Step, 0, 0);
            string[] slots = new string[] { "indefinitely", "toBattle", "toSession" };
            for (int i = 0; i < slots.Length; i++)
            {
                // The skill texts sit in column 5 at rows 1, 0 and -1, in the order indefinitely,
                // toBattle, toSession.
                Prefabs.Make("Text", Prefabs.Make(slots[i], skills.transform, 5 * Step, (1 - i) * Step, 0).transform, 0, 0, 0).AddComponent<Text>();
            }
            GameObject description = Prefabs.Make("PanelDescription", heroUI.transform, 0, 2 * Step, 0);
            Prefabs.Make("Text", description.transform, 0, 0, 0).AddComponent<Text>();
            description.SetActive(false);
            // The three hero buttons lie in row -1 at columns -1, 0 and 1, each with its own tag.
            Button("ReRoll", heroUI.transform, -1, -1, "ReRoll");
            Button("LvlUp", heroUI.transform, 0, -1, "LvlUp");
            Button("BattleLog", heroUI.transform, 1, -1, "BBattleLog");
            // The experience slider sits two steps down, at -0.06, below the button row.
            GameObject exp = Prefabs.Make("Exp", heroUI.transform, 0, -2 * Step, 0);
            exp.AddComponent<Slider>();
            foreach (string name in new string[] { "Level", "Experience", "MaxExperience" })
            {
                Prefabs.Make(name, exp.transform, 0, 0, 0).AddComponent<Text>();
            }
            heroUI.SetActive(false);

            // The end of the level: the plain panel and the rating panel, the same three buttons.
            foreach (string name in new string[] { "End", "Rate" })
            {
                GameObject panel = Prefabs.Make(name + side, canvas, 0, 0, 0);
                Back(panel);
                Button("estimate", panel.transform, -1, 1, "Untagged");
                Button("buyTime", panel.transform, 0, 1, "Untagged");
                Button("quit", panel.transform, 1, 1, "Untagged");
                panel.SetActive(false);
            }
            return canvas;
        }

        // A button or slot at column and row steps from the canvas centre.
        static GameObject Button(string name, Transform parent, int column, int row, string tag)
        {
            GameObject go = Prefabs.Make(name, parent, column * Step, row * Step, 0);
            go.tag = tag;
            Prefabs.Box(go, new Vector3(0, 0, 0.009f), new Vector3(0.024f, 0.024f, 0.002f));
            return go;
        }

        /// <summary>
        /// Centre x = 0.03, width 0.36 and height 0.15 cover columns -2 to 5 and rows -2 to 2. Its
        /// depth 0.012 to 0.014 is farther from the camera than the button boxes, so a button is
        /// hit first.
        /// </summary>
        static void Back(GameObject panel)
        {
            Prefabs.Box(Prefabs.Make("Back", panel.transform, 0, 0, 0), new Vector3(Step, 0, 0.013f), new Vector3(0.36f, 0.15f, 0.002f));
        }
    }
}
