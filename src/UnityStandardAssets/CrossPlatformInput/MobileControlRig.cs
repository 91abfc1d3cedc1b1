/*
 * Activates every direct child of this rig whenever it is enabled, including in edit mode. At
 * start it creates an EventSystem with a standalone input module if the scene has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        void OnEnable()
        {
            CheckEnableControlRig();
        }


        void Start()
        {
            // UI controls receive pointer input only through an EventSystem.
            if (FindObjectOfType<EventSystem>() == null)
            {
                var esys = new GameObject("EventSystem");
                esys.AddComponent<EventSystem>();
                esys.AddComponent<StandaloneInputModule>();
            }
        }


        private void CheckEnableControlRig()
        {
            EnableControlRig(true);
        }


        private void EnableControlRig(bool enabled)
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
