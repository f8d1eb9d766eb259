using UnityEngine;
using UnityEngine.UI;

namespace Zennotix
{
    public class Test : MonoBehaviour
    {
        // The buttons are created in the Unity UI as children in the Canvas
        public Button addScoreButton;
        public Button addXpButton;
        public Button addBadgeButton;
        public Button getProfileButton;

        public GameObject profilePanel;

        // Use this for initialization
        void Start()
        {
            // This is registered before hiding because LoginSuccess is what shows the panel again,
            // and Start does not run a second time.
            ZennotixManager.Instance().LoginSuccessEvent += new ZennotixEvent.LoginEventHandler(LoginSuccess);

            // Hide the test panel because it should not be visible until after login
            gameObject.SetActive(false);

            // adjust the padding so that the textbox is always the correct size
            RectTransform rt = GetComponent<RectTransform>();
            // Zero offsets work as in Profile, so the panel fills its anchors.
            rt.offsetMax = rt.offsetMin = new Vector2(0, 0);
        }

        // Show the test panel after login
        void LoginSuccess(User user, ZennotixLoginEventArgs e)
        {
            gameObject.SetActive(true);
        }

        // Increment the score by 10 points
        public void OnAddScore()
        {
            // Each press reports a fixed 10, so three presses report 30 in all.
            ZennotixManager.Instance().ReportAdditionalScore(10);
        }

        // Increment the XP by 5 points
        public void OnAddXp()
        {
            ZennotixManager.Instance().ReportAdditionalXp(5);
        }

        // report a badge
        public void OnAddBadge()
        {
            ZennotixManager.Instance().ReportBadge("Game Wiz");
        }

        public void OnAddUniqueBadge()
        {
            ZennotixManager.Instance().ReportUniqueBadge("Game Star");
        }

        public void OnGetProfile()
        {
            // Nothing is read back here. What appears on screen comes from Profile's event
            // handlers.
            ZennotixManager.Instance().GetCurrentUser();
        }

        public void OnGetCheckpoint()
        {
            ZennotixManager.Instance().GetLastCheckpoint();
        }
    }
}
