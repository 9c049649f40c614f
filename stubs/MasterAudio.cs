// Stand-in for Master Audio: a sound or playlist prints one line while its volume is above 0.
namespace DarkTonic.MasterAudio {
    public static class MasterAudio {
        public static float MasterVolumeLevel = 1, PlaylistMasterVolume = 1;

        public static void PlaySound (string sType) {
            if (MasterVolumeLevel > 0) System.Console.WriteLine ("sound: " + sType);
        }

        public static void StartPlaylist (string playlistName) {
            if (PlaylistMasterVolume > 0) System.Console.WriteLine ("playlist: " + playlistName);
        }

        public static void StopPlaylist () { }
    }
}
