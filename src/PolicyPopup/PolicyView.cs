/*
 * Shows the policy window, the loading spinner and the error window for one orientation, and
 * animates a full-screen overlay. Public calls such as StartLoading and EndLoading only request a
 * state. Update applies that request on the next frame, switches which objects are visible, fades
 * the overlay and spins the spinner. The player's retry and final acceptance leave through the
 * OnUserRetriesLoading and OnUserAcceptsPolicy callbacks. Acceptance fires only after the OK press
 * has faded the overlay fully in. Init must run before any other call, because it selects the
 * windows all later code uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PolicyPopup
{
    public class PolicyView : MonoBehaviour
    {
        [Header("Animation")]
        public Image overlayImage;
        public float transitionsDuration;
        
        public Image loadingImage;
        public float loadingDeltaRotation;
        
        [Header("Windows")]
        public PolicyWindow windowLandscape;
        public PolicyWindow errorLandscape;
        
        public PolicyWindow windowPortrait;
        public PolicyWindow errorPortrait;

        [Header("Styles")]
        public List<PolicyViewStyle> styles;
        
        public Action OnUserRetriesLoading;
        public Action OnUserAcceptsPolicy;

        private PolicyWindow window;
        private PolicyWindow errorWindow;
        
        private Color overlayColorTransparent;
        private Color overlayColorOpaque;

        private bool m_isChecked;
        
        /// <summary>
        /// Null until first read, then None. m_nextState holds a requested state until Update
        /// applies it.
        /// </summary>
        private State? m_currentState;
        private State? m_nextState;

        private State CurrentState
        {
            get
            {
                if (!m_currentState.HasValue)
                {
                    m_currentState = State.None;
                }
               
                return m_currentState.Value;
            }
            // Requesting the current state again is ignored. If several states are requested in
            // one frame, only the last one is applied.
            set
            {
                if (m_currentState != value)
                {
                    m_nextState = value;
                }
            }
        }
        
        /// <summary>
        /// The OK button is shown only while the checkmark is on, so the player must tick agreement
        /// before accepting.
        /// </summary>
        private bool IsChecked
        {
            get => m_isChecked;
            set
            {
                window.checkmarkImage.enabled = value;
                window.okButton.gameObject.SetActive(value);
    
                m_isChecked = value;
            }
        }
        
        /// <summary>
        /// Valid only after Init has chosen the window.
        /// </summary>
        public HypertextContainer HrefContainer => window.hrefContainer;

        public void Init(PolicyViewOrientation orientation, PolicyViewStyle style, CymeFen.DTextSource textSource)
        {
            switch (orientation)
            {
                case PolicyViewOrientation.Landscape:
                    window      = windowLandscape;
                    errorWindow = errorLandscape;
                    break;
                case PolicyViewOrientation.Portrait:
                    window      = windowPortrait;
                    errorWindow = errorPortrait;
                    break;
            };

            // All four windows start hidden; Update shows the right ones once a state is
            // requested.
            windowLandscape.gameObject.SetActive(false);
            errorLandscape.gameObject.SetActive(false);
            windowPortrait.gameObject.SetActive(false);
            errorPortrait.gameObject.SetActive(false);

            window.Style = style;
            errorWindow.Style = style;

            window.headerText.text = string.Empty;
            window.mainText.text = string.Empty;
            window.agreeText.text = textSource.GetLocalText("agree");
            window.okText.text = textSource.GetLocalText("button_ok");

            errorWindow.mainText.text = textSource.GetLocalText("no_connection");
            errorWindow.okText.text = textSource.GetLocalText("try_again");

            

            // Listeners are removed first so that calling Init again does not stack duplicate
            // handlers.
            window.agreeButton.onClick.RemoveAllListeners();
            window.agreeButton.onClick.AddListener(() =>
            {
                IsChecked = !IsChecked;
            });

            window.okButton.onClick.RemoveAllListeners();
            window.okButton.onClick.AddListener(() =>
            {
                CurrentState = State.Done;
            });

            errorWindow.okButton.onClick.RemoveAllListeners();
            errorWindow.okButton.onClick.AddListener(() => { OnUserRetriesLoading?.Invoke(); });
            
            overlayColorTransparent = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, 0f);
            overlayColorOpaque = new Color(overlayImage.color.r, overlayImage.color.g, overlayImage.color.b, 1f);
            // The overlay starts opaque and lets clicks through; Update then fades it out.
            overlayImage.color = overlayColorOpaque;
            overlayImage.raycastTarget = false;

            loadingImage.sprite = style.loadingSprite;
            loadingImage.gameObject.SetActive(true);
        }

        public void StartLoading()
        {
            CurrentState = State.Loading;
        }

        public void EndLoading(string header = null, string main = null)
        {
            // A missing header or missing text counts as a failed load.
            if (string.IsNullOrEmpty(main) || string.IsNullOrEmpty(header))
            {
                CurrentState = State.Error;
            } 
            else
            {
                window.headerText.text = header;
                window.mainText.text = main;
                CurrentState = State.Loaded;
            }
        }
        
        private void Update()
        {
            // m_nextState is kept after it is applied, so this check stops the same transition
            // from running again every frame.
            if (m_nextState.HasValue && m_nextState != CurrentState)
            {
                switch (m_nextState.Value)
                {
                    case State.Loading:
                        window.gameObject.SetActive(true);
                        window.ContentEnabled = false;
                        loadingImage.gameObject.SetActive(true);
                        errorWindow.gameObject.SetActive(false);
                        break;
                    case State.Error:
                        window.gameObject.SetActive(false);
                        loadingImage.gameObject.SetActive(false);
                        errorWindow.gameObject.SetActive(true);
                        break;
                    case State.Loaded:
                        window.gameObject.SetActive(true);
                        window.ContentEnabled = true;
                        // Resetting the checkbox hides the OK button until the player ticks
                        // agreement.
                        IsChecked = false;
                        loadingImage.gameObject.SetActive(false);
                        errorWindow.gameObject.SetActive(false);
                        break;
                    case State.Done:
                        // Blocks further clicks while the overlay fades in.
                        overlayImage.raycastTarget = true;
                        break;
                }

                m_currentState = m_nextState.Value;
            }

            if (CurrentState != State.Done)
            {
                if (overlayImage.color.a > 0f)
                {
                    // Color.Lerp clamps its factor, so alpha steps down by deltaTime divided by
                    // transitionsDuration each frame and stops at exactly 0. With 0.5 seconds at
                    // 60 frames per second, each step is about 0.033, so the fade takes about 30
                    // frames.
                    overlayImage.color = Color.Lerp(overlayColorTransparent, overlayColorOpaque,  overlayImage.color.a - Time.deltaTime / transitionsDuration);
                }
            } else
            {
                if (overlayImage.color.a < 1f)
                {
                    overlayImage.color = Color.Lerp(overlayColorTransparent, overlayColorOpaque, overlayImage.color.a + Time.deltaTime / transitionsDuration);
                    // Clamping makes alpha reach exactly 1, and the outer check then stops further
                    // steps, so the acceptance callback fires only once.
                    if (overlayImage.color.a == 1f)
                    {
                        OnUserAcceptsPolicy?.Invoke();
                    }
                }
            }

            if (CurrentState == State.Loading)
            {
                // Turns by a fixed angle per frame, so the spin speed follows the frame rate.
                loadingImage.transform.Rotate(Vector3.forward, loadingDeltaRotation, Space.Self);
            }
        }

        private void LateUpdate()
        {
            if (CurrentState == State.Loaded)
            {
            }
        }

        private enum State
        {
            None,
            Loading,
            Error,
            Loaded,
            Done
        }
    }
}
