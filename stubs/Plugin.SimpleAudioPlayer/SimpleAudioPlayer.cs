/*
 * Stand-in for Plugin.SimpleAudioPlayer, the phone's audio device. Nothing is played: Play prints
 * the clip's title (the TIT2 frame of the clip's ID3 tag, else its size) and the player keeps its
 * playing state as a real player would.
 */
using System;
using System.IO;
using System.Text;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);
        double Volume { get; set; }
        bool Loop { get; set; }
        bool IsPlaying { get; }
        void Play();
        void Stop();
        void Pause();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new Player();
    }

    class Player : ISimpleAudioPlayer
    {
        string title = "";

        public double Volume { get; set; } = 1;
        public bool Loop { get; set; }
        public bool IsPlaying { get; private set; }

        public bool Load(Stream audioStream)
        {
            if (audioStream == null)
                return false;
            var data = new MemoryStream();
            audioStream.CopyTo(data);
            string text = Encoding.Latin1.GetString(data.ToArray());
            int frame = text.IndexOf("TIT2");
            title = frame >= 0 && text.Length > frame + 11
                ? text.Substring(frame + 11, Math.Max(0, (data.ToArray()[frame + 7]) - 1))
                : data.Length + " bytes";
            return true;
        }

        public void Play()
        {
            // A clip that is not looped has ended by the time the call returns.
            IsPlaying = Loop;
            Console.WriteLine("[audio] plays " + title + (Loop ? " (loop)" : ""));
        }

        public void Stop() => IsPlaying = false;

        public void Pause() => IsPlaying = false;
    }
}
