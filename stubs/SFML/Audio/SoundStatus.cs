// Stand-in for SFML.Net (stubs/SFML): sound states, valued as CSFML's sfSoundStatus.
namespace SFML.Audio
{
    public enum SoundStatus { Stopped, Paused, Playing }
}
