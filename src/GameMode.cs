/*
 * Runs a weapon screen with two modes. In edit mode the player picks a weapon, attachments and
 * camo and dry-fires against a separate round count. In fire mode the player shoots in a chosen
 * range, spending per-weapon ammo, and reloads cost coins. OnEnable creates the disposables and
 * the ammo cache, enters edit mode, calls SetStart to activate the weapon indexed by
 * Setting.Instance.gb.choose, and then rx wires every button, touch and reactive-property
 * subscription. Control moves through reactive properties: holding the trigger ramps triggerPush
 * to 1, which calls TriggerDown and then Shot. Reloads wait on named animator events. Equipping an
 * attachment edits saved data, then EquipParts recomputes the num* and is* properties whose
 * subscribers show objects and buttons.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameMode : MonoBehaviour
{
	[Header("Контроллеры")]
	public TouchPad touchPad;
	public TouchPadWeapon touchPadWeapon;

	[Header("Ресурсы и объекты")]
	public List<Part> partList;
	public List<Weapon> weaponList;
	public List<GameObject> weaponSelectedList;
	public List<PartItem> partItemList;
	public List<PartItem> camoItemList;
	public GameObject shellObj;
	public Transform mainWeaponTrans;
	public CanvasGroup[] modeCanvasGroup;
	public GameObject btnToRangeSelect;

	[Header("Параметры")]
	public Weapon currentWeapon;
	/// <summary>
	/// Fire-mode round count shown as "current/capacity"; it is written through CurrentWeaponAmmo
	/// so it stays equal to the cached count of the current weapon.
	/// </summary>
	public IntReactiveProperty ammo;
	/// <summary>
	/// Edit-mode round count, kept apart from ammoCache; it refills to full capacity whenever
	/// isMagazine notifies.
	/// </summary>
	public IntReactiveProperty ammoFake;
	/// <summary>
	/// Trigger travel from 0 to 1; only the moment it becomes exactly 1 calls TriggerDown.
	/// </summary>
	public FloatReactiveProperty triggerPush;

	[Header("Триггеры и состояния")]
	public BoolReactiveProperty isEditMode;
	/// <summary>
	/// Set by CheckSilencer: 0 none, 1 for silencer id 0, 2 for silencer id 1; any non-zero value
	/// switches shot sounds to the silencer set.
	/// </summary>
	public IntReactiveProperty numEquipSilencer;
	/// <summary>
	/// Set by CheckLaser: 0 none, 1 or 2 for the first or second laser variant of the current
	/// weapon type.
	/// </summary>
	public IntReactiveProperty numEquipLaser;
	public IntReactiveProperty numEquipScope;
	public BoolReactiveProperty isLaser;
	public BoolReactiveProperty isLight;
	public BoolReactiveProperty isCanReload;
	/// <summary>
	/// True while magazine part id 0 is equipped; every capacity check then uses ammoPlus instead
	/// of ammo.
	/// </summary>
	public BoolReactiveProperty isMagazine;
	public BoolReactiveProperty isTrigger;
	public BoolReactiveProperty isEditPart;

	[Header("Настройки")]
	[Tooltip("Время нажатия на крючок до удара курка")]
	public float timePushTrigger = 0.05f;
	[Tooltip("Время удара курка")]
	public float timeBitHammer = 0.05f;

	[Header("Режим стрельбы")]
	public List<Transform> startPositionTransList;
	public Twirl twirl;
	private Tween twirlTween;

	[Header("Данные которых не должно быть")]
	public List<BulletCost> bulletCostList;
	public List<BulletCost> bulletCost2List;

	[Header("Update_02")]
	public Image blinkerImage;

	/// <summary>
	/// Captured in SetStart; during an edit-mode reload LateUpdate pins the weapon here so the
	/// reload animation cannot move it.
	/// </summary>
	private Vector3 editModeReloadLocalPosition;
	/// <summary>
	/// Run by the back button and by Escape; it normally loads the main scene and is swapped for a
	/// "close range select" action while that panel is open.
	/// </summary>
	private Action BackAction;
	/// <summary>
	/// Fire-mode ammo per weapon, built fresh in each OnEnable, so counts survive weapon switches
	/// but not a disable.
	/// </summary>
	private Dictionary<Weapon, int> ammoCache;
	private CompositeDisposable dis;
	/// <summary>
	/// Holds the animator-event listeners of one reload; Reload clears it so a second reload drops
	/// the first one's listeners.
	/// </summary>
	private CompositeDisposable disAnimator;
	/// <summary>
	/// Holds the running automatic-fire interval; TriggerDown clears it before starting a new
	/// burst.
	/// </summary>
	private CompositeDisposable disShot;

	/// <summary>
	/// The getter fills a missing entry with full capacity, e.g. ammo 30 and ammoPlus 45 with the
	/// magazine fitted gives 45 on first read. The setter stores the value and force-notifies ammo
	/// so the text redraws even when the number has not changed.
	/// </summary>
	private int CurrentWeaponAmmo
	{
		get
		{
			if (!ammoCache.ContainsKey(currentWeapon))
			{
				ammoCache.Add(currentWeapon, (isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo);
			}
			return ammoCache[currentWeapon];
		}
		set
		{
			if (!ammoCache.ContainsKey(currentWeapon))
			{
				ammoCache.Add(currentWeapon, value);
			}
			else
			{
				ammoCache[currentWeapon] = value;
			}
			ammo.SetValueAndForceNotify(value);
		}
	}

	private void OnEnable()
	{
		// Created before anything subscribes, because rx and OnDisable add to and clear these.
		dis = new CompositeDisposable();
		disAnimator = new CompositeDisposable();
		disShot = new CompositeDisposable();

		BackAction = MainLoadingUnit.Instance.LoadMain;
		// Must exist before SetStart, which reads CurrentWeaponAmmo at its end.
		ammoCache = new Dictionary<Weapon, int>();

		ManyScene();

		// Set before rx subscribes; the Skip(1) there drops this initial value, so ChangeMode does
		// not run here and the lines below set up the edit layout by hand.
		isEditMode.Value = true;
		isCanReload.Value = true;

		// Runs before rx because several subscribers read currentWeapon as soon as they subscribe.
		SetStart();
		rx();
		modeCanvasGroup[1].blocksRaycasts = false;
		// Duration 0 hides the fire-mode canvas at once instead of fading it.
		modeCanvasGroup[1].DOFade(0, 0);
		touchPadWeapon.gameObject.SetActive(false);
		touchPad.SetZoom(touchPad.defaultZoom);
		touchPad.Orbit(0,0);
		VUIAnimator.SetState("main_shop", 1);
		isTrigger.Value = false;
		isEditPart.Value = true;
		ShopOverlay(true);
		VSound.Play("fon", true, true, true, 1f);
	}

	/// <summary>
	/// With flag true both HUD canvases fade out and stop taking clicks so only the shop panels
	/// respond. With flag false the HUD of the current mode fades back in over 0.5 s.
	/// </summary>
	private void ShopOverlay(bool flag)
	{
		float alpha = 0.5f;
		if (flag)
		{
			modeCanvasGroup[0].blocksRaycasts = false;
			modeCanvasGroup[0].DOFade(0, alpha);
			modeCanvasGroup[1].blocksRaycasts = false;
			modeCanvasGroup[1].DOFade(0, alpha);
		}
		else
		{
			modeCanvasGroup[0].blocksRaycasts = isEditMode.Value;
			modeCanvasGroup[0].DOFade(isEditMode.Value ? 1 : 0, alpha);
			modeCanvasGroup[1].blocksRaycasts = !isEditMode.Value;
			modeCanvasGroup[1].DOFade(isEditMode.Value ? 0 : 1, alpha);
		}
	}

	/// <summary>
	/// Most subscriptions end through TakeUntilDisable; those added to dis are cleared in OnDisable
	/// instead.
	/// </summary>
	private void rx()
	{
		VButton.onClick.Where(x => x.nameObject == "back_gamemode")
			.TakeUntilDisable(gameObject)
			.Subscribe(_ => BackAction?.Invoke());


		#region SHOP MAIN
		VUIAnimator.SetDefault("main_shop");

		// In fire mode the shop opens straight on the weapon list. The shop camera offset is
		// applied only when not aiming.
		VButton.onClick.Where(x => x.nameObject == "show_main")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			if (isEditMode.Value)
			{
				VUIAnimator.SetState("main_shop", 1);
			}
			else
			{
				VUIAnimator.SetState("weapons", 1);
				ShowWeaponPad();
			}
			isTrigger.Value = false;
			if (!isEditMode.Value)
			{
				if (!touchPadWeapon.isAim.Value)
					touchPadWeapon.IsShopOffset = true;
			}
			else
				isEditPart.Value = true;
			ShopOverlay(true);
		});

		// Reverses show_main: edit mode drops the part-editing camera offset, fire mode drops the
		// shop offset unless aiming.
		VButton.onClick.Where(x => x.nameObject == "hide_main")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 0);
			if (!isEditMode.Value)
			{
				if (!touchPadWeapon.isAim.Value)
					touchPadWeapon.IsShopOffset = false;
			}
			else
				isEditPart.Value = false;
			ShopOverlay(false);
		});
		#endregion


		#region SHOP CATEGOTY
		#region WEAPONS
		VUIAnimator.SetDefault("weapons");

		VButton.onClick.Where(x => x.nameObject == "show_weapons")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 0);
			VUIAnimator.SetState("weapons", 1);
			ShowWeaponPad();
		});

		VButton.onClick.Where(x => x.nameObject == "hide_weapons")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("weapons", 0);
			if (isEditMode.Value)
			{
				VUIAnimator.SetState("main_shop", 1);
			}
			else
			{
				if (!touchPadWeapon.isAim.Value)
					touchPadWeapon.IsShopOffset = false;
				ShopOverlay(false);
			}
				
		});
		#endregion
		#region PARTS 
		VUIAnimator.SetDefault("parts");

		// Opening the parts or camo panel rebuilds its item list for the current weapon.
		VButton.onClick.Where(x => x.nameObject == "show_edit")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 0);
			VUIAnimator.SetState("parts", 1);
			ShowPartPad();
		});
		VButton.onClick.Where(x => x.nameObject == "hide_edit")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 1);
			VUIAnimator.SetState("parts", 0);
		});
		#endregion 
		#region CAMO 
		VUIAnimator.SetDefault("camo");

		VButton.onClick.Where(x => x.nameObject == "show_camo")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 0);
			VUIAnimator.SetState("camo", 1);
			ShowCamoPad();
		});
		VButton.onClick.Where(x => x.nameObject == "hide_camo")
			.TakeUntilDisable(this)
			.Subscribe(x =>
		{
			VUIAnimator.SetState("main_shop", 1);
			VUIAnimator.SetState("camo", 0);
		});
		#endregion
		#endregion

		// Picking a weapon stores its index; SetStart then swaps the active weapon, reapplies
		// parts and camo, and reloads its cached ammo.
		VButtonLock.onClickLockButton.Where(x => x.nameObject == "choose")
			.Subscribe(x =>
		{
			Setting.Instance.gb.choose = x.id;
			if (isEditMode.Value)
				touchPad.AlignWeaponFov();
			SetStart();
			VSound.Play("choose", false, true, true, 1f);
			ShowWeaponPad();
		}).AddTo(dis);

		#region RELOAD
		// Does nothing when the magazine of the current mode is already full. Edit mode reloads
		// for free. Fire mode charges the reload cost of the weapon's BulletCost entry
		// (bulletCost2List with the extended magazine). Without enough coins, an ad offer is shown
		// whose reward only adds coins, so the player must press reload again.
		VButton.onClick.Where(x => x.nameObject == "reload_edit" || x.nameObject == "reload_fire")
			.TakeUntilDisable(this)
			.Subscribe(_ =>
		{
			int cost = (isMagazine.Value) ? bulletCost2List[Setting.Instance.gb.choose].reload : bulletCostList[Setting.Instance.gb.choose].reload;
			if (!isEditMode.Value && ammo.Value == ((isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo)) return;
			if (isEditMode.Value && ammoFake.Value == ((isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo)) return;
			if(isEditMode.Value)
			{
				Reload();
				isTrigger.Value = false;
			}
			else
			{
				// Registered before the coin check, so an unaffordable attempt still counts toward
				// the reload quest.
				QuestManager.Instance.RegisterProgress(QuestManager.QuestType.Reload);
				if (Setting.Instance.COIN.Value >= cost)
				{
					Setting.Instance.COIN.Value -= cost;
					Reload();
					isTrigger.Value = false;
				}
				else
				{
					VAdsPopup.Init(VAdsPopup.Type.ForCoin, Setting.Instance.db.coinForAds, cost, Setting.Instance.COIN.Value);
					VAdsPopup.eventOk.Take(1).Subscribe(_ =>
					{
						Setting.Instance.COIN.Value += Setting.Instance.db.coinForAds;
						Setting.Instance.SaveProgress();
						QuestManager.Instance.RegisterProgress(QuestManager.QuestType.VideoAds);
						VSound.Play("but_buy", false, true, true, 1f);
					}).AddTo(VAdsPopup.disPopup);
				}
			}
		});
		#endregion

		// Laser and light exclude each other: turning one on clears the other through &=. With
		// light on, pressing laser gives laser true and light true & !true = false.
		VButton.onClick.Where(x => x.nameObject == "laser_edit")
			.TakeUntilDisable(this)
			.Subscribe(_ =>
		{
			isLaser.Value = !isLaser.Value;
			isLight.Value &= !isLaser.Value;
		});
		VButton.onClick.Where(x => x.nameObject == "light_edit")
			.TakeUntilDisable(this)
			.Subscribe(_ =>
		{
			isLight.Value = !isLight.Value;
			isLaser.Value &= !isLight.Value;
		});
		VButton.onClick.Where(x => x.nameObject == "laser_fire")
			.TakeUntilDisable(this)
			.Subscribe(_ =>
		{
			isLaser.Value = !isLaser.Value;
			isLight.Value &= !isLaser.Value;
		});
		VButton.onClick.Where(x => x.nameObject == "light_fire")
			.TakeUntilDisable(this)
			.Subscribe(_ =>
		{
			isLight.Value = !isLight.Value;
			isLaser.Value &= !isLight.Value;
		});

		#region GO MODE
		// Does not enter fire mode itself; it opens the range selector and swaps BackAction so
		// Back closes the selector and then restores the normal back action.
		VButton.onClick.Where(x => x.nameObject == "mode_fire")
			.TakeUntilDisable(this)
			.Subscribe(x => 
		{
			ShopOverlay(false);
			VUIAnimator.SetState("main_shop", 0);
			VUIAnimator.SetState("weapons", 0);
			VUIAnimator.SetState("parts", 0);
			VUIAnimator.SetState("camo", 0);
			isEditPart.Value = false;
			isTrigger.Value = false;
			modeCanvasGroup[0].DOFade(0, 0.5f);
			btnToRangeSelect.SetActive(false);
			VUIAnimator.SetState("range_select", 1);
			BackAction = () =>
			{
				btnToRangeSelect.SetActive(true);
				modeCanvasGroup[0].DOFade(1, 0.5f);
				VUIAnimator.SetState("range_select", 0);
				BackAction = MainLoadingUnit.Instance.LoadMain;
			};
		});

		// A blinker image fades in over 0.2 s, the switch to edit mode happens behind it, and
		// after a 0.1 s hold it fades out. Setting isEditMode to true runs ChangeMode; the forced
		// ammoFake notify redraws the edit ammo text.
		VButton.onClick.Where(x => x.nameObject == "mode_edit")
			.TakeUntilDisable(this)
			.Subscribe(x => 
		{
			VUIAnimator.SetState("main_shop", 0);
			VUIAnimator.SetState("weapons", 0);
			VUIAnimator.SetState("parts", 0);
			VUIAnimator.SetState("camo", 0);
			isTrigger.Value = false;
			blinkerImage.gameObject.SetActive(true);
			blinkerImage.color = blinkerImage.color.WithAlpha(0);
			Sequence seq = DOTween.Sequence();
			seq.Append(blinkerImage.DOFade(1, 0.2f));
			seq.AppendCallback(() =>
			{
				isEditMode.Value = true;
				GameScenesController.Instance.ActivateShop();
				SetStart();
				VUIAnimator.SetState("main_shop", 1);
				isEditPart.Value = true;
				ShopOverlay(true);
                ammoFake.SetValueAndForceNotify(ammoFake.Value);

                AdmobController.Instance.ShowEvent(AdmobController.AdsEvent.SceneAndPopup);
			});
			seq.AppendInterval(0.1f);
			seq.Append(blinkerImage.DOFade(0, 0.2f));
			seq.AppendCallback(() =>
			{
				blinkerImage.gameObject.SetActive(false);
			});
		});
		#endregion
			
		#region GO RANGE
		VUIAnimator.SetDefault("range_select");
		// Uses the same blink pattern as mode_edit. Setting isEditMode to false runs ChangeMode
		// before SetStart, so SetStart takes its fire-mode branch and shows the hands. x.id
		// selects the location, and old decals are cleared.
		VButtonLock.onClickLockButton.Where(x => x.nameObject == "range")
			.Subscribe(x =>
		{
			VUIAnimator.SetState("range_select", 0);
			BackAction = MainLoadingUnit.Instance.LoadMain;
			blinkerImage.gameObject.SetActive(true);
			blinkerImage.color = blinkerImage.color.WithAlpha(0);
			Sequence seq = DOTween.Sequence();
			seq.Append(blinkerImage.DOFade(1, 0.2f));
			seq.AppendCallback(() =>
			{
				isEditMode.Value = false;
				touchPadWeapon.triggerInstantAim = true;
				SetStart();
				ResetTarget();
				ammo.SetValueAndForceNotify(ammo.Value);
				GameScenesController.Instance.ActivateLocation(x.id);
				AdmobController.Instance.ShowEvent(AdmobController.AdsEvent.SceneAndPopup);
			});
			seq.AppendInterval(0.1f);
			seq.Append(blinkerImage.DOFade(0, 0.2f));
			seq.AppendCallback(() =>
			{
				// SetStart runs a second time once the fade-out ends.
				SetStart();
				blinkerImage.gameObject.SetActive(false);
			});

		}).AddTo(dis);
		#endregion

		#region SHOP CONTENT
		// Id 0 clears all attachments of the current weapon, and an equipped id is toggled off. A
		// new id first removes every partList index in the same group, so each group holds one
		// part. With scopes at partList indices 3 and 4 and 3 equipped, choosing 4 removes 3 and
		// adds 4.
		VButtonLock.onClickLockButton
		.Where(x => x.nameObject == "part")
		.TakeUntilDisable(this)
		.Subscribe(x =>
		{
			DataSave ds = Setting.Instance.ds;

			if (x.id == 0)
			{
				ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Clear();
				VSound.Play("atch_mount_02", false, true, true, 1f);
			}
			else if(ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Any(v => v == x.id))
			{
				ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Remove(x.id);
				VSound.Play("atch_mount_02", false, true, true, 1f);
			}
			else
			{
				List<int> delList = new List<int>();
				List<Part> findList = partList.Where(v => v.groupPart == partList[x.id].groupPart).ToList();
				for (int i = 0; i < findList.Count; i++)
				{
					delList.Add(partList.IndexOf(findList[i]));
				}

				for (int i = 0; i < delList.Count; i++)
				{
					if(ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Any(v => v == delList[i]))
					{
						ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Remove(delList[i]);
					}
				}
				ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Add(x.id);
				VSound.Play("atch_mount_01", false, true, true, 1f);
			}

			ShowPartPad();
			EquipParts();
		});

		// Stores the chosen camo index for the current weapon; 0 means no camo.
		VButtonLock.onClickLockButton
		.TakeUntilDisable(this)
		.Where(x => x.nameObject == "camo")
		.Subscribe(x =>
		{
			DataSave ds = Setting.Instance.ds;

			if (x.id == 0)
			{
				ds.camoEquipList[Setting.Instance.gb.choose] = 0;
				VSound.Play("atch_mount_02", false, true, true, 1f);
			}
			else
			{
                ds.camoEquipList[Setting.Instance.gb.choose] = x.id;
				VSound.Play("atch_mount_01", false, true, true, 1f);
			}

			EquipCamo();
			ShowCamoPad();
		});
		#endregion

		#region AMMO
		ammo.TakeUntilDisable(this).Subscribe(x =>
			{
				VTextValue.FindText("ammo_fire").valueString.Value = x + "/" + ((isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo);
			});

		ammoFake.TakeUntilDisable(this).Subscribe(x =>
			{
				VTextValue.FindText("ammo_edit").valueString.Value = x + "/" + ((isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo);
			});
		#endregion

		#region TRIGGER EVENTS
		// Touch on the pad pulls the trigger only when part editing is off.
		TouchPad.onDownPointer.TakeUntilDisable(this).Where(e => !isEditPart.Value).Subscribe(e => 
		{
			isTrigger.Value = true;
		});
		TouchPad.onUpPointer.TakeUntilDisable(this).Where(e => !isEditPart.Value).Subscribe(e =>
		{
			isTrigger.Value = false;
		});

		// The shot button sets triggerPush to 1 directly, firing at once without waiting for the
		// ramp.
		VButton.GetButton("shot").image.OnPointerDownAsObservable().TakeUntilDisable(this).Subscribe(_ =>
		{
			isTrigger.Value = true;
			triggerPush.Value = 1;
		});

		// Release takes effect one frame later, so a press and release in the same frame still
		// hold isTrigger true for a frame.
		VButton.GetButton("shot").image.OnPointerUpAsObservable().TakeUntilDisable(this).DelayFrame(1).Subscribe(_ =>
		{
			isTrigger.Value = false;
		});

		// Each change of isTrigger cancels the running ramp before starting the opposite one.
		CompositeDisposable disTrigger = new CompositeDisposable();
		isTrigger.TakeUntilDisable(this).Subscribe(b =>
		{
			disTrigger.Clear();
			if (b)
			{
				// StartWith(0) makes the first step immediate; TakeWhile ends the ramp once
				// triggerPush reaches 1.
				Observable.Interval(TimeSpan.FromSeconds(0.01f)).TakeUntilDisable(this).StartWith(0)
					.TakeWhile(_ => triggerPush.Value != 1).Subscribe(_ =>
				{
					if (timePushTrigger == 0)
					{
						triggerPush.Value = 1;
					}
					else
					{
						triggerPush.Value = Mathf.Clamp01(triggerPush.Value + 1 / ((timePushTrigger / 0.01f)));
					}
				}).AddTo(disTrigger);
			}
			else
			{
				Observable.Interval(TimeSpan.FromSeconds(0.01f)).TakeUntilDisable(this).StartWith(0)
					.TakeWhile(_ => triggerPush.Value != 0).Subscribe(_ =>
					{
						triggerPush.Value = 0;
					}).AddTo(disTrigger);
			}
		});

		// A reactive property notifies only on change, so holding at 1 fires once; repeated fire
		// comes from the interval in TriggerDown.
		triggerPush.TakeUntilDisable(this).Subscribe(x => 
		{
			VStateAnimator.SetStateValue("trigger", x);
			if (x == 1)
			{
				TriggerDown();
			}
		});
		#endregion

		// Reload buttons stop taking clicks while a reload is running.
		isCanReload.TakeUntilDisable(this).Subscribe(b => 
		{
			VButton.GetButton("reload_edit").image.raycastTarget = b;
			VButton.GetButton("reload_fire").image.raycastTarget = b;
		});

		// Laser part ids 0–1 belong to pistols and 2–3 to other weapons. All laser objects are
		// hidden first, then the equipped variant's first extra object follows b; e.g. a rifle
		// with numEquipLaser 2 uses id 2 + 2 - 1 = 3.
		isLaser.TakeUntilDisable(this).Subscribe(b =>
		{
			VButton.GetButton("laser_edit").state.Value = b ? 1 : 0;
			VButton.GetButton("laser_fire").state.Value = b ? 1 : 0;
			for (int i = (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2; i < ((currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 2 : 4); i++)
			{
				GetPartWeapon(GroupPart.laser, i).dopObjList[0].gameObject.SetActive(false);
			}
			if (numEquipLaser.Value == 0) return;
			GetPartWeapon(GroupPart.laser, numEquipLaser.Value + ((currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2) - 1).dopObjList[0].gameObject.SetActive(b);
		});

		// Same mapping as the laser, using the second extra object, which is touched only when the
		// part has one.
		isLight.TakeUntilDisable(this).Subscribe(b =>
		{
			VButton.GetButton("light_edit").state.Value = b ? 1 : 0;
			VButton.GetButton("light_fire").state.Value = b ? 1 : 0;
			for (int i = (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2; i < ((currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 2 : 4); i++)
			{
				Weapon.Parts laser = GetPartWeapon(GroupPart.laser, i);
				if (laser.dopObjList.Count > 1)
					laser.dopObjList[1].gameObject.SetActive(false);
			}

			if (numEquipLaser.Value == 0) return;
			Weapon.Parts find = GetPartWeapon(GroupPart.laser, numEquipLaser.Value + ((currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2) - 1);
			if (find.dopObjList.Count > 1)
				find.dopObjList[1].gameObject.SetActive(b);
        });

		// The regular magazine mesh is hidden while the extended one is fitted. Edit ammo refills
		// to the new capacity. Fire ammo re-stores itself to notify, or is clamped on removal,
		// e.g. 40 rounds clamp to 30.
		isMagazine.TakeUntilDisable(this).Subscribe(b =>
		{
            currentWeapon.magazineObj.GetComponent<MeshRenderer>().enabled = !b;
			if (isMagazine.Value)
			{
                    ammoFake.SetValueAndForceNotify(currentWeapon.ammoPlus);
					CurrentWeaponAmmo = CurrentWeaponAmmo;
            }
			else
			{
                    ammoFake.SetValueAndForceNotify(currentWeapon.ammo);
					CurrentWeaponAmmo = Mathf.Min(CurrentWeaponAmmo, currentWeapon.ammo);
			}
        });

		// Part editing moves the touch-pad camera to its offset start pose, and turning it off
		// moves the camera back, both over 0.5 s.
		isEditPart.TakeUntilDisable(this).Subscribe(b =>
		{
			touchPad.isOffset = b;
			if (b)
				touchPad.GoStart(true, 0.5f);
			else
				touchPad.GoStart(false, 0.5f);
		});

		#region ACTIVATION
		// Without a laser the laser and light toggles are forced off. The laser button shows for
		// variant 1, or for any pistol laser. The light button shows for variant 2 only, so a
		// pistol's variant 2 shows both.
		numEquipLaser.TakeUntilDisable(this).Subscribe(x =>
		{
			isLaser.SetValueAndForceNotify(x != 0 && isLaser.Value);
			isLight.SetValueAndForceNotify(x != 0 && isLight.Value);
			bool showLaser = x == 1 || (x > 1 && currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol);
			bool showLight = x == 2;
			VButton.GetButton("laser_edit").gameObject.SetActive(showLaser);
			VButton.GetButton("laser_fire").gameObject.SetActive(showLaser);
			VButton.GetButton("light_edit").gameObject.SetActive(showLight);
			VButton.GetButton("light_fire").gameObject.SetActive(showLight);
		});
		#endregion
		#region CHANGE MODE
		// Skip(1) ignores the value replayed on subscription, so ChangeMode runs only on real mode
		// switches.
		isEditMode.TakeUntilDisable(this).Skip(1).Subscribe(ChangeMode);
		#endregion

		#region RELOAD EDIT
		Observable.EveryLateUpdate().TakeUntilDisable(this).Where(_ => isEditMode.Value && !isCanReload.Value).Subscribe(_ => 
		{
			currentWeapon.transform.localRotation = Quaternion.identity;
			currentWeapon.transform.localPosition = editModeReloadLocalPosition;
		});
		#endregion

		// Keeps the coin text in step with the coin balance until OnDisable clears dis.
		Setting.Instance.COIN.Subscribe(x =>
		{
			VTextValue.FindText("coin").value.Value = x;
		}).AddTo(dis);

		// Free-coin offer: the ad reward adds coins, saves progress and counts toward the video
		// quest.
		VButton.onClick.Where(x => x.nameObject == "ads_game")
		.Subscribe(_ =>
		{
			VSound.Click();
			VAdsPopup.Init(VAdsPopup.Type.DefaultOffer, Setting.Instance.db.coinForAds);
			VAdsPopup.eventOk.Take(1).Subscribe(__ =>
			{
				Setting.Instance.COIN.Value += Setting.Instance.db.coinForAds;
				Setting.Instance.SaveProgress();
				QuestManager.Instance.RegisterProgress(QuestManager.QuestType.VideoAds);
			}).AddTo(VAdsPopup.disPopup);
		}).AddTo(dis);
    }
	#region Init

	/// <summary>
	/// Forces a coin notification so the coin text shows the current balance even when it has not
	/// changed.
	/// </summary>
	private void Start()
	{
		Setting.Instance.COIN.SetValueAndForceNotify(Setting.Instance.COIN.Value);
	}
	#endregion
	#region Shot
	/// <summary>
	/// A pistol fires once, after the hammer time in edit mode only. Other weapons fire at once and
	/// then every timeShot while triggerPush stays 1, capped at rounds + 1 ticks. With 3 rounds
	/// that gives four ticks: three shots and one empty click.
	/// </summary>
	private void TriggerDown()
	{
		if(currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
		{
			VStateAnimator.SetStateValue("hammer", 1);
			VStateAnimator.PlayAnima("hammer", timeBitHammer, 1, 0, Ease.Linear);
			Observable.Timer(TimeSpan.FromSeconds((isEditMode.Value) ? timeBitHammer : 0)).Subscribe(_ => 
			{
				Shot();
			});
		}
		else
		{
			disShot.Clear();
			Observable.Interval(TimeSpan.FromSeconds(currentWeapon.timeShot)).StartWith(0)
			.Delay(TimeSpan.FromSeconds((isEditMode.Value) ? timeBitHammer : 0)).TakeWhile(_ => triggerPush.Value == 1).Take(((isEditMode.Value ? ammoFake.Value : ammo.Value) + 1)).TakeUntilDisable(this).Subscribe(_ =>
			{
				Shot();
			}).AddTo(disShot);
		}
	}

	/// <summary>
	/// A shot needs rounds in the current mode's counter and no reload running; otherwise only the
	/// empty-magazine sound plays. Only fire mode ray-casts and counts toward the shoot quest.
	/// </summary>
	private void Shot()
	{
		if (currentWeapon.typeWeapon != Weapon.TypeWeapon.pistol)
			VStateAnimator.PlayAnima("hammer", timeBitHammer, 1, 0, Ease.Linear);
		if ((ammo.Value > 0 && isCanReload.Value && !isEditMode.Value) ||
		(ammoFake.Value > 0 && isCanReload.Value && isEditMode.Value))
		{

			if (!isEditMode.Value)
			{
				touchPadWeapon.RayShot();
				QuestManager.Instance.RegisterProgress(QuestManager.QuestType.Shoot, Setting.Instance.gb.choose);
			}
			if (numEquipSilencer.Value == 0)
			{

				// The sound name is built from the weapon index plus one, so the first weapon uses
				// "wp_01_shot".
				VSound.Play("wp_0" + (Setting.Instance.gb.choose + 1) + "_shot", false, true, true, UnityEngine.Random.Range(0.8f, 1.2f));
			
			}
			else
			{
				if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
				{
					VSound.Play("pist_silencer", false, true, true, UnityEngine.Random.Range(0.8f, 1.2f));
				}
				if (currentWeapon.typeWeapon == Weapon.TypeWeapon.smg)
				{
					VSound.Play("smg_silencer", false, true, true, UnityEngine.Random.Range(0.8f, 1.2f));
				}
				if (currentWeapon.typeWeapon == Weapon.TypeWeapon.rifl)
				{
					VSound.Play("rif_silencer", false, true, true, UnityEngine.Random.Range(0.8f, 1.2f));
				}
			}

			currentWeapon.animator.SetTrigger("isShot");

			HandsManager.Instance.SetTrigger("isShot");

			// The casing appears when the shot animation raises its "shell" event; Take(1) ties
			// one casing to each shot.
			VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "shell").Take(1).Subscribe(_ =>
			{
				SpawnShell();
			});

			VStateAnimator.PlayAnima("hammer", timeBitHammer * 2, 0, 1, Ease.Linear);

			currentWeapon.PlayShotEffects(numEquipSilencer.Value == 0);
			// Fire mode decrements through CurrentWeaponAmmo so the per-weapon cache keeps the
			// count; edit mode changes only ammoFake.
			if (!isEditMode.Value)
			{
				CurrentWeaponAmmo--;
			}
			else
			{
				ammoFake.Value--;
			}
		}
		else
		{
			VSound.Play("atch_mag_empty", false, true, true, UnityEngine.Random.Range(0.8f, 1.2f));
		}
	}

	#endregion

	#region Reload
	/// <summary>
	/// Clearing disAnimator drops listeners left from an earlier reload. isCanReload stays false,
	/// blocking shots and the reload buttons, until the "reload" event refills the magazine. Each
	/// listener takes one event.
	/// </summary>
	private void Reload()
	{
		disAnimator.Clear();
		isCanReload.Value = false;
		currentWeapon.animator.SetTrigger("isReload");
		HandsManager.Instance.SetTrigger("isReload");
		VStateAnimator.SetStateValue("hammer", 0);

		VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "magazine").Take(1).Subscribe(_ =>
		{
			// A copy of the magazine is detached with a random spin and physics, then destroyed
			// after 2 s.
			GameObject obj = VLab.spawnObj(currentWeapon.magazineObj, currentWeapon.magazineObj.transform);
			obj.transform.SetParent(null);
			Rigidbody rb = obj.AddComponent<Rigidbody>();
			rb.angularVelocity = Vector3.up * UnityEngine.Random.Range(-5f, 5f) + Vector3.right * UnityEngine.Random.Range(-5f, 5f) + Vector3.forward * UnityEngine.Random.Range(-5f, 5f);
			Destroy(obj, 2);
		}).AddTo(disAnimator);

		if (currentWeapon.isHammer)
		{
			// Only weapons marked isHammer re-cock the hammer on the "hammer" event.
			VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "hammer").Take(1).Subscribe(_ =>
			{
				VStateAnimator.PlayAnima("hammer", timeBitHammer * 2, 0, 1, Ease.Linear);
			}).AddTo(disAnimator);
		}

		VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "reload").Take(1).Subscribe(_ =>
		{
			if(!isEditMode.Value)
			{
				CurrentWeaponAmmo = (isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo;
			}
			else
			{
				ammoFake.Value = (isMagazine.Value) ? currentWeapon.ammoPlus : currentWeapon.ammo;
			}
			
			isCanReload.Value = true;
		}).AddTo(disAnimator);

		VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "magout").Take(1).Subscribe(_ =>
		{
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
			{
				VSound.Play("pist_magout", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.smg)
			{
				VSound.Play("smg_magout", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.rifl)
			{
				VSound.Play("rif_magout", false, true, true, 1f);
			}
		}).AddTo(disAnimator);

		VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "magin").Take(1).Subscribe(_ =>
		{
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
			{
				VSound.Play("pist_magin", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.smg)
			{
				VSound.Play("smg_magin", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.rifl)
			{
				VSound.Play("rif_magin", false, true, true, 1f);
			}
		}).AddTo(disAnimator);

		VAnimatorEvent.eventAnima.TakeUntilDisable(this).Where(s => s == "slider").Take(1).Subscribe(_ =>
		{
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
			{
				VSound.Play("pist_slider", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.smg)
			{
				VSound.Play("smg_slider", false, true, true, 1f);
			}
			if (currentWeapon.typeWeapon == Weapon.TypeWeapon.rifl)
			{
				VSound.Play("rif_slider", false, true, true, 1f);
			}
		}).AddTo(disAnimator);
	}
	#endregion

	#region SHELL
	/// <summary>
	/// The casing is detached from the weapon, one of two casing meshes is chosen by weapon type,
	/// and it gets a random velocity and spin. Weapon index 3 ejects to the left instead of the
	/// right. Each casing is destroyed after 5 s.
	/// </summary>
	private void SpawnShell()
	{
		GameObject shell = VLab.spawnObj(shellObj, currentWeapon.shellPath);
		shell.transform.SetParent(null);
		if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
			VLab.findChildObj(shell.transform, "shell_handgun_2").SetActive(true);
		else
			VLab.findChildObj(shell.transform, "shell_rifle_2").SetActive(true);
		Rigidbody rb = shell.GetComponent<Rigidbody>();
		if (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol)
		{
			rb.velocity = Vector3.up * UnityEngine.Random.Range(25f, 50f) + Vector3.right * UnityEngine.Random.Range(0f, 20f) + Vector3.back * UnityEngine.Random.Range(-5f, 0f);
		}
		else
		{
			if (Setting.Instance.gb.choose == 3)
			{
				rb.velocity = Vector3.up * UnityEngine.Random.Range(-10f, 10f) + Vector3.left * UnityEngine.Random.Range(25f, 50f) + Vector3.back * UnityEngine.Random.Range(-10f, 10f);
			}
			else
			{
				rb.velocity = Vector3.up * UnityEngine.Random.Range(-10f, 10f) + Vector3.right * UnityEngine.Random.Range(25f, 50f) + Vector3.back * UnityEngine.Random.Range(-10f, 10f);
			}
		}
		rb.angularVelocity = new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
		Destroy(shell, 5f);
	}
	#endregion

	#region StartGun
	/// <summary>
	/// Frees the previous weapon, activates only the chosen one, and reapplies its parts and camo
	/// before turning laser and light off. Its local position is captured for edit reloads. In fire
	/// mode the aim state is re-sent and the hands are shown; weapon choice 3 passes its own index
	/// and the others pass 0. The cached ammo is notified last.
	/// </summary>
	private void SetStart()
	{
		if(currentWeapon != null)
		{
			currentWeapon.SetFree(mainWeaponTrans);
		}
		currentWeapon = weaponList[Setting.Instance.gb.choose];
		foreach (Weapon w in weaponList)
		{
			w.gameObject.SetActive(w == currentWeapon);
		}
		EquipParts();
		EquipCamo();

		isLaser.Value = false;
		isLight.Value = false;

		VStateAnimator.PlayAnima("hammer", timeBitHammer * 2, 0, 1, Ease.Linear);

		mainWeaponTrans.rotation = Quaternion.identity;
		editModeReloadLocalPosition = currentWeapon.transform.localPosition;

		if (!isEditMode.Value)
		{
			bool isAim = touchPadWeapon.isAim.Value;
			touchPadWeapon.isAim.SetValueAndForceNotify(isAim);
			if (isAim)
				touchPadWeapon.FinalizeAim();
			if (Setting.Instance.gb.choose.In(3))
			{
				HandsManager.Instance.ShowAndObtain(currentWeapon, Setting.Instance.gb.choose);
			}
			else
			{
				HandsManager.Instance.ShowAndObtain(currentWeapon, 0);
			}
		}
		else
		{
			HandsManager.Instance.Hide();
		}

        ammo.SetValueAndForceNotify(CurrentWeaponAmmo);
    }
	#endregion
	#region ObsoleteMenu
	#region WeaponPad
	/// <summary>
	/// Marks only the entry whose index equals the chosen weapon.
	/// </summary>
	public void ShowWeaponPad()
	{
		for (int i = 0; i < weaponSelectedList.Count; i++)
		{
			weaponSelectedList[i].SetActive(i == Setting.Instance.gb.choose);
		}
	}
	#endregion
	#region PartPad
	/// <summary>
	/// Entry 0 is the "remove all" item and never shows a mark. Other items are hidden when the
	/// weapon has no such part; otherwise they are toggled off and on so their components run
	/// OnDisable and OnEnable again. The mark compares saved indices with i, so partItemList must
	/// follow partList order.
	/// </summary>
	public void ShowPartPad()
	{
		DataSave ds = Setting.Instance.ds;
		for (int i = 0; i < partItemList.Count; i++)
		{
			if (i == 0)
			{
				partItemList[i].selectImage.gameObject.SetActive(false);
				continue;
			}
			else
			{
				if(!currentWeapon.partsList.Any(x => x.groupPart == partItemList[i].groupPart && x.id == partItemList[i].id))
				{
					partItemList[i].gameObject.SetActive(false);
				}
				else
				{
					partItemList[i].GetComponent<VButtonLock>().chooseID = Setting.Instance.gb.choose;
					partItemList[i].gameObject.SetActive(false);
					partItemList[i].gameObject.SetActive(true);
				}

				partItemList[i].selectImage.gameObject.SetActive(ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Any(x => x == i));
			}
		}
	}
	#endregion
	#region CamoPad

	/// <summary>
	/// Same as ShowPartPad, except every camo item stays visible and only the saved camo index is
	/// marked.
	/// </summary>
	public void ShowCamoPad()
	{
		DataSave ds = Setting.Instance.ds;
		for (int i = 0; i < camoItemList.Count; i++)
		{
			if (i == 0)
			{
				camoItemList[i].selectImage.gameObject.SetActive(false);
				continue;
			}
			else
			{
				camoItemList[i].GetComponent<VButtonLock>().chooseID = Setting.Instance.gb.choose;
				camoItemList[i].gameObject.SetActive(false);
				camoItemList[i].gameObject.SetActive(true);

				camoItemList[i].selectImage.gameObject.SetActive(ds.camoEquipList[Setting.Instance.gb.choose] == i);
			}
		}
	}
	#endregion
	#region PartActive
	/// <summary>
	/// Shows each part object of the current weapon according to saved data, then recomputes the
	/// silencer, laser, magazine and scope state whose subscribers update the rest of the screen.
	/// </summary>
	public void EquipParts()
	{
		DataSave ds = Setting.Instance.ds;

		foreach (Weapon.Parts w in currentWeapon.partsList)
		{
			w.mainObj.SetActive(IsEquipPart(w.groupPart, w.id));
		}
		CheckSilencer();
		CheckLaser();
		CheckMagazine();
		CheckScope();
	}

	/// <summary>
	/// Applies the saved camo index of the current weapon to every CamoItem in the scene.
	/// </summary>
	public void EquipCamo()
	{
		CamoItem[] all = FindObjectsOfType<CamoItem>();
		foreach(CamoItem c in all)
		{
			c.SetMesh(Setting.Instance.ds.camoEquipList[Setting.Instance.gb.choose]);
		}
	}

	/// <summary>
	/// Maps a (group, id) pair to its partList index and checks whether that index is saved for the
	/// current weapon.
	/// </summary>
	private bool IsEquipPart(GroupPart groupPart, int id)
	{
		DataSave ds = Setting.Instance.ds;
		return ds.partEquipLis[Setting.Instance.gb.choose].numEquipPart.Any(v =>
		v == partList.FindIndex(x => x.groupPart == groupPart && x.id == id));
	}
	#endregion
	#endregion
	#region Quit

	/// <summary>
	/// Shot intervals and most streams end by TakeUntilDisable; this clears the rest and saves
	/// progress when Setting is still alive.
	/// </summary>
	private void OnDisable()
	{
		disAnimator.Clear();
		dis.Clear();
		if(Setting.Instance != null)
		{
        	Setting.Instance.SaveProgress();
		}
		VSound.DestroyAllSounds();
	}
	#endregion
	#region Activ

	/// <summary>
	/// If both silencers were saved, id 0 wins and gives 1.
	/// </summary>
	private void CheckSilencer()
	{
		if (IsEquipPart(GroupPart.silencer, 0))
		{
			numEquipSilencer.SetValueAndForceNotify(1);
		}
		else if (IsEquipPart(GroupPart.silencer, 1))
		{
			numEquipSilencer.SetValueAndForceNotify(2);
		}
		else
		{
			numEquipSilencer.SetValueAndForceNotify(0);
		}
	}

	/// <summary>
	/// Lasers are checked at ids 0/1 for pistols and 2/3 for other weapons, giving 1 or 2.
	/// </summary>
	private void CheckLaser()
	{
		if (IsEquipPart(GroupPart.laser, (currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2))
		{
			numEquipLaser.SetValueAndForceNotify(1);
		}
		else if (IsEquipPart(GroupPart.laser, 1 + ((currentWeapon.typeWeapon == Weapon.TypeWeapon.pistol) ? 0 : 2)))
		{
			numEquipLaser.SetValueAndForceNotify(2);
		}
		else
		{
			numEquipLaser.SetValueAndForceNotify(0);
		}
	}

	private void CheckMagazine()
	{
		isMagazine.SetValueAndForceNotify(IsEquipPart(GroupPart.magazine, 0));
	}

	/// <summary>
	/// When both scopes are saved, id 1 wins because it is checked last. The extra objects of the
	/// weapon's scope parts stay visible only while no scope is equipped.
	/// </summary>
	private void CheckScope()
	{
		int numScope = 0;
		if (IsEquipPart(GroupPart.scope, 0))
		{
			numScope = 1;
		}
		if (IsEquipPart(GroupPart.scope, 1))
		{
			numScope = 2;
		}
		for (int i = 0; i < 2; i++)
		{
			if (currentWeapon.partsList.Any(x => x.groupPart == GroupPart.scope && x.id == i))
			{
				foreach (GameObject o in GetPartWeapon(GroupPart.scope, i).dopObjList)
				{
					o.gameObject.SetActive(numScope == 0);
				}
			}
		}
		numEquipScope.Value = numScope;
	}

	private Weapon.Parts GetPartWeapon(GroupPart groupPart, int id)
	{
		return currentWeapon.partsList.FirstOrDefault(x => x.groupPart == groupPart && x.id == id);
	}
	#endregion
	#region EditMode
	/// <summary>
	/// Entering edit mode turns aiming off. The weapon moves to the first start position in edit
	/// mode or to the weapon's own fire-mode point otherwise. The touch pads and the two HUD
	/// canvases switch at once, without fading.
	/// </summary>
	private void ChangeMode(bool isEdit)
	{
		float fadeTime = 0.5f;

		if (isEdit)
		{
			touchPadWeapon.triggerInstantAim = true;
			touchPadWeapon.isAim.SetValueAndForceNotify(false);

		}

		if (isEdit)
		{
			mainWeaponTrans.position = startPositionTransList[(isEdit) ? 0 : 1].position;
		}
		else
		{
			mainWeaponTrans.position = currentWeapon.fireModeCamPositon;
		}
        mainWeaponTrans.rotation = Quaternion.identity;
		touchPadWeapon.gameObject.SetActive(!isEdit);
        touchPad.gameObject.SetActive(isEdit);
			
        modeCanvasGroup[0].blocksRaycasts = isEdit;
        modeCanvasGroup[0].alpha = (isEdit ? 1f : 0f);

        btnToRangeSelect.SetActive(isEdit);

        modeCanvasGroup[1].blocksRaycasts = !isEdit;
        modeCanvasGroup[1].alpha = (isEdit ? 0f : 1f);

    }

	/// <summary>
	/// Removes every object tagged "decal" so the range starts without marks from earlier shots.
	/// </summary>
	public void ResetTarget()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("decal");
		for (int i = 0; i < objs.Length; i++)
		{
			Destroy(objs[i]);
		}
	}

	/// <summary>
	/// Per-weapon cost row; this class reads only reload.
	/// </summary>
	[Serializable]
	public class BulletCost
	{
		public int m10;
		public int m9;
		public int m8;
		public int m7;
		public int reload;
	}
	#endregion
	#region Other

	/// <summary>
	/// Shows the scene ad event, then checks Escape every frame and runs the current BackAction.
	/// </summary>
	private void ManyScene()
	{
		AdmobController.Instance.ShowEvent(AdmobController.AdsEvent.SceneAndPopup);
		Observable.EveryUpdate().TakeUntilDisable(this).Subscribe(_ =>
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				BackAction?.Invoke();
			}
		});
	}
	#endregion
	#region Info_BIG
	public enum GroupPart
	{
		none,
		laser,
		magazine,
		silencer,
		scope,
		grip,
		camo
	}

	/// <summary>
	/// An entry of partList; its index in that list is the number saved as an equipped part.
	/// </summary>
	[Serializable]
	public struct Part
	{
		public GroupPart groupPart;
		public int id; 
		public string enName;
		public string ruName;
	}
	#endregion
}
