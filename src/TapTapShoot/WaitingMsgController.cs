using UnityEngine;
using UnityEngine.UI;

namespace TapTapShoot
{
    /// <summary>
    /// The host's waiting panel: shown while the room waits for its second player, with the
    /// room's name.
    /// </summary>
    public class WaitingMsgController : MonoBehaviour
    {
        public Text matchNameText;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetMatchName(string matchName)
        {
            matchNameText.text = matchName;
        }
    }
}
