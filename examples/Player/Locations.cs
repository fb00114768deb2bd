// Build indices 2-4: the shooting ranges, loaded beside the shop. Each range's objects sit under one root that
// its SceneActivator shows only while the range's scene is active; the ranges share the space in front of the
// weapon camera (targets about 25 m ahead on +z).
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	static class Locations
	{
		static readonly float[] TargetX = { -10f, 0f, 10f };

		public static void BuildTargets()
		{
			var op = Root("TargetsRange", TargetsAnimatorOperator.RangeType.STANDARD);
			for (int i = 0; i < TargetX.Length; i++)
				op.vStateAnimators.Add(Target("target_" + i, op.transform, TargetX[i]));
		}

		public static void BuildLights()
		{
			var op = Root("LightsRange", TargetsAnimatorOperator.RangeType.LIGHT);
			op.mainLight = SceneBuilder.Go("MainLight", op.transform, new Vector3(0, 10, 10)).Add<Light>();
			op.targetLights = new Light[TargetX.Length];
			for (int i = 0; i < TargetX.Length; i++)
			{
				var t = Target("light_target_" + i, op.transform, TargetX[i]);
				op.vStateAnimators.Add(t);
				op.targetLights[i] = SceneBuilder.Go("spot", t.transform, new Vector3(0, 3, -2)).Add<Light>();
				var lamp = SceneBuilder.Go("lamp_" + i, op.transform, new Vector3(TargetX[i], 6, 20));
				lamp.Add<MeshRenderer>().sharedMaterial = new Material { name = "lamp" };
				lamp.Add<LightsMeshOperator>();
				SceneBuilder.Go("halo", lamp.transform).Add<Light>();
			}
		}

		public static void BuildCans()
		{
			var op = Root("CansRange", TargetsAnimatorOperator.RangeType.CANS);
			SceneBuilder.Box("Stand", op.transform, new Vector3(0, 0, 25), new Vector3(24, 1, 2), "Stand");
			var cans = op.gameObject.Add<CansManager>();
			cans.canSpawns = SceneBuilder.Go("Spawns", op.transform).transform;
			for (int i = 0; i < 10; i++)
				SceneBuilder.Go("spawn_" + i, cans.canSpawns, new Vector3(-10 + 2 * i, 1.5f, 25));
			cans.canPrefabs = new List<GameObject> { Can("can_red"), Can("can_blue") };
		}

		// The range root (its operator, a backstop wall) and the SceneActivator that shows it.
		static TargetsAnimatorOperator Root(string name, TargetsAnimatorOperator.RangeType type)
		{
			var root = SceneBuilder.Go(name);
			var op = root.Add<TargetsAnimatorOperator>();
			op.rangeType = type;
			SceneBuilder.Box("Wall", root.transform, new Vector3(0, 2, 40), new Vector3(80, 30, 1)).gameObject.Add<ImpactSoundBody>();
			SceneBuilder.Go("SceneActivator").Add<SceneActivator>().sceneObjects = new[] { root };
			return op;
		}

		// A paper target on a hinge: up at state 0, folded down and lowered at state 1; rings 10 to 7 are nested
		// boxes, the inner ones nearer the camera, so a ray hits the innermost ring it passes through.
		static VStateAnimator Target(string name, Transform parent, float x)
		{
			var hinge = SceneBuilder.Go(name, parent);
			var anim = SceneBuilder.Poses(hinge, name, new Vector3(x, 1.5f, 25), Vector3.zero, new Vector3(x, -3, 25), new Vector3(90, 0, 0));
			for (int ring = 10; ring >= 7; ring--)
			{
				float size = 2 * (11 - ring);
				var box = SceneBuilder.Box(ring.ToString(), hinge.transform, new Vector3(0, 0, -0.1f * (ring - 7)), new Vector3(size, size, 0.05f), "target");
				box.gameObject.Add<ImpactSoundBody>().bodyType = ImpactSoundBody.BodyType.Wood;
			}
			return anim;
		}

		static GameObject Can(string name)
		{
			return SceneBuilder.Prefab(() =>
			{
				var can = SceneBuilder.Go(name);
				can.Add<CanTarget>();
				var body = SceneBuilder.Box("10", can.transform, new Vector3(0, 1, 0), new Vector3(1.2f, 2, 1.2f), "target");
				body.gameObject.Add<ImpactSoundBody>().bodyType = ImpactSoundBody.BodyType.Metal;
				return can;
			});
		}
	}
}
