/*
 * Holds the data handed to the Zennotix service's event handlers: the player record, a
 * success-or-failure status and the argument objects for each kind of event. Every argument class
 * derives from ZennotixEventArgs, so each carries the status and may add one payload: a texture, a
 * score and xp pair, or a checkpoint with its save time. The delegates in ZennotixEvent pair these
 * arguments with a User or with a reply type from ZennotixResponses. That gives each kind of
 * result its own handler signature.
 */
using UnityEngine;
using System;

namespace Zennotix
{
    /// <summary>
    /// The signed-in player as the server describes it. image is the absolute address of the
    /// player's picture.
    /// </summary>
    public class User
    {
        public string alias;
        public string image;
    }

    /// <summary>
    /// Carried by every argument object, so a handler checks it before trusting the other fields.
    /// </summary>
    public enum Status
    {
        Success,
        Failure
    }

    /// <summary>
    /// Sent as the progress_type of an add_progress request, as its number.
    /// </summary>
    public enum Progress
    {
        /// <summary>
        /// The explicit numbers are what the server receives, so renumbering or reordering these
        /// members changes the requests sent.
        /// </summary>
        Login = 0,
        Score = 1,
        Xp = 2,
        Badge = 3,
        Rating = 4,
        Level = 5,
        Duration = 6,
        FinalScore = 7
    }

    /// <summary>
    /// The type of Reward.type in the rewards reply.
    /// </summary>
    public enum RewardType
    {
        Outcome,
        Badge
    }

    /// <summary>
    /// Base of every event argument class below; each subclass constructor passes its status up
    /// through base(status).
    /// </summary>
    public class ZennotixEventArgs : EventArgs
    {
        public Status currentStatus;

        public ZennotixEventArgs(Status status)
        {
            currentStatus = status;
        }
    }

    public class ZennotixLoginEventArgs : ZennotixEventArgs
    {
        public Texture2D currentImage;

        public ZennotixLoginEventArgs(Status status, Texture2D image) : base(status)
        {
            currentImage = image;
        }
    }

    public class ZennotixStatsReadyEventArgs : ZennotixEventArgs
    {
        public int currentScore;
        public int currentXp;

        public ZennotixStatsReadyEventArgs(Status status, int score, int xp) : base(status)
        {
            currentScore = score;
            currentXp = xp;
        }
    }

    public class ZennotixCheckpointReadyEventArgs : ZennotixEventArgs
    {
        public string currentCheckpoint;
        public DateTime currentSavedAt;

        public ZennotixCheckpointReadyEventArgs(Status status, string checkpoint, DateTime savedAt) : base(status)
        {
            currentCheckpoint = checkpoint;
            currentSavedAt = savedAt;
        }
    }

    /// <summary>
    /// The handler types of ZennotixManager's events.
    /// </summary>
    public static class ZennotixEvent
    {
        public delegate void EventHandler(User user, ZennotixEventArgs e);

        public delegate void LoginEventHandler(User user, ZennotixLoginEventArgs e);

        public delegate void StatsReadyEventHandler(User user, ZennotixStatsReadyEventArgs e);

        /// <summary>
        /// Badge results hand the badge list to the handler where the other stat events pass a
        /// User.
        /// </summary>
        public delegate void BadgesStatsReadyEventHandler(ResponseUserBadgesStats badges, ZennotixStatsReadyEventArgs e);

        public delegate void CheckpointReadyEventHandler(ZennotixCheckpointReadyEventArgs e);

        public delegate void TopUsersEventHandler(ResponseTopUser topUsers, ZennotixEventArgs e);

        public delegate void RewardsEventHandler(ResponseRewards rewards, ZennotixEventArgs e);
    }
}
