/*
 * Binds a UI slider to one of three SoundManager volumes, chosen in the inspector by sliderType.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Slider))]
public class SliderSoundValue : MonoBehaviour
{
	public enum SliderType
	{
		Volume,
		Music,
		SFX
	}

	public SliderType sliderType;
	protected Slider m_Slider;

	void Awake()
	{
		m_Slider = GetComponent<Slider>();//获取Slider组件
		// The slider takes the current volume before the listener is added, so this initial
		// assignment does not call the handler or write PlayerPrefs.
		switch (sliderType)
		{
			case SliderType.Volume:
				m_Slider.value = SoundManager.GetVolume();
				m_Slider.onValueChanged.AddListener(SliderValueChangeVolum);
				break;
			case SliderType.Music:
				m_Slider.value = SoundManager.GetVolumeMusic();
				m_Slider.onValueChanged.AddListener(SliderValueChangeMusic);
				break;
			case SliderType.SFX:
				m_Slider.value = SoundManager.GetVolumeSFX();
				m_Slider.onValueChanged.AddListener(SliderValueChangeSFX);
				break;
			default:
				break;
		}
	}

	void SliderValueChangeVolum(float value)
	{
		SoundManager.SetVolume(value);
	}
	void SliderValueChangeMusic(float value)
	{
		SoundManager.SetVolumeMusic(value);
		// Music and SFX changes are persisted and also set the Volume marker key; the overall
		// volume handler only updates SoundManager.
		if (!PlayerPrefs.HasKey("Volume"))
		{
			PlayerPrefs.SetString("Volume", "Has");
		}
		PlayerPrefs.SetFloat("Music", value);
	}
	void SliderValueChangeSFX(float value)
	{
		SoundManager.SetVolumeSFX(value);
		if (!PlayerPrefs.HasKey("Volume"))
		{
			PlayerPrefs.SetString("Volume", "Has");
		}
		PlayerPrefs.SetFloat("SFX", value);

	}
}
