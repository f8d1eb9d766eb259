using System;
using System.Collections.Generic;

namespace Zennotix
{
    // The server's replies. LitJson fills the public fields whose names match the JSON keys, so
    // the field names follow the server's spelling. The lists of badges, top users and rewards
    // come as positional arrays and are filled by hand in ZennotixManager.

    /// <summary>
    /// Reply to /gamecenter/connect.
    /// </summary>
    public class ResponseGame
    {
        public string status;
        public GameInfo game;
    }

    public class GameInfo
    {
        public string name;
    }

    /// <summary>
    /// Reply to authenticate.
    /// </summary>
    public class ResponseUser
    {
        public string status;
        public string message;
        public User user;
    }

    /// <summary>
    /// Reply to get_current_user, without its badges.
    /// </summary>
    public class ResponseUserStats
    {
        public User user;
        public int score;
        public int xp;
    }

    public class ResponseUserBadgesStats
    {
        public List<Badges> badges;
    }

    public class Badges
    {
        public string id;
        public string name;
        public string description;
        public string image;
    }

    /// <summary>
    /// Reply to get_checkpoint.
    /// </summary>
    public class ResponseCheckpoint
    {
        public string checkpoint;
        public DateTime saved_at;
    }

    public class ResponseTopUser
    {
        public List<All_score> all_score;
    }

    public class All_score
    {
        public string profile_id;
        public int score;
        public string name;
        public string image;
        public int xp;
    }

    public class ResponseRewards
    {
        public List<Reward> rewards;
    }

    public class Reward
    {
        public string name;
        public RewardType type;
    }
}
