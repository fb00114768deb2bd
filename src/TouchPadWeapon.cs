/*
 * Turns drags on a UI Image into look input for a weapon camera, runs the aim-in and aim-out
 * transitions, fires raycast shots that leave decals and award coins, and switches how shooting
 * targets appear. OnEnable sets all of this up as UniRx subscriptions that TakeUntilDisable ends,
 * so every enable rebuilds them. In edit mode it stops after caching the camera and image. A
 * per-frame stream jitters rayCasterTrans inside a clamp box, eases the camera and weapon into aim
 * while timeerAim counts down, and otherwise points the weapon at whatever the ray hits. The
 * public RayShot reads the same isAim and rayCasterTrans state to choose its shot direction.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class TouchPadWeapon : MonoBehaviour {

	public GameMode gameMode;

	public Camera cam;
	public Camera camWeapon;
	[Header("Настройки")]
	public float kSensitivity = 5;
	public float fieldOfView = 35;
	public float fieldOfViewAim = 25;
	/// <summary>
	/// Countdown in seconds for the aim transition. It is reset to 0.5 on every isAim change. While
	/// it is positive, the per-frame stream eases toward the aim pose, and aimed drag input is
	/// ignored until it reaches zero.
	/// </summary>
	float timeerAim = 0.5f;


	[Header("Префабы и Объекты")]
	public GameObject[] decalShotPrefabM;
	public Transform laserPointTrans;
	public Vector3 camPositon;
	/// <summary>
	/// Half-extents of the random jitter: V3Rand takes x in [-x, x] and y in [-y, y].
	/// </summary>
	public Vector2 shakeAimV2;

	[Header("Параметры")]
	public Vector3 downPointV3;
	public Vector3 dragPointV3;
	public Vector3 pointV3;
	public Vector3 deltaDragV3;
	public BoolReactiveProperty isAim;
	public bool triggerInstantAim { get; set; }

	[Header("Прицел")]
	public Transform rayCasterTrans;
	/// <summary>
	/// Half-size of the box that SetClampPosition keeps the ray caster's local x and y inside.
	/// </summary>
	public Vector2 clampRayCasterPositionVector2;

	[Header("Мишени")]
	public Color[] materialLightColor;
	public Color[] haloLightColor;
	public bool isMoveTarget = false;

	/// <summary>
	/// Mode 0 shows every target, 1 pops targets up and down on timers, and 2 hides them all and
	/// enables one random target. Each enable resets it to 0.
	/// </summary>
	public IntReactiveProperty targetMode;
	/// <summary>
	/// Only one WaitForCansTargetMode runs at a time, so only the latest mode reaches
	/// CansManager.InitMode.
	/// </summary>
	Coroutine cansWaiter;

	Image image;

	void OnEnable()
	{

		if (cam == null)
		{
			cam = Camera.main;
		}

		if (image == null)
		{
			image = GetComponent<Image>();
		}

		float tDown = 0;
		// Returning here skips every subscription, so gestures, aiming and targets stay inactive
		// in edit mode.
		if (gameMode.isEditMode.Value)
		{
			return;
		}

		targetMode.Value = 0;

		image.OnBeginDragAsObservable()
		 .TakeUntilDisable(this)
		 .Subscribe(e =>
		{
			// Both points start at the touch point so the first delta of a drag starts from zero
			// rather than from the previous drag's end.
			downPointV3 = cam.ScreenToWorldPoint(e.position);
			dragPointV3 = cam.ScreenToWorldPoint(e.position);
		});

		image.OnDragAsObservable()
		 .TakeUntilDisable(this)
		 .Subscribe(e =>
				{
					tDown = Time.time;

					pointV3 = cam.ScreenToWorldPoint(e.position);
					deltaDragV3 = pointV3 - dragPointV3;
					// Example: a world move of 0.1 with kSensitivity 5 gives 0.5, so the look
					// input is 0.1 when not aiming (0.2 factor) and 0.075 when aiming (0.15
					// factor).
					deltaDragV3 = new Vector3(deltaDragV3.x, deltaDragV3.y, 0) * kSensitivity;

					// Aimed input waits until the aim transition ends, and hip input waits while
					// any camWeapon tween runs, such as those from SetCamPos.
					if(isAim.Value)
					{
						if(timeerAim <= 0)
						{
							LookScript.Instance.AddFakeInput(0.15f * deltaDragV3.XY());
						}
					}
					else if (!camWeapon.IsTweening())
					{
						LookScript.Instance.AddFakeInput(0.2f * deltaDragV3.XY());
					}

					// Storing the current point keeps each delta incremental between drag events.
					dragPointV3 = pointV3;
				});

		// Closures capture V3Rand and the interval re-rolls it every 0.5 s. Because it is added
		// every frame, the caster drifts one way for half a second until the clamp stops it.
		Vector3 V3Rand = new Vector3(Random.Range(-shakeAimV2.x, shakeAimV2.x), Random.Range(-shakeAimV2.y, shakeAimV2.y));

		Observable.Interval(System.TimeSpan.FromSeconds(0.5f))
		  .TakeUntilDisable(this)
		  .Subscribe(a => { V3Rand = new Vector3(Random.Range(-shakeAimV2.x, shakeAimV2.x), Random.Range(-shakeAimV2.y, shakeAimV2.y)); });

		Observable.EveryUpdate()
		  .TakeUntilDisable(this)
		  .Subscribe(a => {

			  // Shake and clamp rayCasterPosition
			  Vector3 v3Pos = rayCasterTrans.localPosition;

			  // Lasers scale the jitter by trigger pressure clamped to [0.5, 1]. Other weapons use
			  // 2.5 while the trigger is held and 0.5 otherwise: with shakeAimV2 (0.1, 0.1), that
			  // is up to 0.25 per frame when firing.
			  if (gameMode.currentWeapon.typeWeapon == Weapon.TypeWeapon.Laser)
			  {
				  v3Pos += V3Rand * Mathf.Clamp(gameMode.triggerPush.Value, 0.5f, 1f);
			  }
			  else
			  {
				  v3Pos += V3Rand * (gameMode.isTrigger.Value ? 2.5f : 0.5f);
			  }

			  rayCasterTrans.localPosition = SetClampPosition(v3Pos, clampRayCasterPositionVector2);

			  // AIM
			  if (isAim.Value)
			  {
				  // While time remains, the camera and weapon ease at a rate of deltaTime*10
				  // toward the Z(axis) point plus the offset for the equipped scope index. When
				  // the countdown crosses zero, FinalizeAim places them on that point.
				  if(timeerAim > 0)
				  {
					  timeerAim -= Time.deltaTime;

					  if(timeerAim > 0)
					  {
						  Vector3 axis = rayCasterTrans.parent.TransformPoint(Vector3.zero);

						  camWeapon.transform.position = Vector3.Lerp(camWeapon.transform.position, camWeapon.transform.position.Z(axis) + gameMode.currentWeapon.offsetCamAim[gameMode.numEquipScope.Value], Time.deltaTime * 10);
						  gameMode.mainWeaponTrans.position = Vector3.Lerp(gameMode.mainWeaponTrans.position, gameMode.mainWeaponTrans.position.Z(axis) + gameMode.currentWeapon.offsetAim[gameMode.numEquipScope.Value], Time.deltaTime * 10);
						  gameMode.mainWeaponTrans.localRotation = Quaternion.Lerp(gameMode.mainWeaponTrans.localRotation, Quaternion.identity, Time.deltaTime * 10);
					  }
					  else
					  {
						  FinalizeAim();
					  }
				  }
				  

				  // While aiming, the target cycle, laser scaling and weapon LookAt below are
				  // skipped.
				  return;
			  }




			  // In mode 2 the same value is re-notified every 3 s. This reruns the mode-2 branch,
			  // which hides all targets and picks a new one. The timer only advances while not
			  // aiming.
			  if (targetMode.Value == 2)
			  {
				  timerChangeTarget += Time.deltaTime;
				  if(timerChangeTarget >= 3)
				  {
					  timerChangeTarget = 0;
					  targetMode.SetValueAndForceNotify(targetMode.Value);
				  }
			  }

			  RaycastHit hit;
			  if (Physics.Raycast(camWeapon.transform.position, rayCasterTrans.position - camWeapon.transform.position, out hit))
			  {
				  // The scale is 300 / distance clamped to [0, 2]: a hit at 200 gives 1.5, and
				  // anything nearer than 150 gives 2.
				  laserPointTrans.localScale = Vector3.one * Mathf.Clamp(300 / hit.distance, 0, 2);
			  }

			  if (!isAim.Value)
			  {
				  // With no hit, the collider is null, so the weapon looks far along the
				  // camera-to-caster line.
				  gameMode.mainWeaponTrans.LookAt(hit.collider != null ? hit.point : camWeapon.transform.position + (rayCasterTrans.position - camWeapon.transform.position) * 1000);
			  }
			  else
			  { 
				  gameMode.mainWeaponTrans.localRotation = Quaternion.identity;
			  }

		  });

		gameMode.ammo.TakeUntilDisable(this).Subscribe(x =>
		{
			// Empty ammo fades every light mesh and its child Light to color index 0, and anything
			// else uses index 1. Both color arrays therefore need at least two entries.
			if(x == 0)
			{
				foreach(var item in LightsMeshOperator.Meshes)
				{
					item.material.DOColor(materialLightColor[0], 0.2f);
					item.GetComponentInChildren<Light>().DOColor(haloLightColor[0], 0.2f);
				}
			}
			else
			{
				foreach (var item in LightsMeshOperator.Meshes)
				{
					item.material.DOColor(materialLightColor[1], 0.2f);
					item.GetComponentInChildren<Light>().DOColor(haloLightColor[1], 0.2f);
				}
			}
		});


		gameMode.isLaser.TakeUntilDisable(this).Subscribe(b =>
		{
			laserPointTrans.gameObject.SetActive(b);
			// The laser parent's sprite shows only when the laser is off and not aiming. The aim
			// handler below applies the same rule.
			laserPointTrans.parent.GetComponent<SpriteRenderer>().enabled = !b && !isAim.Value;
		});


		VButton.onClick.Where(x => x.nameObject == "aim").TakeUntilDisable(this).Subscribe(x =>
		{
			isAim.Value = !isAim.Value;
		});

		// Handled one frame after each change. The property also emits its current value on
		// subscribe, so this runs once at enable.
		isAim.DelayFrame(1).TakeUntilDisable(this).Subscribe(b =>
		{
			VButton.GetButton("aim").state.Value = b ? 1 : 0;

			if(gameMode.currentWeapon.aimCanvasObj != null)
			{
				gameMode.currentWeapon.aimCanvasObj.SetActive(b);
			}
				
			
			laserPointTrans.parent.GetComponent<SpriteRenderer>().enabled = !b && !gameMode.isLaser.Value;
			rayCasterTrans.gameObject.SetActive(!b);

			
			float dur = 0.5f;
			// Matches the 0.5 s tween duration so the per-frame easing runs for the same time as
			// the tweens.
			timeerAim = 0.5f;

			camWeapon.DOFieldOfView(b ? fieldOfViewAim: fieldOfView, dur);

			if (!b) // ANIMATOR
			{
				gameMode.mainWeaponTrans.DOMove(gameMode.currentWeapon.fireModeCamPositon, dur);

				// triggerInstantAim makes one aim-out return instant, then the flag clears so
				// later returns take 0.5 s.
				SetCamPos(triggerInstantAim ? 0 : 0.5f);

				if (triggerInstantAim) // чтобы обход дверей был красиво
				{
					triggerInstantAim = false;
				}

				// Что бы из снайперки на аниме камиру перебор не летел.
				rayCasterTrans.localPosition = rayCasterTrans.localPosition.Z();
			}
			else
			{
				LookScript.Instance.ResetTargetLook();
				Debug.Log("isAim TRUE offset for weapon: " + gameMode.currentWeapon.gameObject.name);

				// Only z is tweened here, and x and y are left to the per-frame easing. Scope
				// index 2 uses the aim-specific z.
				if (gameMode.numEquipScope.Value == 2)
                {
					gameMode.mainWeaponTrans.DOMoveZ(gameMode.currentWeapon.fireModeCamAimPositon.z, dur);
				}
				else
                {
					gameMode.mainWeaponTrans.DOMoveZ(gameMode.currentWeapon.fireModeCamPositon.z, dur);
				}
				
			}


		});


		VButton.onClick.Where(x => x.nameObject == "target_setting").TakeUntilDisable(this).Subscribe(_ =>
		{
			VUIAnimator.SetDefault("target_setting");
			VUIAnimator.SetState("target_setting", 1);
		});

		VButton.onClick.Where(x => x.nameObject == "back_target_setting").TakeUntilDisable(this).Subscribe(_ =>
		{
			VUIAnimator.SetState("target_setting", 0);
		});

		// TARGET MODE SWITCHER
		VButton.onClick.Where(x => x.nameObject == "target_mode").TakeUntilDisable(this).Subscribe(x =>
		{
			targetMode.Value = x.id;
			VUIAnimator.SetState("target_setting", 0);
		});

		// Holds the timers of the current target mode. Clearing it on each mode change stops the
		// previous mode's intervals before new ones start.
		CompositeDisposable cd = new CompositeDisposable();

		targetMode.TakeUntilDisable(this).Subscribe(x =>
		{
			cd.Clear();

			isMoveTarget = (x > 0);

			// Fetched once per mode change and captured by the closures below.
			List<VStateAnimator> targetsAnimatorList = TargetsAnimatorOperator.GetTargets;

			// запускаем ожидание появления банок
			if (cansWaiter != null)
				StopCoroutine(cansWaiter);
			cansWaiter = StartCoroutine(WaitForCansTargetMode(x));

			// если показать всегда
			if (x == 0)
			{
				TargetShowHide(true);

				for (int j = 0; j < targetsAnimatorList.Count; j++)
				{
					int ii = j;
					targetsAnimatorList[ii].TweenAnimator(0.5f, targetsAnimatorList[ii].stateValue.Value, 0.5f, Ease.OutSine, true);
				}
			}

			// если показывать случайно
			if (x == 1)
			{
				TargetShowHide(true);

				// ШОУ

				for (int j = 0; j < targetsAnimatorList.Count; j++)
				{
					// The copy gives each closure its own index. Each target pops up at once and
					// then every 5 s, and after 1 s it sets state 0 and tweens out.
					int ii = j;
					Observable.Interval(System.TimeSpan.FromSeconds(5))
										.StartWith(0)
											.TakeUntilDisable(this)
												.Subscribe(_ =>
													{
														// Show
														targetsAnimatorList[ii].stateValue.Value = 1;
														targetsAnimatorList[ii].TweenAnimator(1, 1, 0, Ease.OutSine, true);

														// Hide

														Observable.Timer(System.TimeSpan.FromSeconds(1))
															.TakeUntilDisable(this)
																.Subscribe(__ =>
																{
																	targetsAnimatorList[ii].stateValue.Value = 0;
																	targetsAnimatorList[ii].TweenAnimator(4, 0, 1, Ease.OutSine, true);
																}).AddTo(cd);
													}).AddTo(cd);
				}
			}

			// если отключать все
			if (x == 2)
			{
				TargetShowHide(false);

				for (int j = 0; j < targetsAnimatorList.Count; j++)
				{
					int ii = j;
					targetsAnimatorList[ii].TweenAnimator(0.5f, targetsAnimatorList[ii].stateValue.Value, 0, Ease.OutSine, true);
					// After the 0.5 s tween toward 0, the target is set to state 0.
					Observable.Timer(System.TimeSpan.FromSeconds(0.5f))
					.TakeUntilDisable(this)
						.Subscribe(__ =>
						{
							targetsAnimatorList[ii].stateValue.Value = 0;
							targetsAnimatorList[ii].TweenAnimator(0.5f, 0, 1, Ease.OutSine, true);
						}).AddTo(cd);
				}

				// Появление одной случайной пушки
				float delay = Random.value;
				// randTar selects the first index i with randTar < (i+1)/Count. With 4 targets,
				// 0.6 selects index 2 because 0.6 < 0.75. An empty list enables nothing.
				float randTar = Random.value;
				Observable.Timer(System.TimeSpan.FromSeconds(delay))
				.TakeUntilDisable(this)
					.Subscribe(__ =>
					{
						VStateAnimator.PlayAnima("target", 0.3f, 0, Random.value, Ease.OutSine, true);

						// выбор и активация конкретной банки
						List<VStateAnimator> list = TargetsAnimatorOperator.GetTargets;

						for (int i = 0; i < list.Count; i++)
						{
							if (randTar < 1f * (i + 1) / list.Count)
							{
								TargetsAnimatorOperator.EnableTarget(i);
								ColliderSwitch(list[i].gameObject, true);

								break;
							}
						}
						// Clearing here disposes the mode-2 subscriptions still held in cd.
						cd.Clear();
					}).AddTo(cd);
			}
		});
	}

	public bool IsShopOffset {
		get { return m_isShopOffset; }
		// Each assignment moves the weapon 2.5 units relative to where it is, even when the value
		// is unchanged: setting true twice moves it 5 units up. The ray caster shows only when
		// neither aiming nor offset.
		set {
			var targetPosOffset = value ? 2.5f * Vector3.up : 2.5f * Vector3.down;
			gameMode.mainWeaponTrans.DOBlendableLocalMoveBy(targetPosOffset, 0.5f);
			rayCasterTrans.gameObject.SetActive(!isAim.Value && !value);
			m_isShopOffset = value;
		}
	}

	private bool m_isShopOffset = false;

	/// <summary>
	/// Puts the weapon camera back to hip-fire: it resets look, then tweens position, rotation and
	/// field of view over timeAnima seconds.
	/// </summary>
	public void SetCamPos(float timeAnima = 0.5f)
	{
		LookScript.Instance.ResetTargetLook();
		LookScript.Instance.UpdateTransform(true);

		camWeapon.transform.DOLocalMove(camPositon, timeAnima);
		camWeapon.transform.DORotateQuaternion(Quaternion.identity, timeAnima);
		camWeapon.DOFieldOfView(fieldOfView, timeAnima);
	}

	/// <summary>
	/// Puts the camera and weapon at the exact endpoint that the per-frame aim easing approaches.
	/// </summary>
	public void FinalizeAim()
	{
		Vector3 axis = rayCasterTrans.parent.TransformPoint(Vector3.zero);

		camWeapon.transform.position = camWeapon.transform.position.Z(axis) + gameMode.currentWeapon.offsetCamAim[gameMode.numEquipScope.Value];
		gameMode.mainWeaponTrans.position = gameMode.mainWeaponTrans.position.Z(axis) + gameMode.currentWeapon.offsetAim[gameMode.numEquipScope.Value];
		gameMode.mainWeaponTrans.localRotation = Quaternion.identity;
	}

	float timerChangeTarget = 0;

	void ColliderSwitch(GameObject obj, bool isOn = true)
	{
		// The true argument includes inactive children, so colliders on hidden parts are switched
		// too.
		var colliders = obj.GetComponentsInChildren<Collider>(true).ToList();
		colliders.ForEach(x => x.enabled = isOn);
	}

	void TargetShowHide(bool isShow = true)
	{
		StartCoroutine(WaitTargetShowHide(isShow));
	}

	IEnumerator WaitTargetShowHide(bool isShow)
	{
		// Waits one frame before enabling or disabling the targets and switching their colliders.
		yield return null;

		// скрыть мишени
		TargetsAnimatorOperator.EnableAllTargets(isShow);

		var targetsList = TargetsAnimatorOperator.GetTargets;
		for (int i = 0; i < targetsList.Count; i++)
		{
			ColliderSwitch(targetsList[i].gameObject, isShow);
		}
	}

	public void RayShot()
	{
		// ПУЛЯ

		RaycastHit hit;

		Vector3 dir;

		// Aiming with scope index 2 fires along the weapon's own aim camera. Other scopes fire
		// along camWeapon's forward, and hip fire goes from the camera through the ray caster.
		if (isAim.Value == true)
		{
			if (gameMode.numEquipScope.Value == 2)
            {
				dir = gameMode.currentWeapon.GetAimCameraTransform().forward;
			}
			else
            {
				dir = camWeapon.transform.forward;
			}		
		}
		else
		{
			dir = rayCasterTrans.position - camWeapon.transform.position;
		}

		if (Physics.Raycast(camWeapon.transform.position, dir, out hit))
		{
			if (hit.collider.tag == "target")
			{
				SpawnDecal(hit, decalShotPrefabM[0]);
				ShotCost(hit);
				CansManager.Instance?.CheckHit(hit);

			}
			else
			{
				// The scale grows with squared distance: at 5 units, 25/150 ≈ 0.17 gives about
				// 0.42, and at about 12.2 units or more, Lerp's clamp gives 2.
				var scale = Mathf.Lerp(0.1f, 2f, (hit.point - camWeapon.transform.position).sqrMagnitude / 150f);
				SpawnDecal(hit, decalShotPrefabM[1], scale);
			}


			ImpactSoundBody isb = hit.collider.GetComponent<ImpactSoundBody>();
			isb?.PlayImpactSound();

		}


		// AIM FEEL!
		Vector3 v3Temp = rayCasterTrans.localPosition;

		// Recoil: hip fire raises the caster 0.2 per frame for 2 frames, then lowers it 0.1 for 4
		// frames, for a net 0 before clamping. Aiming sends look input up and then down instead.
		// Each frame re-reads the position so the two streams compose with the jitter.
		Observable.EveryUpdate().TakeUntilDisable(this).Take(2).Subscribe(_ =>
		{
			v3Temp = rayCasterTrans.localPosition;

			if (isAim.Value)
			{
				LookScript.Instance.AddFakeInput(new Vector2(Random.Range(-0.05f, 0.05f), Random.Range(0.05f, 0.15f)));
			}
			else
			{
				v3Temp += 1 * Vector3.up * 0.2f;
			}

			rayCasterTrans.localPosition = SetClampPosition(v3Temp, clampRayCasterPositionVector2);

		});

		Observable.EveryUpdate().TakeUntilDisable(this).Take(4).Subscribe(_ =>
		{
			v3Temp = rayCasterTrans.localPosition;

			if (isAim.Value)
			{
				LookScript.Instance.AddFakeInput(new Vector2(0, -Random.Range(0.01f, 0.05f)));
			}
			else
			{
				v3Temp += Vector3.down * 0.1f;
			}

			rayCasterTrans.localPosition = SetClampPosition(v3Temp, clampRayCasterPositionVector2);

		});
	}

	void SpawnDecal(RaycastHit hit, GameObject prefab, float scale = 1f)
	{
		GameObject decal = GameObject.Instantiate(prefab, hit.point, Quaternion.LookRotation(-hit.normal));
		decal.transform.localScale = Vector3.one * scale;
		// Parenting to the hit collider makes the decal follow moving targets. Stepping back along
		// forward, which points into the surface, lifts the decal 0.2 off it.
		decal.transform.SetParent(hit.collider.transform);

		decal.transform.position -= decal.transform.forward * 0.2f;
		decal.transform.Rotate(Vector3.forward, Random.Range(-180f, 180f));

		Destroy(decal, Random.Range(10f, 30f));
	}

	void ShotCost(RaycastHit hit)
	{
		int points;
		// The collider name is parsed as the ring score, and only 7 to 10 pay. Moving targets
		// price from bulletCost2List and still ones from bulletCostList, both indexed by the
		// chosen gun. A 10 also counts as a Bullseye quest.
		if (int.TryParse(hit.collider.name, out points))
		{
			switch (points)
			{
				case 10:
					Setting.Instance.COIN.Value += isMoveTarget ? gameMode.bulletCost2List[Setting.Instance.gb.choose].m10 : gameMode.bulletCostList[Setting.Instance.gb.choose].m10;
					QuestManager.Instance.RegisterProgress(QuestManager.QuestType.Bullseye, 1);
					break;
				case 9:
					Setting.Instance.COIN.Value += isMoveTarget ? gameMode.bulletCost2List[Setting.Instance.gb.choose].m9 : gameMode.bulletCostList[Setting.Instance.gb.choose].m9;
					break;
				case 8:
					Setting.Instance.COIN.Value += isMoveTarget ? gameMode.bulletCost2List[Setting.Instance.gb.choose].m8 : gameMode.bulletCostList[Setting.Instance.gb.choose].m8;
					break;
				case 7:
					Setting.Instance.COIN.Value += isMoveTarget ? gameMode.bulletCost2List[Setting.Instance.gb.choose].m7 : gameMode.bulletCostList[Setting.Instance.gb.choose].m7;
					break;
			}
		}
	}

	Vector3 SetClampPosition(Vector3 pos, Vector2 clampV2)
	{
		// Also zeroes z: for example, (0.3, -0.5, 2) with a clamp of (0.2, 0.2) becomes (0.2,
		// -0.2, 0).
		return new Vector3(Mathf.Clamp(pos.x, -clampV2.x, clampV2.x), Mathf.Clamp(pos.y, -clampV2.y, clampV2.y), 0);
	}

	void OnDisable()
	{
		// Hides the aim overlay because the isAim handler that toggles it stops with the disable.
		if (gameMode.currentWeapon.aimCanvasObj != null)
		{
			gameMode.currentWeapon.aimCanvasObj.SetActive(false);
		}
	}

	IEnumerator WaitForCansTargetMode(int targetMode)
	{
		// ждем появления банок на сцене
		yield return new WaitUntil(() => CansManager.Instance);
		// инициализируем стартовое положение банок на сцене в зависимости от типа мишени
		CansManager.Instance.InitMode(targetMode);
		// Clearing the handle tells OnEnable's next mode change that no waiter needs stopping.
		cansWaiter = null;
	}
}
