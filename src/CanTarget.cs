/*
 * Controls one can: it snaps onto a stand, blinks in or out, and breaks into fragments when hit.
 * BlinkIntoSpawn and BlinkIntoDestroy each install a Blink that Update advances every frame. The
 * Blink toggles the renderers and then runs its completion, either Spawn (colliders on, OnSpawn)
 * or Destroy. prevTarget, nextTarget and isMovementAllowed are written by the spawning manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanTarget : MonoBehaviour
{
    private const string TARGET_NAME = "10";
    private const string FRAGMENT_NAME = "Fragment";

    /// <summary>
    /// Gathered from children too, so every collider and renderer on the can blinks and fragments
    /// together.
    /// </summary>
    private List<Collider> myCols;
    private List<Renderer> myRenderers;
    private Blink blink;

    private bool wasHit;

    [Header("Debug Public")]
    public int prevTarget;
    public int nextTarget;
    public bool isMovementAllowed;

    public Action<CanTarget> OnSpawn;
    public Action<CanTarget> OnHit;

    private void Awake()
    {
        myCols = GetComponentsInChildren<Collider>().ToList();
        myRenderers = GetComponentsInChildren<Renderer>().ToList();
    }

    private void Update()
    {
        // Only one blink runs at a time; a new BlinkInto call replaces the current one.
        blink?.Evaluate();
    }

    public void Align(Transform spawnTr)
    {
        transform.position = spawnTr.position;
        transform.rotation = spawnTr.rotation;

        // Get the top of the stand
        var hits = Physics.RaycastAll(transform.position, -transform.up);
        // Casts down along the can's own down axis and lands on the first hit tagged Stand in the
        // array. First throws if no such hit exists.
        transform.position = hits.First(h => h.collider.CompareTag("Stand")).point;
    }

    public void BlinkIntoSpawn(float blinkPeriod, float timeTotal)
    {
        // Colliders stay off during the spawn blink, so the can cannot be hit until Spawn.
        myCols.ForEach(col => col.enabled = false);
        blink = new Blink(blinkPeriod, timeTotal,
            () => myRenderers.ForEach(r => r.enabled = false),
            () => myRenderers.ForEach(r => r.enabled = true),
            Spawn);
    }

    public void BlinkIntoDestroy(float blinkPeriod, float timeTotal)
    {
        myCols.ForEach(col =>
        {
            col.enabled = false;
            // Fragments from a hit already carry rigidbodies. Stopping them and making them
            // kinematic freezes the pieces in place while they blink.
            var body = col.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.isKinematic = true;
            }
        });
        // Hidden first, so the first toggle shows them and the blink ends hidden just before
        // Destroy.
        myRenderers.ForEach(r => r.enabled = false);

        blink = new Blink(blinkPeriod, timeTotal,
            () => myRenderers.ForEach(r => r.enabled = true),
            () => myRenderers.ForEach(r => r.enabled = false),
            () => Destroy(gameObject));
    }

    private void Spawn()
    {
        myCols.ForEach(col =>
        {
            col.enabled = true;
            // Spawn names colliders TARGET_NAME, and the first hit renames them FRAGMENT_NAME.
            col.gameObject.name = TARGET_NAME;
        });

        myRenderers.ForEach(r => r.enabled = true);

        OnSpawn?.Invoke(this);
    }

    public void CheckHit(Collider hitPart, Vector3 hitPoint)
    {
        if (myCols.Contains(hitPart))
        {
            // On the first hit every collider gets a Rigidbody with mass 100, pushed by force
            // 100000 with radius 1 from the hit point. Later hits push only the struck piece,
            // using that added Rigidbody.
            if (!wasHit)
            {
                myCols.ForEach(col =>
                {
                    col.gameObject.name = FRAGMENT_NAME;
                    var fragment = col.gameObject.AddComponent<Rigidbody>();
                    fragment.mass = 100f;
                    fragment.AddExplosionForce(100000f, hitPoint, 1f);
                });
                OnHit?.Invoke(this);
                wasHit = true;
            }
            else
            {
                var body = hitPart.GetComponent<Rigidbody>();
                body.AddExplosionForce(100000f, hitPoint, 1f);
            }
        }
    }

    public void DelayedAction(float delay, Action action)
    {
        StartCoroutine(DelayedActionCoroutine(delay, action));
    }

    private IEnumerator DelayedActionCoroutine(float delay, Action action)
    {
        // Negative delays act as zero.
        yield return new WaitForSeconds(Mathf.Max(0, delay));
        action?.Invoke();
    }

    /// <summary>
    /// Example of the timing: period 0.1 and total 0.5 give toggles as the timer drops below 0.4,
    /// 0.3, 0.2 and 0.1 (A, B, A, B), then cb once the timer reaches 0.
    /// </summary>
    private class Blink
    {
        private float period;
        private Action actionA;
        private Action actionB;
        private Action cb;

        private float nextSwitch;

        private Action m_action;

        public float timer;

        public Blink(float period, float total, Action actionA, Action actionB, Action cb)
        {
            this.period = period;
            this.actionA = actionA;
            this.actionB = actionB;
            this.cb = cb;

            timer = total;
            nextSwitch = total - period;
        }

        /// <summary>
        /// Alternates the two actions; the first read returns actionA, since m_action starts null.
        /// </summary>
        private Action SwitchAction
        {
            get
            {
                m_action = m_action == actionA ? actionB : actionA;
                return m_action;
            }
        }

        public void Evaluate()
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;

                // cb runs once, because later calls skip once timer is not above 0, and no toggle
                // happens on that last frame.
                if (timer <= 0)
                {
                    cb?.Invoke();
                }
                else if (timer < nextSwitch)
                {
                    // At most one toggle per frame, so a long frame that crosses several periods
                    // catches up over the following frames.
                    SwitchAction?.Invoke();
                    nextSwitch -= period;
                }
            }
        }
    }
}
