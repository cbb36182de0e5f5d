// Stand-in for the operating system's open-file dialog, which is not here.
// It answers with the path that the host set as the user's choice, or with none (null).
namespace SystemDialogs
{
    public static class OpenFileDialog
    {
        public static string UserChoice;

        public static string Open(string title)
        {
            UnityEngine.Debug.Log("Open file dialog: " + title);
            return UserChoice;
        }
    }
}
