// Stand-in for the platform sign-in service (Google Play Games, Game Center, GOG Galaxy): the start signs the player in under the name it gives; with no name nobody is signed in.
namespace Services
{
    public static class SignIn
    {
        public static bool IsInitialized { get; private set; }
        public static string UserName { get; private set; }
        public static bool IsSignedIn { get { return IsInitialized && !string.IsNullOrEmpty(UserName); } }

        public static void Init(string userName)
        {
            IsInitialized = true;
            UserName = userName;
        }
    }
}
