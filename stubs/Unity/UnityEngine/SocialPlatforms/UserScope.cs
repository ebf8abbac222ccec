// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the game only imports the namespace; this enum gives it a member.
namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global = 0,
        FriendsOnly = 1
    }
}
