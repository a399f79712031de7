/*
 * Subclasses name a sound whose file path is kept as the SoundLocation of a private SoundPlayer;
 * Play starts it only when Enabled is true and catches any playback exception, so callers never
 * see one.
 */
using System;
using System.Media;
 
namespace FenleVio.Sounds
{
    public abstract class Sound
    {
        /// <summary>
        /// Off by default, so Play stays silent until a caller sets it to true.
        /// </summary>
        public bool Enabled = false;

        public abstract string Name { get; }
        private readonly SoundPlayer SoundPlayer = new SoundPlayer();

        public Sound()
        {
        }
        public Sound(string File)
        {
            SoundFile = File;
        }

        public void Play()
        {
            if (Enabled)
            {
                try
                {
                    SoundPlayer.Play();
                }
                catch (Exception e)
                {
                    e.ToString();
                }
            }
        }

        public string SoundFile
        {
            get { return SoundPlayer.SoundLocation; }
            set { SoundPlayer.SoundLocation = value; }
        }
    }
}
