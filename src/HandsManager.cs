/*
 * Controls first-person hands: shows and hides them, fires animator triggers and attaches a weapon
 * to one of several mount points. ShowAndObtain activates the hands and fires a "type_" trigger.
 * One frame later it aligns the hands with the weapon and reparents the weapon onto the selected
 * mount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandsManager : MonoBehaviour
{
	private static HandsManager m_instance;
	public static HandsManager Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType<HandsManager>();

			return m_instance;
		}
	}

	public GameObject hands;
	private Animator m_anim;
	private Animator anim
	{
		get
		{
			if (m_anim == null)
				m_anim = hands.GetComponent<Animator>();

			return m_anim;
		}
	}

	public List<Transform> weaponPositions;

	private Weapon weapon;

	private void Update()
	{
		if(hands.activeSelf)
		{
		}
	}

	public void SetTrigger(string trigger)
	{
		// Triggers sent while the hands are inactive are dropped.
		if(hands.activeSelf)
			anim.SetTrigger(trigger);
	}

	public void ShowAndObtain(Weapon weapon, int animationHardCase = 0)
	{
		hands.SetActive(true);

		// A value of 0 uses the weapon's own type, so type 2 fires "type_2". Any other value
		// replaces the weapon's type in the trigger name.
		if(animationHardCase == 0)
			anim.SetTrigger("type_" + (int)weapon.typeWeapon);
		else
			anim.SetTrigger("type_" + animationHardCase);

		weapon.SetHandAnimator();
		StartCoroutine(ObtainWeapon(weapon));
	}

	private IEnumerator ObtainWeapon(Weapon weapon)
	{
		// Waits one frame after activation before moving anything.
		yield return null;

		hands.transform.rotation = weapon.transform.rotation;
				
		// Setting.Instance.gb.choose picks the mount and must be a valid index into
		// weaponPositions.
		var weaponParent = weaponPositions[Setting.Instance.gb.choose];
		// pointOffset is the weapon's position in the mount's local space. TransformVector maps it
		// back to world space using the mount's rotation and scale but not its position, and the
		// hands move by that amount.
		var pointOffset = weaponParent.InverseTransformPoint(weapon.transform.position);    
		var vectorOffset = weaponParent.TransformVector(pointOffset);
		hands.transform.position += vectorOffset;
		
		weaponParent.gameObject.SetActive(true);
		weapon.transform.parent = weaponParent;        
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localEulerAngles = weapon.transform.localEulerAngles.YZ();
	}

	public void Hide()
	{
		hands.SetActive(false);
	}
}
