/*
 * References caches the scene's main systems in Awake, and the other scripts read them through it
 * from Start onward; this works because Unity runs every Awake before any Start.
 */
using UnityEngine;

/// <summary>
/// One handle per game system, filled in Awake so that any component's Start can use it.
/// </summary>
public class References : MonoBehaviour {
	GameStatus game_status;
	GridHandler grid_handler;
	ToadMovement toad;
	PrincessMovement princess;
	LevelHandler level_handler;
	PlayerInput player_input;
	PlayerStats player_stats;
	FallingBlocks falling_blocks;
	GridDrawing grid_drawing;
	MusicHandler music_handler;
	ScreenShake screen_shake;
	GUIDrawing gui_drawing;
	Tutorial tutorial;
	Boss boss_p;
	
	
	public GameStatus Game_status{
		get{ return game_status; }
	}
	
	public GridHandler Grid_handler{
		get{ return grid_handler; }
	}
	
	public ToadMovement Toad{
		get{ return toad; }
	}
	
	public PrincessMovement Princess{
		get{ return princess; }
	}
	
	public LevelHandler Level_handler{
		get{ return level_handler; }
	}
	
	public PlayerInput Player_input{
		get{ return player_input; }
	}
	
	public PlayerStats Player_stats{
		get{ return player_stats; }
	}
	
	public FallingBlocks Falling_blocks{
		get{ return falling_blocks; }
	}
	
	public GridDrawing Grid_drawing{
		get{ return grid_drawing; }
	}
	
	public MusicHandler Music_handler{
		get{ return music_handler; }
	}
	
	public ScreenShake Screen_shake{
		get{ return screen_shake; }
	}
	
	public GUIDrawing GUI_drawing{
		get{ return gui_drawing; }
	}
	
	public Tutorial Tut{
		get{ return tutorial; }
	}
	
	public Boss boss{
		get{ return boss_p; }
	}
	
	void Awake () {
		this.game_status = GetComponent<GameStatus>();
		this.grid_handler = GetComponent<GridHandler>();
		// Toad, princess and boss are searched for across the whole scene, not on this object; if
		// none exists, the find returns null and the chained call throws.
		this.toad = UnityEngine.Object.FindObjectOfType<ToadMovement>().GetComponent<ToadMovement>();
		this.princess = UnityEngine.Object.FindObjectOfType<PrincessMovement>().GetComponent<PrincessMovement>();
		this.level_handler = GetComponent<LevelHandler>();
		this.player_input = GetComponent<PlayerInput>();
		this.player_stats = GetComponent<PlayerStats>();
		this.falling_blocks = GetComponent<FallingBlocks>();
		this.grid_drawing = GetComponent<GridDrawing>();
		// The music handler may sit on this object or on one of its children.
		this.music_handler = GetComponentInChildren<MusicHandler>();
		this.screen_shake = GetComponent<ScreenShake>();
		this.gui_drawing = GetComponent<GUIDrawing>();
		this.tutorial = GetComponent<Tutorial>();
		this.boss_p = UnityEngine.Object.FindObjectOfType<Boss>().GetComponent<Boss>();
	}
}
