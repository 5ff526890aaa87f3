/*
 * Static pass-through to the platform sign-in service, reporting whether it is initialised,
 * whether a user is signed in and that user's name.
 */
using Services;

namespace Assets.GameClients
{
    // Вход в игровой сервис платформы
    public static class GenericGameClient
    {
        public static bool IsInitialized()
        {
            return SignIn.IsInitialized;
        }

        public static bool IsUserSigned()
        {
            return SignIn.IsSignedIn;
        }

        public static string Uname()
        {
            return SignIn.UserName;
        }
    }
}
