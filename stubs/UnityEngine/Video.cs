// Stand-in for Unity's VideoPlayer (UnityEngine.Video): Prepare makes it prepared with a
// placeholder texture, Play prints the URL that it plays.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource
    }

    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }

        public void Prepare()
        {
            texture = new Texture2D(1, 1) { name = "video" };
            isPrepared = true;
        }

        public void Play()
        {
            Console.WriteLine("[Video] Play " + url);
        }
    }
}
