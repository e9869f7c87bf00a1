// Stand-in for Android Goodies' AndroidShare: records the text it was asked to share.
namespace DeadMosquito.AndroidGoodies
{
    public static class AndroidShare
    {
        // Host/test-facing: what the last ShareText call asked to share.
        public static string LastSubject;
        public static string LastText;

        public static void ShareText(string subject, string body, bool withChooser, string chooserTitle)
        {
            LastSubject = subject;
            LastText = body;
        }
    }
}
