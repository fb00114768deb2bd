/*
 * Drives the consent flow. If consent is already stored, it moves straight to the next scene in
 * build order. Otherwise it picks the account's policy URL for the current language, loads it with
 * a timeout and shows it. Start loops through loading, error and retry until the loader reports
 * success; PolicyView's retry button sets the flag the coroutine waits on. When the view reports
 * acceptance, consent is written to PlayerPrefs and the next scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CymeFen;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PolicyPopup
{
    public class PolicyManager : MonoBehaviour
    {
        public DocLoader docLoader;
        public DTextSource textSource;
        public PolicyView view;

        public PolicyViewOrientation viewOrientation;
        public int viewStyleIndex;

        public int accountIndex;
        public List<AccountData> accountDatas;

        public bool allowPolicyOnAnyScreen;

        public const string PREFS_KEY = "PrivacyPolicyAccepted";

        private bool? m_isPolicyAccepted;

        /// <summary>
        /// Reads PlayerPrefs only once and caches the result. A stored 1 means accepted; any other
        /// value or a missing key means not accepted.
        /// </summary>
        private bool IsPolicyAccepted
        {
            get
            {
                if (!m_isPolicyAccepted.HasValue)
                {
                    m_isPolicyAccepted = PlayerPrefs.GetInt(PREFS_KEY, 0) == 1;
                }

                return m_isPolicyAccepted.Value;
            }
            set
            {
                PlayerPrefs.SetInt(PREFS_KEY, value ? 1 : 0);
                m_isPolicyAccepted = value;
            }
        }
        
        /// <summary>
        /// Loads build index plus one, so the policy scene needs a scene after it in build order.
        /// </summary>
        private void TryLoadNextScene()
        {
            if (IsPolicyAccepted)
            {
                var index = SceneManager.GetActiveScene().buildIndex;
                SceneManager.LoadScene(index + 1);
            }
        }

        /// <summary>
        /// Running this in Awake lets a player who has already accepted move on before the view is
        /// set up.
        /// </summary>
        private void Awake()
        {
            TryLoadNextScene();
        }

        private IEnumerator Start()
        {
            var account = accountDatas[accountIndex];
            view.Init(viewOrientation, view.styles[account.viewStyleIndex], textSource);

            bool retryLoading = false;
            do
            {
                view.OnUserRetriesLoading = () => { retryLoading = true; };
                view.OnUserAcceptsPolicy = AcceptPolicy;

                // Precondition: policyLanguages must contain the current language, since its index
                // is used directly in neededLanguages and localUrls, which are parallel lists. A
                // language not marked as needed falls back to the first URL.
                var languageIndex = account.policyLanguages.IndexOf(textSource.language);
                string url;
                if (account.neededLanguages[languageIndex])
                {
                    url = account.localUrls[languageIndex];
                }
                else
                {
                    url = account.localUrls[0];
                }


                view.StartLoading();

                docLoader.Init(url, view.styles[account.viewStyleIndex].hypertextColor, view.HrefContainer);

                const float LOADING_TIME_OUT = 10f;
                // Update advances this timer every frame, so the wait below ends after 10 seconds
                // even if the loader never reports a result.
                docLoadingTimer = 0f;
                yield return new WaitWhile(() => { return !docLoader.Result.HasValue && docLoadingTimer < LOADING_TIME_OUT; });
                // A false result and a timeout with no result are handled alike: the error window
                // is shown and the coroutine waits for the retry button before loading again.
                if (docLoader.Result != true)
                {
                    view.EndLoading();
                    retryLoading = false;
                    yield return new WaitUntil(() => retryLoading);
                }
            } while (docLoader.Result != true);

            // EndLoading switches to the error window if the header or the text is empty.
            view.EndLoading(docLoader.LoadedHeader, docLoader.LoadedText);
        }

        private void Update() {
            docLoadingTimer += Time.deltaTime;
        }
        
        float docLoadingTimer;

        /// <summary>
        /// The view invokes this only after its overlay has faded fully opaque.
        /// </summary>
        private void AcceptPolicy()
        {
            IsPolicyAccepted = true;
            TryLoadNextScene();
        }
        
        [Serializable]
        public class AccountData
        {
            public string name;

            public string package;
            public int viewStyleIndex;
            
            public List<string> policyLanguages;
            public List<bool> neededLanguages;
            public List<string> localUrls;
        }
    }
}
