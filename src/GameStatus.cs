/*
 * Runs a level's flow from one component: public calls such as CheckPointReached, GameOver,
 * YouWin, PausePressed and TutorialPause set flags and deadlines, and Update checks those
 * deadlines each frame to move each sequence on. Every time-scale change goes through
 * desired_timescale, and Update eases Time.timeScale toward it. The checkpoint sequence runs on
 * real time so it keeps going while time is frozen, but the victory, exit and tutorial timers use
 * scaled time. The music and sound flags and the tutorial stage are read from PlayerPrefs the
 * first time Music or Sounds is read.
 */
using UnityEngine;

public class GameStatus : MonoBehaviour 
{
	/// <summary>
	/// Assigned only in loadSettings, so Music or Sounds must be read before any method that uses
	/// it.
	/// </summary>
	private References references;
	
	private bool level_start;
	private bool pause;
	private bool game_over;
	private bool check_point_pause;
	private bool check_point_text;
	private bool boss_fight;
	
	public bool tutorial_pause;
	public bool victory;
	
	public Transform you_win;
	private bool you_win_b;
	
	private bool music;
	private bool sounds;
	
	public int tutorial_stage;
	
	private bool initSoundSettings;

	private float check_point_text_time;	
	private float check_point_effect_duration = 2f;
	private float check_point_text_duration = 2f;
	private float check_point_end_time;
	private float desired_timescale = 1f;
	
	private float tutorial_pause_end;
	
	public AudioClip check_point_jingle;
	public AudioClip game_over_jingle;
	public AudioClip end_level_jingle;
	
	public ParticleSystem check_point_effect;
	
	private float you_win_time;
	
	private float exit_time;
	private bool exit;
	// Getters/ setters		
	public bool Level_start
	{
		get{return this.level_start; }
	}
	
	public bool Pause
	{
		get{return this.pause; }
	}
	
	public bool Game_over
	{
		get{return this.game_over; }
	}
			
	/// <summary>
	/// Reports the frozen text phase of a checkpoint, which starts after the particle effect has
	/// played.
	/// </summary>
	public bool Check_point_text
	{
		get{return this.check_point_text; }
	}
	
	/// <summary>
	/// True for the whole checkpoint sequence, from CheckPointReached until the text phase ends.
	/// </summary>
	public bool Check_point_pause
	{
		get{return this.check_point_pause; }
	}
	
	public bool Tutorial_pause
	{
		get{return this.tutorial_pause; }
	}
	
	public bool BossFight
	{
		get{return this.boss_fight; }
	}
	
	public int Tutorial_stage
	{
		get{return this.tutorial_stage; }
	}
	
	public bool Music
	{
		get
		{
			if(!initSoundSettings)
			{
				loadSettings();
			}
			
		 	return this.music; 
		}
	}
	
	public bool Sounds
	{
		get
		{
			if(!initSoundSettings)
			{
				loadSettings();
			}
			
			return this.sounds; 
		}
	}
	
	
	// Use this for initialization
	void Start () 
	{
		this.level_start = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(you_win_b && Time.time > you_win_time)
		{
			you_win_b = false;
			you_win.position = new Vector3(0, 1.5f, -8);
			you_win.GetChild(0).particleSystem.Emit(20);
			you_win.GetComponent<BubbleWobble>().enabled = true;
			references.Music_handler.StopMusic();
			
			if(music)
			{
				audio.PlayOneShot(this.end_level_jingle);
			}
		}
		if(exit && Time.time > exit_time)
		{
			Application.LoadLevel("MainMenu");
		}
		
		if(tutorial_pause && Time.time > tutorial_pause_end)
		{
			TutorialEnd();
		}
		
		// Example: a checkpoint reached at real time 10 shows its text at 12 and resumes at 14.
		if(this.check_point_pause && Time.realtimeSinceStartup > this.check_point_text_time)
		{
			this.check_point_text = true;
			this.desired_timescale = 0f;
		}
		if(this.check_point_text && Time.realtimeSinceStartup > this.check_point_end_time)
		{
			this.check_point_pause = false;
			this.check_point_text = false;		
			this.desired_timescale = this.pause ? 0f : 1f;
			// Music is not resumed when level_stage is 5.
			if(references.Level_handler.level_stage != 5)
			{
				references.Music_handler.ResumeMusic();
			}
			
			references.Toad.CheckPointJingleEnd();
		}
		
		// At 60 fps the lerp factor is 7/60, about 0.12 per frame, so most of the change is done
		// in about a third of a second. Unscaled delta keeps it moving at time scale zero.
		if(Time.timeScale != desired_timescale)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, desired_timescale, 7 * Time.unscaledDeltaTime);
		}
	}
	
	public void TutorialEnd()
	{
		references.Tut.TutorialPhaseEnd();
		this.tutorial_pause = false;
	}
	
	private void loadSettings()
	{
		references = GetComponent<References>();
		
		// Both settings default to 1 (on) when nothing is stored, and any other stored value
		// leaves the flag false.
		int music_sound = PlayerPrefs.GetInt("Music", 1);
		int sounds_sound = PlayerPrefs.GetInt("Sound", 1);
		tutorial_stage = PlayerPrefs.GetInt("Tutorial", 0);
		
		if(music_sound == 1)
		{
			this.music = true;
			references.Music_handler.PlayMusic();
		}

		if(sounds_sound == 1)
		{
			this.sounds = true;
		}
		
		initSoundSettings = true;
	}
	
	public void TutorialPhaseDone(int phase)
	{
		this.tutorial_stage = phase;
		PlayerPrefs.SetInt("Tutorial", phase);
		PlayerPrefs.Save();
	}
	
	public void LevelStarted()
	{
		this.level_start = false;
	}
	
	public void PausePressed()
	{
		// Pausing is blocked during the checkpoint text and after game over, because those phases
		// set the time scale themselves.
		if(!Check_point_text && !game_over)
		{
			this.pause = !this.pause;
			if(this.pause)
			{
				SetTimeScale(0f);
			}
			else
			{
				SetTimeScale(1f);
				references.Music_handler.ResumeMusic();
			}
		}
	}
	
	public void GameOver()
	{
		if(music)
		{
			audio.PlayOneShot(this.game_over_jingle);
		}
		this.game_over = true;
		references.Music_handler.StopMusic();
		desired_timescale = 0f;
	}
	
	public void YouWin()
	{
		// These deadlines use scaled time: the win display appears 3.5 s after the call and the
		// main menu loads after 10 s.
		you_win_time = Time.time + 3.5f;
		you_win_b = true;
		
		exit_time = Time.time + 10f;
		exit = true;
		
		this.victory = true;
	}
	
	public void StartBossFight()
	{
		references.boss.SpawnBoss();
		references.Music_handler.BossMusic();
		this.boss_fight = true;
	}
	
	public void CheckPointReached(Vector3 coin_position)
	{
		this.check_point_pause = true;
		this.check_point_effect.transform.position = coin_position;
		check_point_effect.Emit(20);
		if(music)
		{
			audio.PlayOneShot(check_point_jingle);
		}
		// Real time is used so these deadlines still pass once the freeze sets the time scale to
		// zero.
		this.check_point_text_time = Time.realtimeSinceStartup + this.check_point_effect_duration;
		this.check_point_end_time = this.check_point_text_time + check_point_text_duration;
		references.Music_handler.StopMusic();
	}
	
	public void SetTimeScale(float timescale)
	{
		this.desired_timescale = timescale;
	}
	
	public void TutorialPause()
	{
		this.tutorial_pause = true;
		// Update calls TutorialEnd after 5 s of scaled time, so this timer stalls while timeScale
		// is zero.
		this.tutorial_pause_end = Time.time + 5f;
	}
}
