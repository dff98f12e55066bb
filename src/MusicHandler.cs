/*
 * Plays the level theme, then the boss theme once the boss fight starts. GameStatus calls
 * PlayMusic only when the Music setting is on, so until then the other calls stay silent.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour {
	
	public AudioSource level_theme;
	public AudioSource boss_theme;
	
	private AudioSource current_theme;
	private bool music;
	
	void Awake () {
		current_theme = level_theme;
	}
	
	public void PlayMusic(){
		music = true;
		current_theme.Play();
	}
	
	/// <summary>
	/// Pauses the playing theme, so that ResumeMusic plays it on from there.
	/// </summary>
	public void StopMusic(){
		current_theme.Pause();
	}
	
	public void ResumeMusic(){
		if(music && !current_theme.isPlaying){
			current_theme.Play();
		}
	}
	
	public void BossMusic(){
		level_theme.Pause();
		current_theme = boss_theme;
		ResumeMusic();
	}
}
