/*
 * Shows sceneObjects only while the scene containing this component is the active scene, comparing
 * build indices. The state is set in Start and then follows activeSceneChanged until the component
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CymeFen;

[Note("Привязывает активность объектов к активности данной сцены.")]
public class SceneActivator : MonoBehaviour {
    
    private Scene m_scene;
    private bool m_isActiveStatus;

    public GameObject[] sceneObjects;
    
    void Start() {
        m_scene = gameObject.scene;
        SetObjectsActive(SceneManager.GetActiveScene().buildIndex == m_scene.buildIndex);
        
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    void OnDestroy() {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    private void SetObjectsActive(bool flag) {
        foreach (var o in sceneObjects) {
            o.SetActive(flag);
        }
        
        m_isActiveStatus = flag;
    }

    void OnActiveSceneChanged(Scene arg0, Scene arg1) {
        var isNeedToActivate = arg1.buildIndex == m_scene.buildIndex;
        // Skips redundant toggles. Scenes outside the build settings report buildIndex -1, so two
        // such scenes count as the same scene here.
        if (isNeedToActivate == m_isActiveStatus) return;
        
        SetObjectsActive(isNeedToActivate);
    }
}
