using UnityEngine;

/// <summary>
/// Forwards the slider value to the audio manager as the user's sound or music volume, picked by
/// category.
/// </summary>
[RequireComponent(typeof(UISlider))]
public class GuiVolumeChange : MonoBehaviour
{

    public enum Catagory
    {
        Sounds,
        Music
    }

    public Catagory category;

    public void OnValueChange( float value )
    {
        if( category == Catagory.Sounds )
        {
            Singleton<AudioManager>.Instance.UserSoundVolume( value );
        }
        else if( category == Catagory.Music )
        {
            Singleton<AudioManager>.Instance.UserMusicVolume( value );
        }
    }
}
