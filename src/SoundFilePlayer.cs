/*
 * Plays sound files, using SoundPlayer for .wav files and one shared MediaPlayer for every other
 * format.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Media;
using System.Windows.Threading;

namespace WELNEVEL.NAVIS.Commons
{
    public class SoundFilePlayer
    {
        MediaPlayer _mplayer = null;

        /// <summary>
        /// Instance gives one shared player, but this public constructor lets callers create
        /// others.
        /// </summary>
        public SoundFilePlayer()
        { }


        private static SoundFilePlayer instance = null;
        private static volatile object _locker = new object();


        public static SoundFilePlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_locker)
                    {
                        if (instance == null)
                        {
                            instance = new SoundFilePlayer();
                        }
                    }
                }
                return instance;
            }
        }

        public void PlayFile(string fileName)
        {
            // A file that does not exist is ignored without any error. The path must be absolute,
            // because it is turned into an absolute Uri.
            if (File.Exists(fileName))
            {
                if (Path.GetExtension(fileName).Equals(".wav", StringComparison.OrdinalIgnoreCase))
                {
                    using (System.Media.SoundPlayer sp = new SoundPlayer(fileName))
                    {
                        sp.Play();
                    }
                }
                else
                {
                    // Reusing one MediaPlayer means a new file replaces whatever it is playing.
                    if (_mplayer == null)
                        _mplayer = new MediaPlayer();

                    _mplayer.Open(new Uri(fileName, UriKind.Absolute));                   
                    _mplayer.Play();
                }
            }
        }

        public void Stop()
        {
            // Stops only MediaPlayer playback; .wav sounds are not affected.
            if (_mplayer != null)
                _mplayer.Stop();
        }
    }
}
