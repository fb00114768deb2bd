/*
 * Keeps can targets on the stand spawn points in one of three modes, picking prefabs and spawn
 * indices through PseudoRandom. Update drops cans whose objects are gone and, outside random mode,
 * spawns one new can for each. In moving mode it also steps every movable can through Dispatch,
 * which slides it toward a neighbouring free spot. Register wires each can's callbacks: OnSpawn
 * starts movement once the blink-in ends, and OnHit freezes the can and later blinks it out. Start
 * must run before any SpawnCan, because it builds both pickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;

public class CansManager : MonoBehaviour
{
    private static CansManager m_instance;

    private const int MODE_STATIC = 0;
    private const int MODE_MOVING = 1;
    private const int MODE_RANDOM = 2;

    private const float MOVE_SPEED = 25f;
    private const float ROTATE_SPEED = 100f;
    private const int MAX_CANS = 4;

    private List<Transform> allSpawns;
    private List<CanTarget> presentCans = new List<CanTarget>();

    private int currentMode;

    private PseudoRandom randomSpawnIndex;
    private PseudoRandom randomPrefabIndex;

    public Transform canSpawns;
    public List<GameObject> canPrefabs;

    public static CansManager Instance
    {
        get
        {
            if (!m_instance)
            {
                m_instance = FindObjectOfType<CansManager>();
            }
            // Returns null while the manager's object is inactive in the hierarchy, so callers
            // must check for null.
            return m_instance && m_instance.gameObject.activeInHierarchy ? m_instance : null;
        }
    }

    private void Start()
    {
        randomSpawnIndex = new PseudoRandom(canSpawns.childCount);
        randomPrefabIndex = new PseudoRandom(canPrefabs.Count);
    }

    private void Update()
    {
        // A destroyed Unity object compares as false, so this drops cans that finished
        // BlinkIntoDestroy. Spawning the same count keeps MAX_CANS cans in the static and moving
        // modes.
        var destroyedCount = presentCans.RemoveAll(c => !c);
        if (currentMode != MODE_RANDOM)
        {
            for (int i = 0; i < destroyedCount; i++)
            {
                SpawnCan();
            }
        }

        if (currentMode == MODE_MOVING)
        {
            foreach (var can in presentCans)
            {
                if (can.isMovementAllowed)
                {
                    Dispatch(can);
                }
            }
        }
    }

    public void InitMode(int targetMode)
    {
        if (targetMode == MODE_RANDOM && currentMode == MODE_RANDOM)
        {
            // Repeating random mode blinks the current can out and adds one new can. The old can
            // stays in the list until Update sees it destroyed.
            presentCans.ForEach(can => can?.BlinkIntoDestroy(0.1f, 0.5f));
            SpawnCan();
        }
        else
        {
            // Switching modes removes the old cans at once, with no blink.
            presentCans.ForEach(can => can?.gameObject.Destroy());
            presentCans.Clear();

            currentMode = targetMode;
            switch (currentMode)
            {
                case MODE_RANDOM:
                    SpawnCan();
                    break;

                default:
                    for (int i = 0; i < MAX_CANS; i++)
                    {
                        SpawnCan();
                    }
                    break;
            }
        }
    }

    private void SpawnCan()
    {
        // Built once on the first spawn, so the list index matches the PseudoRandom range taken
        // from childCount in Start.
        allSpawns = allSpawns ?? canSpawns.Cast<Transform>().ToList();

        var can = Instantiate(canPrefabs[randomPrefabIndex.Next], canSpawns.parent).GetComponent<CanTarget>();

        int spawnIndex;
        // Retries until the index is free. Example: a can with prevTarget 3 rules out 2, 3 and 4,
        // and any can's nextTarget rules out that one index.
        do
        {
            spawnIndex = randomSpawnIndex.Next;
        } while (presentCans.Any(c =>
            Mathf.Abs(c.prevTarget - spawnIndex) <= 1 ||
            c.nextTarget == spawnIndex));

        can.prevTarget = spawnIndex;
        can.nextTarget = spawnIndex;
        // The can stays still until its spawn blink ends and OnSpawn calls Dispatch.
        can.isMovementAllowed = false;
        can.Align(allSpawns[spawnIndex]);

        Register(can);
        can.BlinkIntoSpawn(0.1f, 0.5f);
    }

    private void Register(CanTarget can)
    {
        presentCans.Add(can);
        can.OnSpawn = Dispatch;
        can.OnHit = c =>
        {
            c.isMovementAllowed = false;
            // The fragments keep flying for 3 s before the blink-out. Update then replaces the can
            // once it is destroyed.
            c.DelayedAction(3f, () => c.BlinkIntoDestroy(0.1f, 0.5f));
        };
    }

    private void Dispatch(CanTarget can)
    {
        if (currentMode != MODE_MOVING)
        {
            return;
        }

        can.isMovementAllowed = true;
        // dir is 0 right after a spawn, because prevTarget and nextTarget are equal then.
        var dir = Math.Sign(can.nextTarget - can.prevTarget);
        var remainingPath = allSpawns[can.nextTarget].position.x - can.transform.position.x;

        // The can has arrived when it has reached or passed the target's x in its direction of
        // travel. When dir is 0, the can counts as arrived at remainingPath <= 0.
        if (dir < 0 ? remainingPath >= 0 : remainingPath <= 0)
        {
            can.prevTarget = can.nextTarget;
            // The can keeps its direction when it was moving. A still can picks ±1 at random;
            // Mathf.Sign(0) gives 1.
            var goFirstDir = dir != 0 ? dir : (int) Mathf.Sign(UnityEngine.Random.value - 0.5f);

            Func<int, bool> CheckTargetFree = target => target >= 0 &&
                target < allSpawns.Count &&
                !presentCans.Any(c => target == c.prevTarget || target == c.nextTarget);

            if (CheckTargetFree(can.nextTarget + goFirstDir))
            {
                can.nextTarget += goFirstDir;
            } else if (CheckTargetFree(can.nextTarget - goFirstDir))
            {
                can.nextTarget -= goFirstDir;
            }
            else
            {
                // Both neighbours are taken, so the can waits. prevTarget now equals nextTarget,
                // and the next frame's Dispatch tries again.
                return;
            }
        }

        // dir was computed before retargeting, so on the frame a new target is chosen the can
        // still moves by the old dir. Right after a spawn that dir is zero.
        can.transform.position += Vector3.right * dir * MOVE_SPEED * Time.deltaTime;
        can.transform.Rotate(Vector3.up, ROTATE_SPEED * dir * Time.deltaTime, Space.Self);
    }

    public void CheckHit(RaycastHit hit)
    {
        // Every can gets the hit; each one reacts only if the collider is one of its own.
        presentCans.ForEach(can => can?.CheckHit(hit.collider, hit.point));
    }
}
