using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class TouchPad : MonoBehaviour {
	public Camera cam;
	public Transform trans;
	public Transform pointViewTrans;
	public Vector2 constraints;
	public Vector3 startPos;
	public Vector3 startRot;
	public Vector3 offset;

	[HeaderAttribute("Настройки")]
	public float kSensitivity = 5f;//Чувствительность
	public float returnCameraTime = 10f;//Время возврата

	[HeaderAttribute("Настройки")]
	public float zoomStepButton = 1f;//Шаг зума от кнопок
	public float zoomStepTouch = 0.1f; //Шаг зума от тачей
	public float minZoom = 7f;
	public float defaultZoom = 18f;
	public float maxZoom = 30f;

	[HeaderAttribute("Клики")]
	public static Subject<PointerEventData> onDownPointer = new Subject<PointerEventData>();
	public static Subject<PointerEventData> onUpPointer = new Subject<PointerEventData>();

	[HeaderAttribute("Параметры")]
	public Vector3 downPointV3;
	public Vector3 dragPointV3;
	public Vector3 pointV3;
	public Vector3 deltaDragV3;
	public bool isOffset;

	[HeaderAttribute("UI")]

	[HeaderAttribute("Зум")]
	public Button zoomUpBtn;
	public Button zoomDownBtn;

	[HeaderAttribute("Параметры")]
	public Vector2[] currentPosV2;
	public Vector2[] oldPosV2;
	public float distance;

	Image image;

	Vector3 initialVector = new Vector3();
	[HideInInspector] public float rotYAxis = 0.0f; //Rotation around Yaxis (Vertical)
	[HideInInspector] public float rotXAxis = 0.0f; //Rotation around Xaxis (Horizontal) 
	public CompositeDisposable disTimer;
	public CompositeDisposable dis = new CompositeDisposable ();

	float dragTime;
	Tween inertiaTween;
	Tween offsetMoveTween;
	Tween offsetRotTween;
	Tween camFieldTween;

	void Start () {
		disTimer = new CompositeDisposable ();

		distance = defaultZoom;
		currentPosV2 = new Vector2[2];
		oldPosV2 = new Vector2[2];
	}

	public static float ClampAngle (float angle, float min, float max) {
		if (angle < -360f) {
			angle += 360f;
		}
		if (angle > 360f) {
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	//Вращение
	public void Orbit (float xRot, float yRot) {
		if (offsetMoveTween != null) offsetMoveTween.Complete ();
		if (offsetRotTween != null) offsetRotTween.Complete ();

		rotYAxis += xRot; //изменение координат камеры по горизонтали
		rotXAxis += yRot * Mathf.Pow(Mathf.Clamp(1 - Mathf.Abs(rotXAxis) / constraints.y, 0.01f, 1), 0.5f); //изменение координат камеры по вертикали с учетом констрейна возможных углов об.: ограничение не только начального и конечных углов, а и всех промежуточных позиций при параболической эффекте о.
		rotXAxis = ClampAngle(rotXAxis, -constraints.y, constraints.y);

		Quaternion rotation = Quaternion.Euler(rotXAxis, rotYAxis, 0); //Преобразуем Эйлеровы углы в кватернион rotXAxis, rotYAxis, 0 --> --> (XYZW) https://www.youtube.com/watch?v=9Wbn2PLF9-A
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance); //запоминаем изначальный вектор по умолчанию
		Vector3 position = rotation * negDistance + pointViewTrans.position; //изменение координат камеры под координаты соответствующие четырехмерному пространству, где 3 элемента вектор, 4 элемент = 1

		trans.rotation = rotation; //устанавливаем под кординаты x y z w манипулятора rotation
		trans.position = position;//устанавливаем координату вектора position к transform кординатам

		if (isOffset)
			trans.position += offset;
	}
		
	void OnEnable () {
		if (cam == null)
			cam = Camera.main;
		if (image == null)
			image = GetComponent<Image> ();

		if (trans == null)
			trans = cam.transform;

		var tDown = 0f;//Запуск таймера для распознавания клика


		var cameraComponent = trans.GetComponent<Camera>();
		cameraComponent.fieldOfView = 25;

		AlignWeaponFov();

		GoStart(true, 0f);

		image.OnBeginDragAsObservable()
			.TakeUntilDisable(this)
			.Subscribe(e => {
				downPointV3 = cam.ScreenToWorldPoint (e.position);//Рассчитать вектор направления мыши
				dragPointV3 = cam.ScreenToWorldPoint (e.position);//Рассчитать вектор направления мыши

				disTimer.Clear ();//ВОЗВРАЩЕНИЕ КАМЕРЫ ПОСЛЕ БЕЗДЕЙСТВИЯ

				if (inertiaTween != null)
					inertiaTween.Kill (false);
			});

		image.OnDragAsObservable()
			.TakeUntilDisable(this)
			.Subscribe(e => {
				tDown = Time.time;//Отдых при ручной работе с камерой - фиксация момента времени перед зачислением кликом

				pointV3 = cam.ScreenToWorldPoint (e.position);//Рассчитать вектор направления мыши
				deltaDragV3 = pointV3 - dragPointV3;//Получить вектор удержания курсора
				deltaDragV3 = new Vector3(deltaDragV3.x, -deltaDragV3.y, 0) * kSensitivity; //поправка на отдых и параметризация

				if(Input.touchCount <= 1)
				if (e.pointerId == 0 || e.button == PointerEventData.InputButton.Left) {
					Orbit (deltaDragV3.x, deltaDragV3.y);//Вращение камеры

					if (deltaDragV3.magnitude >= 2) {
						TouchPad.onUpPointer.OnNext (e);
					}
				}

				dragPointV3 = pointV3;//updt держания курсора
			});

		image.OnEndDragAsObservable()
			.TakeUntilDisable(this)
			.Subscribe(e => {
				dragTime = Time.time - tDown;//таймер отдыха клика

				if (returnCameraTime > 0) {//ВОЗВРАЩЕНИЕ КАМЕРЫ ПОСЛЕ БЕЗДЕЙСТВИЯ
					Observable
						.Timer(TimeSpan.FromSeconds(returnCameraTime))
						.Subscribe(_ => GoStart ())
						.AddTo(disTimer);
				}

				if(Input.touchCount <= 1)
				if (e.pointerId == 0 || e.button == PointerEventData.InputButton.Left) {
					inertiaTween = DOVirtual.Float (1, 0, 1, val => {
						Orbit (Mathf.Clamp(deltaDragV3.x * val / (dragTime*500), -1f, 1f), Mathf.Clamp(deltaDragV3.y * val / (dragTime*500), -1f, 1f));
					}).SetEase (Ease.OutSine);
				}

				oldPosV2[0] = Vector2.zero;
				oldPosV2[1] = Vector2.zero;
			});

		if(zoomUpBtn != null)
			zoomUpBtn.OnClickAsObservable ()//Увиличение зума камеры от Кнопки
				.Subscribe (
					_ => SetZoom(GetDistance() - zoomStepButton, true)
				)
				.AddTo (dis);

		if(zoomDownBtn != null)
			zoomDownBtn.OnClickAsObservable ()//Уменьшения зума камеры от Кнопки
				.Subscribe (
					_ => SetZoom(GetDistance() + zoomStepButton, true)
				)
				.AddTo (dis);

		image.OnDragAsObservable()
			.TakeUntilDisable(this)
			.Where(e => Input.touchCount >= 2)
			.Subscribe(e => {
				if (e.pointerId == 1) currentPosV2[1] = cam.ScreenToWorldPoint (e.position) * kSensitivity;//отлавливание позиции скролла - второй палец
				if (e.pointerId == 0) currentPosV2[0] = cam.ScreenToWorldPoint (e.position) * kSensitivity;//отлавливание позиции скролла - первый палец

				if (oldPosV2 [1] != Vector2.zero && oldPosV2 [0] != Vector2.zero) {
					if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) > Vector2.Distance(oldPosV2[0], oldPosV2[1])) {
						SetZoom(GetDistance() - zoomStepTouch*Mathf.Abs(Vector2.Distance(currentPosV2[0] , currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1])), false);
					} else if (Vector2.Distance(currentPosV2[0], currentPosV2[1]) < Vector2.Distance(oldPosV2[0], oldPosV2[1])) {
						SetZoom(GetDistance() + zoomStepTouch*Mathf.Abs(Vector2.Distance(currentPosV2[0] , currentPosV2[1]) - Vector2.Distance(oldPosV2[0], oldPosV2[1])), false);
					}
				}

				if (e.pointerId == 1) oldPosV2[1] = currentPosV2[1];
				if (e.pointerId == 0) oldPosV2[0] = currentPosV2[0];
			});

		image.OnPointerDownAsObservable()
			.TakeUntilDisable(this)
			.Where(e => Input.touchCount <= 1 && (e.pointerId == 0 || e.button == PointerEventData.InputButton.Left))
			.Subscribe(onDownPointer.OnNext);

		image.OnPointerUpAsObservable()
			.TakeUntilDisable(this)
			.Where(e => Input.touchCount <= 1 && (e.pointerId == 0 || e.button == PointerEventData.InputButton.Left))
			.Subscribe(onUpPointer.OnNext);
	}

	public void AlignWeaponFov() {//Выравнивание градусов камеры, если меняется условие
		var cameraComponent = trans.GetComponent<Camera>();

		float id = 30;
		if (Setting.Instance.gb.choose > 2) id = 35;
		if (Setting.Instance.gb.choose > 5) id = 40;
		camFieldTween = cameraComponent.DOFieldOfView (id, 1).SetEase (Ease.OutBack);
	}

	/// <summary>
	/// Установка дистанции камеры
	/// </summary>
	/// <param name="value">Сила зума</param>
	/// <param name="isAnim">Анимированное или нет выполнение кода</param>
	public void SetZoom (float value, bool isAnim = false) {
		value = Mathf.Clamp (value, minZoom, maxZoom );

		var rotation = Quaternion.Euler(trans.rotation.eulerAngles.x , trans.rotation.eulerAngles.y, 0); //Преобразуем Эйлеровы углы в кватернион rotXAxis, rotYAxis, 0 --> --> (XYZW) https://www.youtube.com/watch?v=9Wbn2PLF9-A
		Vector3 negDistance = new Vector3(0.0f, 0.0f, -value); //запоминаем изначальный вектор по умолчанию
		Vector3 position = rotation * negDistance + pointViewTrans.position; //изменение координат камеры под координаты соответствующие четырехмерному пространству, где 3 элемента вектор, 4 элемент = 1

		distance = value;

		if (!isAnim) {
			trans.rotation = rotation; //устанавливаем под кординаты x y z w манипулятора rotation
			trans.position = position;//устанавливаем координату вектора position к transform кординатам

			if (isOffset)
				trans.position += offset;
		} else {
			trans.DOLocalRotateQuaternion (rotation, 0.2f);
			trans.DOMove (position + (isOffset ? offset : Vector3.zero), 0.2f);
		}
	}

	public float GetDistance () {
		return Vector3.Magnitude(trans.position-pointViewTrans.position);
	}


	public void GoStart (bool isStart = true, float time = 0.5f) {
		if (inertiaTween != null)
			inertiaTween.Kill (false);

		if (isStart) { 
			offsetMoveTween = trans.DOMove (startPos + (isOffset ? offset : Vector3.zero), time);
			offsetRotTween = trans.DORotate (startRot, time, RotateMode.Fast);

			rotYAxis = startRot.y;
			rotXAxis = startRot.x;
		} else {
			offsetMoveTween = trans.DOMove (trans.position - (isOffset ? Vector3.zero : offset), time);
			offsetRotTween = trans.DORotate (trans.rotation.eulerAngles, time, RotateMode.Fast);

			rotYAxis = trans.rotation.eulerAngles.y;
			rotXAxis = trans.rotation.eulerAngles.x;
		}
	}

	void OnDisable() {
		disTimer.Clear ();
		dis.Clear ();
		if (inertiaTween != null) inertiaTween.Kill (false);
		if (camFieldTween != null) camFieldTween.Kill (false);
	}
}
