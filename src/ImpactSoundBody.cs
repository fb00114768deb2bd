/*
 * Plays a random impact clip for this collider's material type. Each BodyType maps to a list of
 * clip names; one is picked uniformly and passed by name to VSound.Play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class ImpactSoundBody : MonoBehaviour
{
	[Serializable]
	public enum BodyType
	{
		Default,
		Glass,
		Metal,
		Wood,
	}

	/// <summary>
	/// Every BodyType needs an entry here, or the lookup in PlayImpactSound throws.
	/// </summary>
	private static readonly Dictionary<BodyType, string[]> sounds = 
		new Dictionary<BodyType, string[]> 
		{
			{ BodyType.Default, new[] { "impact_01", "impact_02", "impact_03" } },
			{ BodyType.Glass, new[] { "impact_glass_02", "impact_glass_03" } },
			{ BodyType.Metal, new[] { "impact_metal_01", "impact_metal_02", "impact_metal_03" } },
			{ BodyType.Wood, new[] { "impact_wood_01", "impact_wood_02", "impact_wood_03" } },
		};

	public BodyType bodyType;

	public void PlayImpactSound()
	{
		// The int form of Random.Range excludes its maximum, so the index runs from 0 to Length-1.
		// For example, Glass picks one of two clips.
		var clipName = sounds[bodyType][UnityEngine.Random.Range(0, sounds[bodyType].Length)];
		VSound.Play(clipName, false, true, true, 1);
	}
}
