/*
 * Holds a cached copy of the policy text and its update time in an asset loaded from Resources.
 * Also defines the landscape or portrait choice for the policy window.
 */
using System;
using UnityEngine;

namespace PolicyPopup
{
    public class PolicyTextCache : ScriptableObject
    {
        private static PolicyTextCache m_instance;


        public string lastUpdateTime;
        [HideInInspector]
        public string textData;

        public static PolicyTextCache Instance
        {
            get
            {
                // Loaded lazily from a Resources asset named "PolicyTextCache". If no such asset
                // exists, Instance returns null.
                if (m_instance == null)
                {
                    m_instance = Resources.Load<PolicyTextCache>("PolicyTextCache");
                }

                return m_instance;
            }
        }
        
        public bool HasData
        {
            get
            {
                // Both the time and the text must be non-empty for the cache to count as usable.
                return !(string.IsNullOrEmpty(lastUpdateTime) || string.IsNullOrEmpty(textData));
            }
        }
        
        public string Read()
        {
            Debug.Log($"Reading Cached Policy Text (UTC time: {lastUpdateTime}).");

            return textData;
        }

        public void Write(string policyRawText)
        {
        }
    }
    
    [Serializable]
    public enum PolicyViewOrientation
    {
        Landscape, Portrait
    }
}
