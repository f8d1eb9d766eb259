using UnityEngine;
using UnityEngine.UI;

namespace Zennotix
{
    /// <summary>
    /// One text box, profileName, carries every result. Each handler below replaces its text except
    /// ShowBadge, which appends, so the last event to arrive decides what is shown.
    /// </summary>
    public class Profile : MonoBehaviour
    {
        // Textviews for pulling data in from Zennotix
        public Text profileName;

        public Image profileImage;

        // Use this for initialization
        void Start()
        {
            // Add listeners for all Zennotix events
            ZennotixManager.Instance().LoginSuccessEvent += new ZennotixEvent.LoginEventHandler(LoginSuccess);
            // These are subscribed before the object hides itself below. The handlers are what
            // make it visible again, and they still fire while it is inactive.
            ZennotixManager.Instance().StatsReadyEvent += new ZennotixEvent.StatsReadyEventHandler(ShowScore);
            ZennotixManager.Instance().CheckpointReadyEvent += new ZennotixEvent.CheckpointReadyEventHandler(ShowCheckpoint);
            ZennotixManager.Instance().BadgesStatsReadyEvent += new ZennotixEvent.BadgesStatsReadyEventHandler(ShowBadge);
            ZennotixManager.Instance().ZennotixReportScoreEvent += new ZennotixEvent.EventHandler(ScoreReported);

            // Pull variables from objects which need to be assigned in the Unity Editor
            if (profileName == null && Debug.isDebugBuild)
            {
                // These checks only log. A missing profileName still throws on the SetActive call
                // below, and a missing profileImage throws on the first login.
                Debug.Log("profileName in not assigned in Profile");
            }
            if (profileImage == null && Debug.isDebugBuild)
            {
                Debug.Log("profileImage in not assigned in Profile");
            }

            // Hide the profile because it should not be visible until after login
            gameObject.SetActive(false);

            // Hide the text view because it does not have any data to display until after login
            profileName.gameObject.SetActive(false);

            // adjust the padding so that the textbox is always the correct size
            RectTransform rt = GetComponent<RectTransform>();
            // Zero offsets put every edge on its anchor, so with stretch anchors the panel fills
            // its parent exactly.
            rt.offsetMax = rt.offsetMin = new Vector2(0, 0);
        }

        // Remove the listeners, since the manager can outlive this object
        void OnDestroy()
        {
            ZennotixManager.Instance().LoginSuccessEvent -= new ZennotixEvent.LoginEventHandler(LoginSuccess);
            ZennotixManager.Instance().StatsReadyEvent -= new ZennotixEvent.StatsReadyEventHandler(ShowScore);
            ZennotixManager.Instance().CheckpointReadyEvent -= new ZennotixEvent.CheckpointReadyEventHandler(ShowCheckpoint);
            ZennotixManager.Instance().BadgesStatsReadyEvent -= new ZennotixEvent.BadgesStatsReadyEventHandler(ShowBadge);
            ZennotixManager.Instance().ZennotixReportScoreEvent -= new ZennotixEvent.EventHandler(ScoreReported);
        }

        // Update is called once per frame
        void Update()
        {
        }

        // Login is ready.  Show the widget associated with this script.
        void LoginReady(User user, ZennotixEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.LoginReady");
            }
            gameObject.SetActive(true);
        }

        // After loging show the user profile
        void LoginSuccess(User user, ZennotixLoginEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.LoginSuccess");
            }
            gameObject.SetActive(true);
            profileName.gameObject.SetActive(true);
            //set the text box with the user information
            profileName.text = user.alias;

            // No picture when its download failed
            if (e.currentImage == null)
            {
                return;
            }
            // The sprite covers the whole texture, e.g. Rect(0, 0, 128, 128) for a 128x128
            // picture, with its pivot at the bottom-left corner.
            profileImage.gameObject.SetActive(true);
            //set the image
            profileImage.sprite = Sprite.Create(e.currentImage,
                new Rect(0, 0, e.currentImage.width, e.currentImage.height), new Vector2(0, 0));
        }

        // when the score is reported show it in the text box and show the textbox
        void ShowScore(User user, ZennotixStatsReadyEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.ShowScore");
            }
            gameObject.SetActive(true);
            // This replaces the alias, e.g. with "Score: 120  XP: 35".
            profileName.gameObject.SetActive(true);
            // Set the text box with the scores.  ShowScore is called when the stats
            // request comes back from Zennotix
            profileName.text = "Score: " + e.currentScore + "  XP: " + e.currentXp;
        }

        // when the checkpoint score is reported show it in the text box and show the textbox
        void ShowCheckpoint(ZennotixCheckpointReadyEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.ShowCheckpoint");
            }
            gameObject.SetActive(true);
            profileName.gameObject.SetActive(true);
            // Set the text box with the checkpoint location.  ShowCheckpoint is called when the response
            // comes back from Zennotix
            profileName.text = e.currentCheckpoint;
        }

        // when the badge score is reported show it in the text box and show the textbox
        void ShowBadge(ResponseUserBadgesStats achievements, ZennotixStatsReadyEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.ShowBadge");
            }
            // ShowBadge appends rather than replaces, so it relies on earlier text. After
            // ShowScore the box reads "Score: 120  XP: 35\n3 badges", and each further badge event
            // adds another line.
            gameObject.SetActive(true);
            profileName.gameObject.SetActive(true);

            // Set the text on in the badge box when there is a response from Zennotix
            profileName.text += "\n" + achievements.badges.Count + " badges";
        }

        // when an additional score is reported, add the name in the text box and shoe the textbox
        void ScoreReported(User currentUser, ZennotixEventArgs e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Profile.ScoreReported");
            }
            gameObject.SetActive(true);
            profileName.gameObject.SetActive(true);

            // Set the profile text box.  This event is called when a score has been reported
            // and the report has been confirmed by Zennotix
            profileName.text = e.currentStatus.ToString();
        }
    }
}
