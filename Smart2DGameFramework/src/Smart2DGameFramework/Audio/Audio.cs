using System;
using SFML;
using Smart2DGameFramework.Utilities;

namespace Smart2DGameFramework.Audio
{
    /// <summary>
    /// States of a sound, mirroring SFML.Audio.SoundStatus.
    /// </summary>
    public enum SoundStatus { Stopped, Paused, Playing }

    /// <summary>
    /// Sound samples in memory.
    /// </summary>
    public class SoundBuffer
    {
        internal readonly IntPtr Handle;
        internal SoundBuffer(IntPtr handle) { Handle = handle; }

        ~SoundBuffer() { if (Handle != IntPtr.Zero) Native.sfSoundBuffer_destroy(Handle); }

        public ulong SampleCount { get { return Handle == IntPtr.Zero ? 0 : Native.sfSoundBuffer_getSampleCount(Handle); } }
    }

    /// <summary>
    /// Plays a sound buffer.
    /// </summary>
    public class Sound
    {
        private readonly IntPtr _handle = Native.sfSound_create();
        private readonly SoundBuffer _buffer;

        public Sound(SoundBuffer buffer)
        {
            _buffer = buffer;
            if (buffer.Handle != IntPtr.Zero) Native.sfSound_setBuffer(_handle, buffer.Handle);
        }

        ~Sound() { Native.sfSound_destroy(_handle); }

        public void Play() { Native.sfSound_play(_handle); }

        public SoundStatus Status { get { return EnumTranslator.TranslateSoundStatusToSmart2D((SFML.Audio.SoundStatus)Native.sfSound_getStatus(_handle)); } }
    }

    /// <summary>
    /// Records from the default capture device into a buffer.
    /// </summary>
    public class SoundRecorder
    {
        private readonly IntPtr _handle = Native.sfSoundBufferRecorder_create();

        ~SoundRecorder() { Native.sfSoundBufferRecorder_destroy(_handle); }

        /// <summary>
        /// Starts recording at 44100 samples a second; false when no capture device can be used.
        /// </summary>
        public bool Start() { return Native.sfSoundRecorder_isAvailable() && Native.sfSoundBufferRecorder_start(_handle, 44100); }

        public void Stop() { Native.sfSoundBufferRecorder_stop(_handle); }

        /// <summary>
        /// What the last recording holds.
        /// </summary>
        public SoundBuffer Buffer
        {
            get
            {
                IntPtr buffer = Native.sfSoundBufferRecorder_getBuffer(_handle);
                return new SoundBuffer(buffer == IntPtr.Zero ? IntPtr.Zero : Native.sfSoundBuffer_copy(buffer));
            }
        }
    }

    /// <summary>
    /// Streamed music; nothing in the games plays it yet.
    /// </summary>
    public class Music
    {
    }
}
