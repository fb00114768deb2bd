// Build index 1: the gun shop (settings and managers, the weapons, the cameras and the UI); it loads the ranges
// (build indices 2-4) beside itself.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.ImageEffects;
using static GameMode;

namespace Player
{
	/// <summary>
	/// Builds the shop scene: a Setting object holding account, database and game ScriptableObjects
	/// with a lock list taken from the cost tables; managers for loading, scenes and a quest chain;
	/// the shop, UI and weapon cameras; four weapons from MakeWeapon; and a UI of two mode groups,
	/// shop panels, a quest panel and an ads popup. A GameMode component is then wired to all of
	/// them. Parts and the cost arrays are shared by index between the lock list, the part and camo
	/// buttons and GameMode.partList, so changing one table needs matching changes in the others.
	/// The three range scenes are loaded additively last.
	/// </summary>
	static class ShopScene
	{
		// partList: index 0 clears; the laser ids 0-1 are the pistol's, 2-3 the others'; the second of each pair has a light.
		static readonly Part[] Parts =
		{
			ShopPart(GroupPart.none, 0, "None", "Нет"), ShopPart(GroupPart.laser, 0, "Laser", "Лазер"), ShopPart(GroupPart.laser, 1, "Laser and light", "Лазер и фонарь"),
			ShopPart(GroupPart.laser, 2, "Laser", "Лазер"), ShopPart(GroupPart.laser, 3, "Laser and light", "Лазер и фонарь"), ShopPart(GroupPart.magazine, 0, "Magazine", "Магазин"),
			ShopPart(GroupPart.silencer, 0, "Silencer", "Глушитель"), ShopPart(GroupPart.scope, 0, "Red dot", "Коллиматор"), ShopPart(GroupPart.scope, 1, "Scope", "Оптика")
		};
		// Prices (0 open, -1 unlocked by an ad, above 0 coins) of weapons (choose), parts (by partList index), camos and ranges.
		static readonly int[] WeaponCost = { 0, 100, -1, 300 }, PartCost = { 0, 0, 100, 0, 100, -1, 50, 0, 150 }, CamoCost = { 0, 150, -1, 300 }, RangeCost = { 0, 200, -1 };

		/// <summary>
		/// Fills a Part with its group, its id within that group and its English and Russian names.
		/// </summary>
		static Part ShopPart(GroupPart g, int id, string en, string ru) => new Part { groupPart = g, id = id, enName = en, ruName = ru };

		public static void Build()
		{
			var setting = SceneBuilder.Go("Setting").Add<Setting>();
			setting.ab = ScriptableObject.CreateInstance<AccountBase>();
			setting.ab.interId = "sample-interstitial";
			setting.ab.unityId = "sample-rewarded";
			setting.db = ScriptableObject.CreateInstance<DataBase>();
			// Lock entries run choose 0-3, part 0-8, camo 1-3 and range 0-2, 19 in all; Skip(1)
			// leaves camo 0 without an entry, and each entry keeps its position within its own
			// table.
			setting.db.lockList = Locks("choose", WeaponCost).Concat(Locks("part", PartCost)).Concat(Locks("camo", CamoCost).Skip(1)).Concat(Locks("range", RangeCost)).ToList();
			setting.gb = ScriptableObject.CreateInstance<GameBase>();
			// This 1 and shopSceneIndex below are both this scene's build index.
			SceneBuilder.Go("MainLoadingUnit").Add<MainLoadingUnit>().mainSceneIndex = 1;
			SceneBuilder.Go("AdmobController").Add<AdmobController>();
			var scenes = SceneBuilder.Go("GameScenesController").Add<GameScenesController>();
			scenes.shopSceneIndex = 1;
			// The same three build indices that are loaded additively at the end of Build.
			scenes.locationScenesIndices = new[] { 2, 3, 4 };
			var quests = SceneBuilder.Go("QuestManager").Add<QuestManager>();
			// Quests run in this order; the optional third argument fills typeParam and is 0 when
			// omitted.
			quests.chain = new List<QuestManager.QuestInfo>
			{
				Quest(QuestManager.QuestType.Shoot, 12, 0), Quest(QuestManager.QuestType.Reload, 1), Quest(QuestManager.QuestType.Bullseye, 3),
				Quest(QuestManager.QuestType.Money, 100), Quest(QuestManager.QuestType.VideoAds, 1), Quest(QuestManager.QuestType.BuySkin, 1, 1),
				Quest(QuestManager.QuestType.Shoot, 30, 1), Quest(QuestManager.QuestType.Bullseye, 10)
			};
			SceneBuilder.Go("EventSystem").Add<EventSystem>().gameObject.Add<DragCorrector>();

			// Cameras: the shop camera orbits the weapon; the weapon camera (on the look rig) shoots in the ranges;
			// the orthographic UI camera turns drag positions into world distances for the touch pads.
			var mainCam = SceneBuilder.Go("Main Camera", null, new Vector3(0, 0, -18), "MainCamera").Add<Camera>();
			mainCam.fieldOfView = 25;
			var twirl = mainCam.gameObject.Add<Twirl>();
			var uiCam = SceneBuilder.Go("UICamera", null, new Vector3(0, 0, -100)).Add<Camera>();
			uiCam.orthographic = true;
			var rig = SceneBuilder.Go("LookRig", null, new Vector3(0, 1.5f, 0)).Add<LookScript>();
			var camWeapon = SceneBuilder.Go("WeaponCamera", rig.transform).Add<Camera>();
			camWeapon.fieldOfView = 35;
			// The crosshair hangs 10 units in front of the weapon camera and moves with it; the
			// laser point under it starts inactive.
			var crosshair = SceneBuilder.Go("Crosshair", SceneBuilder.Go("CrosshairRoot", camWeapon.transform, new Vector3(0, 0, 10)).transform);
			crosshair.Add<SpriteRenderer>();
			var laserPoint = SceneBuilder.Go("LaserPoint", crosshair.transform).Inactive();

			var weaponRoot = SceneBuilder.Go("WeaponRoot").transform;
			var hands = SceneBuilder.Go("Hands", weaponRoot).Inactive();
			// The hands start inactive with an empty controller, while each weapon gets its own
			// controllers from Controller.
			hands.Add<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			var handsManager = SceneBuilder.Go("HandsManager").Add<HandsManager>();
			handsManager.hands = hands;
			// Four mounts at one shared local position, one per weapon index, matching the four
			// weapons built next.
			handsManager.weaponPositions = Enumerable.Range(0, 4).Select(i => SceneBuilder.Go("mount_" + i, hands.transform, new Vector3(0.2f, -0.2f, 0.5f)).transform).ToList();
			// A weapon's list index is also its choose lock id and its selected image index.
			var weapons = new List<Weapon>
			{
				MakeWeapon(0, Weapon.TypeWeapon.pistol, 7, 12, 0.2f, weaponRoot), MakeWeapon(1, Weapon.TypeWeapon.smg, 20, 30, 0.08f, weaponRoot),
				MakeWeapon(2, Weapon.TypeWeapon.rifl, 30, 40, 0.1f, weaponRoot), MakeWeapon(3, Weapon.TypeWeapon.rifl, 5, 10, 0.5f, weaponRoot)
			};

			// UI
			var canvas = SceneBuilder.Canvas("ShopCanvas");
			// Created first on the canvas, so every later sibling draws above it and takes pointer
			// hits first where they overlap.
			var touchPad = SceneBuilder.Img("TouchPad", canvas, 0, 0, 1280, 720).gameObject.Add<TouchPad>();
			touchPad.cam = uiCam;
			touchPad.trans = mainCam.transform;
			touchPad.pointViewTrans = weaponRoot;
			touchPad.constraints = new Vector2(180, 60);
			touchPad.startPos = new Vector3(0, 0, -18);
			touchPad.offset = new Vector3(0, 2, 0);
			// Starts inactive, covering the same area as TouchPad.
			var padWeapon = SceneBuilder.Img("TouchPadWeapon", canvas, 0, 0, 1280, 720).gameObject.Inactive().Add<TouchPadWeapon>();
			padWeapon.cam = uiCam;
			padWeapon.camWeapon = camWeapon;
			padWeapon.laserPointTrans = laserPoint.transform;
			padWeapon.rayCasterTrans = crosshair.transform;
			padWeapon.shakeAimV2 = new Vector2(0.02f, 0.02f);
			padWeapon.clampRayCasterPositionVector2 = new Vector2(0.15f, 0.15f);
			padWeapon.materialLightColor = new[] { new Color(0.3f, 0.1f, 0.1f), Color.white };
			padWeapon.haloLightColor = new[] { Color.red, Color.white };
			padWeapon.decalShotPrefabM = new[] { Decal("decal_target"), Decal("decal_hole") };

			var shopUi = SceneBuilder.Rect("ShopUI", canvas, 0, 0, 1280, 720);
			// Commands.Print hides a group whose alpha is 0 and lists no buttons under a group
			// that blocks no raycasts, so these two groups' settings decide which mode's buttons
			// the screen command shows.
			shopUi.gameObject.Add<CanvasGroup>();
			// The shop and fire groups hold matching reload, ammo, laser and light controls at the
			// same positions, told apart by the _edit and _fire suffixes.
			SceneBuilder.VBtn("reload_edit", shopUi, 560, -200);
			SceneBuilder.Value("ammo_edit", shopUi, 560, -140, true);
			SceneBuilder.VBtn("laser_edit", shopUi, 440, -200);
			SceneBuilder.VBtn("light_edit", shopUi, 440, -260);
			// Kept so GameMode can take it as btnToRangeSelect.
			var modeFire = SceneBuilder.VBtn("mode_fire", shopUi, 560, 300);
			touchPad.zoomUpBtn = SceneBuilder.Btn("zoom_in", shopUi, -560, 0);
			touchPad.zoomDownBtn = SceneBuilder.Btn("zoom_out", shopUi, -560, -60);

			var fireUi = SceneBuilder.Rect("FireUI", canvas, 0, 0, 1280, 720);
			fireUi.gameObject.Add<CanvasGroup>();
			SceneBuilder.VBtn("reload_fire", fireUi, 560, -200);
			SceneBuilder.Value("ammo_fire", fireUi, 560, -140, true);
			SceneBuilder.VBtn("laser_fire", fireUi, 440, -200);
			SceneBuilder.VBtn("light_fire", fireUi, 440, -260);
			// Sprites are added in off, on order.
			SceneBuilder.VBtn("aim", fireUi, 560, -40).sprites.AddRange(new[] { Sprite("aim_off"), Sprite("aim_on") });
			SceneBuilder.VBtn("mode_edit", fireUi, 560, 300);
			SceneBuilder.VBtn("target_setting", fireUi, 440, 300);
			// The panel shares the name target_setting with the button above, but only the button
			// is a VButton, so Commands.Find resolves click target_setting to the button.
			var targetPanel = SceneBuilder.Panel("target_setting", fireUi, 0, 0, 400, 300).transform;
			for (int i = 0; i < 3; i++)
				SceneBuilder.VBtn("target_mode", targetPanel, -120 + 120 * i, 0, i);
			SceneBuilder.VBtn("back_target_setting", targetPanel, 0, -100);

			// These sit on the canvas itself, outside both mode groups, so neither group's alpha
			// or raycast setting applies to them.
			SceneBuilder.VBtn("shot", canvas, 560, -300);
			SceneBuilder.VBtn("show_main", canvas, -560, 300);
			SceneBuilder.VBtn("back_gamemode", canvas, -560, 240);
			SceneBuilder.VBtn("ads_game", canvas, -440, 300);
			SceneBuilder.Value("coin", canvas, 0, 330, false);
			// One switch button per enum value at x -560 + 120 * value, e.g. value 2 lands at
			// -320.
			foreach (VButtonSwitch.ButtonType t in System.Enum.GetValues(typeof(VButtonSwitch.ButtonType)))
				SceneBuilder.Btn("switch_" + t, canvas, -560 + 120 * (int)t, -300).gameObject.Add<VButtonSwitch>().type = t;

			// Each panel's close button sits 50 px in from its right edge at y 170: 600 wide gives
			// x 250, 1100 wide gives 500.
			var main = SceneBuilder.Panel("main_shop", canvas, 0, 0, 600, 400).transform;
			SceneBuilder.VBtn("hide_main", main, 250, 170);
			SceneBuilder.VBtn("show_weapons", main, -150, 0);
			SceneBuilder.VBtn("show_edit", main, 0, 0);
			SceneBuilder.VBtn("show_camo", main, 150, 0);
			var weaponPanel = SceneBuilder.Panel("weapons", canvas, 0, 0, 900, 400).transform;
			SceneBuilder.VBtn("hide_weapons", weaponPanel, 400, 170);
			var selected = new List<GameObject>();
			// Each weapon's choose lock gets a selected image, and the list keeps weapon order for
			// weaponSelectedList.
			for (int i = 0; i < weapons.Count; i++)
				selected.Add(SceneBuilder.Img("selected", SceneBuilder.Lock("choose", i, weaponPanel, -300 + 200 * i, 0).transform, 0, 40, 20, 20).gameObject);
			var partPanel = SceneBuilder.Panel("parts", canvas, 0, 0, 1100, 400).transform;
			SceneBuilder.VBtn("hide_edit", partPanel, 500, 170);
			// Buttons sit 100 px apart from x -400. The lock id is the Parts index while the
			// PartItem id is the id within its group, e.g. index 4 is laser id 3 costing 100.
			var partItems = Parts.Select((p, i) => Item("part", i, partPanel, -400 + 100 * i, p.groupPart, p.id, PartCost[i])).ToList();
			var camoPanel = SceneBuilder.Panel("camo", canvas, 0, 0, 900, 400).transform;
			SceneBuilder.VBtn("hide_camo", camoPanel, 400, 170);
			// Camo buttons use their index as both lock id and camo id.
			var camoItems = CamoCost.Select((c, i) => Item("camo", i, camoPanel, -300 + 200 * i, GroupPart.camo, i, c)).ToList();
			var rangePanel = SceneBuilder.Panel("range_select", canvas, 0, 0, 800, 400).transform;
			// Range locks 0 to 2, priced from RangeCost; this panel gets no close button.
			for (int i = 0; i < RangeCost.Length; i++)
				SceneBuilder.Lock("range", i, rangePanel, -200 + 200 * i, 0);

			QuestPanel(canvas);
			var popup = SceneBuilder.Img("AdsPopup", canvas, 0, 0, 1280, 720).gameObject.Add<VAdsPopup>();
			popup.isScene = true;
			popup.messageText = SceneBuilder.Txt("message", popup.transform, 0, 50, 560, 150);
			// The buttons call the popup's methods directly through onClick.
			SceneBuilder.Btn("BtnOk", popup.transform, -100, -100).onClick.AddListener(popup.BtnOk);
			SceneBuilder.Btn("BtnNo", popup.transform, 100, -100).onClick.AddListener(popup.BtnNo);
			// Turned off only after its children are built, so it starts hidden.
			popup.gameObject.SetActive(false);
			var blinker = SceneBuilder.Img("Blinker", canvas, 0, 0, 1280, 720);
			blinker.color = Color.black;
			blinker.gameObject.SetActive(false);

			var modes = SceneBuilder.Go("GameMode").Add<GameMode>();
			modes.touchPad = touchPad;
			modes.touchPadWeapon = padWeapon;
			padWeapon.gameMode = modes;
			// Copies Parts in the same order as the part lock indices and partItems.
			modes.partList = Parts.ToList();
			modes.weaponList = weapons;
			modes.weaponSelectedList = selected;
			modes.partItemList = partItems;
			modes.camoItemList = camoItems;
			// The shell prefab holds an inactive handgun child and an inactive rifle child.
			modes.shellObj = SceneBuilder.Prefab(() =>
			{
				var shell = SceneBuilder.Go("shell");
				shell.Add<Rigidbody>();
				SceneBuilder.Go("shell_handgun_2", shell.transform).Inactive();
				SceneBuilder.Go("shell_rifle_2", shell.transform).Inactive();
				return shell;
			});
			modes.mainWeaponTrans = weaponRoot;
			// The group order is shop first, then fire.
			modes.modeCanvasGroup = new[] { shopUi.GetComponent<CanvasGroup>(), fireUi.GetComponent<CanvasGroup>() };
			modes.btnToRangeSelect = modeFire.gameObject;
			// FirePosition shares height 1.2 and depth 0.8 with every weapon's fireModeCamPositon.
			modes.startPositionTransList = new List<Transform> { SceneBuilder.Go("EditPosition").transform, SceneBuilder.Go("FirePosition", null, new Vector3(0, 1.2f, 0.8f)).transform };
			modes.twirl = twirl;
			// One entry per weapon with identical values; the second list doubles m10 to m7 and
			// raises reload from 5 to 8.
			modes.bulletCostList = weapons.Select(_ => new BulletCost { m10 = 10, m9 = 5, m8 = 3, m7 = 1, reload = 5 }).ToList();
			modes.bulletCost2List = weapons.Select(_ => new BulletCost { m10 = 20, m9 = 10, m8 = 6, m7 = 2, reload = 8 }).ToList();
			modes.blinkerImage = blinker;

			// The ranges load additively once GameMode is wired, and each range root is shown by
			// its own SceneActivator.
			SceneManager.LoadScene(2, LoadSceneMode.Additive);
			SceneManager.LoadScene(3, LoadSceneMode.Additive);
			SceneManager.LoadScene(4, LoadSceneMode.Additive);
		}

		static IEnumerable<DataBase.ItemLock> Locks(string nameObj, int[] costs)
		{
			// One ItemLock per cost, built from the name, the cost's position in the table and the
			// cost.
			return costs.Select((c, i) => new DataBase.ItemLock(nameObj, i, c));
		}

		static QuestManager.QuestInfo Quest(QuestManager.QuestType type, int requirement, int param = 0)
		{
			return new QuestManager.QuestInfo { type = type, requirement = requirement, typeParam = param };
		}

		static Sprite Sprite(string name)
		{
			// A blank 4x4 texture with a centred pivot; only the name sets these sprites apart.
			var s = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}

		static GameObject Decal(string name)
		{
			return SceneBuilder.Prefab(() => SceneBuilder.Go(name, null, Vector3.zero, "decal"));
		}

		// A part or camo button: locked per weapon (chooseID) with its cost for each of the four weapons.
		static PartItem Item(string nameObj, int index, Transform panel, float x, GroupPart group, int id, int cost)
		{
			// Lock gives the button nameObject nameObj and id index, so the command line reaches
			// it as click part 4 and so on.
			var b = SceneBuilder.Lock(nameObj, index, panel, x, 0);
			b.chooseID = 0;
			var item = b.gameObject.Add<PartItem>();
			item.selectImage = SceneBuilder.Img("select", b.transform, 0, 40, 20, 20);
			item.groupPart = group;
			item.id = id;
			// One cost per weapon, four equal entries for the four weapons.
			item.costList = Enumerable.Repeat(cost, 4).ToList();
			return item;
		}

		// The quest panel (three slots and the "no more quests" note), closed at start, and its open/close button.
		static void QuestPanel(Transform canvas)
		{
			var view = SceneBuilder.Go("QuestView").Add<QuestView>();
			view.openCloseQuestPanel = SceneBuilder.Btn("quests", canvas, -440, 240);
			view.notificationOff = Sprite("quests_off");
			view.notificationOn = Sprite("quests_on");
			view.blinkTotal = 0.5f;
			view.openCloseQuestPanel.image.sprite = view.notificationOff;
			var panel = SceneBuilder.Img("QuestPanel", canvas, -445, -20, 370, 440);
			view.questPanel = panel.gameObject;
			view.singleViews = new QuestView.SingleQuestView[3];
			for (int i = 0; i < 3; i++)
			{
				// Rows stack 150 px apart from the top: y 150, 0 and -150.
				var row = SceneBuilder.Rect("quest_" + i, panel.transform, 0, 150 - 150 * i, 350, 130);
				var description = SceneBuilder.Txt("description", row, -20, 20, 300, 60);
				var bottom = SceneBuilder.Rect("bottom", row, 0, -40, 350, 40);
				// The layout group positions progress and reward itself, so their x offsets given
				// here may not hold.
				bottom.gameObject.Add<VerticalLayoutGroup>();
				var done = SceneBuilder.Img("done", row, 150, 20, 40, 40);
				done.sprite = Sprite("done");
				view.singleViews[i] = new QuestView.SingleQuestView
				{
					parent = row.gameObject,
					descriptionText = description,
					bottomLayout = bottom,
					progressText = SceneBuilder.Txt("progress", bottom, -90, 0, 160, 40),
					rewardText = SceneBuilder.Txt("reward", bottom, 90, 0, 160, 40),
					isDoneCheckmark = done.gameObject
				};
			}
			view.noMoreQuests = SceneBuilder.Txt("no_more_quests", panel.transform, 0, 0, 340, 60).gameObject;
			// Localized through the code no_more_quests rather than text set here.
			view.noMoreQuests.Add<CymeFen.DLocalizeMe>().code = "no_more_quests";
			// Hidden last, after QuestView holds references to everything in it.
			panel.gameObject.SetActive(false);
		}

		static Weapon MakeWeapon(int index, Weapon.TypeWeapon type, int ammo, int ammoPlus, float timeShot, Transform root)
		{
			// The pistol alone gets the hammer flag, laser ids 0-1 and no scope.
			bool pistol = type == Weapon.TypeWeapon.pistol;
			var w = SceneBuilder.Go("weapon_" + index, root).Add<Weapon>();
			w.typeWeapon = type;
			w.ammo = ammo;
			w.ammoPlus = ammoPlus;
			w.isHammer = pistol;
			w.timeShot = timeShot;
			w.fireModeCamPositon = new Vector3(0.3f, 1.2f, 0.8f);
			w.fireModeCamAimPositon = new Vector3(0, 1.35f, 0.6f);
			w.offsetAim = new List<Vector3> { new Vector3(0, -0.15f, 0.6f), new Vector3(0, -0.2f, 0.5f), new Vector3(0, -0.25f, 0.4f) };
			w.offsetCamAim = new List<Vector3> { Vector3.zero, Vector3.zero, new Vector3(0, 0, 0.2f) };
			w.animator = w.gameObject.Add<Animator>();
			w.gameObject.Add<VAnimatorEvent>();
			w.animCtrlOne = Controller();
			w.animCtrlHand = Controller();
			// The weapon starts on animCtrlOne; animCtrlHand is a second controller with the same
			// events.
			w.animator.runtimeAnimatorController = w.animCtrlOne;
			var body = SceneBuilder.Go("body", w.transform);
			body.Add<MeshRenderer>();
			// One camo material per CamoCost entry, named camo_0 to camo_3.
			body.Add<CamoItem>().materials = CamoCost.Select((c, i) => new Material { name = "camo_" + i }).ToList();
			// Hammer and trigger each get a rest pose and a moved pose; the hammer's second pose
			// turns -40 degrees about x.
			SceneBuilder.Poses(SceneBuilder.Go("hammer", w.transform), "hammer", new Vector3(0, 0.1f, -0.1f), Vector3.zero, new Vector3(0, 0.1f, -0.1f), new Vector3(-40, 0, 0));
			SceneBuilder.Poses(SceneBuilder.Go("trigger", w.transform), "trigger", new Vector3(0, -0.05f, 0), Vector3.zero, new Vector3(0, -0.05f, -0.02f), new Vector3(-20, 0, 0));
			w.magazineObj = SceneBuilder.Go("magazine", w.transform, new Vector3(0, -0.1f, 0));
			w.magazineObj.Add<MeshRenderer>();
			w.shellPath = SceneBuilder.Go("shell_path", w.transform, new Vector3(0.05f, 0.1f, 0)).transform;
			w.fieryShotEffect = SceneBuilder.Go("fire", w.transform, new Vector3(0, 0.05f, 0.4f)).Inactive();
			w.particleSmokePreset = SceneBuilder.Go("smoke", w.transform, new Vector3(0, 0.05f, 0.4f));
			w.particleSmokePreset.Add<ParticleSystem>();
			// Built active, then turned off once its ParticleSystem is added.
			w.particleSmokePreset.SetActive(false);
			// free_pose hangs under the root, not under the weapon.
			w.independentTransformRef = SceneBuilder.Go("free_pose", root).transform;
			var sights = SceneBuilder.Go("iron_sights", w.transform);
			int laser = pistol ? 0 : 2;
			w.partsList = new List<Weapon.Parts>
			{
				Part(w, GroupPart.laser, laser, "laser", "beam"), Part(w, GroupPart.laser, laser + 1, "laser_light", "beam", "flashlight"),
				Part(w, GroupPart.magazine, 0, "magazine_extended"), Part(w, GroupPart.silencer, 0, "silencer"), Part(w, GroupPart.scope, 0, "red_dot")
			};
			// partsList index 4 is red_dot, and the iron sights join its extra objects.
			w.partsList[4].dopObjList.Add(sights);
			if (!pistol)
			{
				// Non-pistols add scope at index 5, which also takes the iron sights and gets a
				// scope_camera inside its model.
				w.partsList.Add(Part(w, GroupPart.scope, 1, "scope"));
				w.partsList[5].dopObjList.Add(sights);
				SceneBuilder.Go("scope_camera", w.partsList[5].mainObj.transform).Add<Camera>();
			}
			return w;
		}

		// A part's model, hidden until equipped, with its extra objects (laser beam, flashlight), hidden too.
		static Weapon.Parts Part(Weapon w, GroupPart group, int id, string name, params string[] extras)
		{
			var main = SceneBuilder.Go(name, w.transform).Inactive();
			var p = new Weapon.Parts { groupPart = group, id = id, mainObj = main, dopObjList = extras.Select(e => SceneBuilder.Go(e, main.transform).Inactive()).ToList() };
			// The light goes on dopObjList[1], which is the flashlight only because it is listed
			// after beam.
			if (extras.Contains("flashlight"))
				p.dopObjList[1].Add<Light>();
			return p;
		}

		// The weapon's clips as the animation events the scripts wait for: the shell leaves on a shot; a reload
		// drops the magazine, inserts the new one, racks the slider and refills at its end.
		static RuntimeAnimatorController Controller()
		{
			var c = new RuntimeAnimatorController();
			// Each event gives the clip, time, function and parameter; the isReload events run in
			// time order from magout at 0.2 to reload at 1.4.
			c.AddEvent("isShot", 0.05f, "SendEvent", "shell");
			c.AddEvent("isReload", 0.2f, "SendEvent", "magout");
			c.AddEvent("isReload", 0.3f, "SendEvent", "magazine");
			c.AddEvent("isReload", 0.8f, "SendEvent", "magin");
			c.AddEvent("isReload", 1.1f, "SendEvent", "slider");
			c.AddEvent("isReload", 1.2f, "SendEvent", "hammer");
			c.AddEvent("isReload", 1.4f, "SendEvent", "reload");
			return c;
		}
	}
}
