/*
 * Builds the two scenes that the scripts name, MainMenu and Level1, in plain code: the objects,
 * children, components and field values that the scripts look up or read, with blank placeholder
 * art and sound, and the prefabs that they copy.
 */
using UnityEngine;

/// <summary>
/// Holds only static builders and no state of its own. Register hands two of them to
/// Engine.AddScene under the names MainMenu and Level1. Program.Start calls Register before
/// Engine.LoadLevel, so the name it loads must be one of these two strings.
/// </summary>
public static class Scenes {

	public static void Register () {
		Engine.AddScene ("MainMenu", buildMainMenu);
		Engine.AddScene ("Level1", buildLevel1);
	}

	#region Helpers
	/// <summary>
	/// Every object in both scenes is made here. The parent is set before the local position and
	/// scale, so both are taken relative to that parent, or to the world when there is none. Scale
	/// is uniform: a scale of 60 gives (60, 60, 60).
	/// </summary>
	static GameObject make (string name, Vector3 local_position, Transform parent = null, float scale = 1f) {
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.transform.localPosition = local_position;
		go.transform.localScale = Vector3.one * scale;
		return go;
	}

	// Blank placeholder art with a size
	static Texture2D art (string name, int width = 64, int height = 64) {
		// Width and height default to 64 pixels each when a caller gives no size.
		Texture2D texture = new Texture2D (width, height);
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// Names carry the index. For example, arts ("number", 10) gives number_0 to number_9, and a
	/// count of 0 gives an empty array.
	/// </summary>
	static Texture2D[] arts (string name, int count) {
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++) {
			textures [i] = art (name + "_" + i);
		}
		return textures;
	}

	/// <summary>
	/// Each call makes a fresh texture named after the object and sets _TintColor to white. FadeOut
	/// reads that colour as its start and fades only the alpha. The renderer is returned so that
	/// callers can disable it or store it.
	/// </summary>
	static Renderer paint (GameObject go) {
		Renderer r = go.AddComponent<Renderer> ();
		r.material.mainTexture = art (go.name);
		r.material.SetColor ("_TintColor", Color.white);
		return r;
	}

	static AudioClip clip (string name, float length = 0.5f) {
		return new AudioClip (name, length);
	}

	/// <summary>
	/// With no clip the source is left empty, as on the cameras, the toad, the princess and the
	/// enemies.
	/// </summary>
	static AudioSource sound (GameObject go, AudioClip played = null) {
		AudioSource source = go.AddComponent<AudioSource> ();
		source.clip = played;
		return source;
	}
	#endregion

	#region MainMenu
	// The camera pans between four places: menu, map, settings and credits.
	static void buildMainMenu () {
		// The camera starts at (0, 0, -10), the same place as cam_pos_main_menu, so the menu is in
		// view first. With orthographic size 8 it sees y from -8 to 8 around its centre.
		GameObject cam = make ("Main Camera", new Vector3 (0, 0, -10));
		cam.AddComponent<Camera> ().orthographicSize = 8f;
		sound (cam);
		// All four menu scripts sit on the camera object. The camera Transform, the credits place
		// and the two theme sources are each handed to two of them, so both scripts drive the same
		// objects.
		MainMenu menu = cam.AddComponent<MainMenu> ();
		SettingsMenu settings = cam.AddComponent<SettingsMenu> ();
		LevelChoosingMenu stages = cam.AddComponent<LevelChoosingMenu> ();
		Credits credits = cam.AddComponent<Credits> ();

		menu.cam = cam.transform;
		// The four places differ only in x, 20 apart: settings at -20, menu at 0, map at 20 and
		// credits at 40. Each menu's bubbles are laid out around its place's x.
		menu.cam_pos_main_menu = make ("cam_pos_main_menu", new Vector3 (0, 0, -10)).transform;
		menu.cam_pos_map = make ("cam_pos_map", new Vector3 (20, 0, -10)).transform;
		menu.cam_pos_settings = make ("cam_pos_settings", new Vector3 (-20, 0, -10)).transform;
		menu.cam_pos_credits = make ("cam_pos_credits", new Vector3 (40, 0, -10)).transform;
		menu.settingsMenu = settings;
		menu.select_things_bip = clip ("select_things_bip", 0.2f);
		// Each theme gets its own child of the camera and its own source, so the two volumes are
		// set apart. The war theme's volume is then set to 0.
		menu.fairy_theme = sound (make ("fairy_theme", Vector3.zero, cam.transform), clip ("fairy_theme", 120f));
		menu.war_theme = sound (make ("war_theme", Vector3.zero, cam.transform), clip ("war_theme", 120f));
		menu.war_theme.volume = 0;
		menu.play_bubble = menuBubble ("play_bubble", new Vector3 (0, 2, 0), 2.5f);
		menu.settings_bubble = menuBubble ("settings_bubble", new Vector3 (-2, -2.5f, 0), 2f);
		menu.credits_bubble = menuBubble ("credits_bubble", new Vector3 (2, -2.5f, 0), 2f);
		// The three return buttons sit at y -6 under the map, settings and credits places, in that
		// order. There is no button under the menu place.
		menu.main_menu_button = new MenuBubble[] {
			menuBubble ("main_menu_button_map", new Vector3 (20, -6, 0), 1.5f),
			menuBubble ("main_menu_button_settings", new Vector3 (-20, -6, 0), 1.5f),
			menuBubble ("main_menu_button_credits", new Vector3 (40, -6, 0), 1.5f)
		};
		// As a child of the camera at local z 1, the black screen follows every pan. Its renderer
		// is switched off, so it is hidden at start.
		GameObject black_screen = make ("black_screen", new Vector3 (0, 0, 1), cam.transform);
		paint (black_screen).enabled = false;
		menu.black_screen = black_screen.transform;

		// The two toggles sit either side of the settings place at x -20. Their text renderers use
		// the same x values, -21.5 and -18.5, two units lower.
		settings.music_bubble = menuBubble ("music_bubble", new Vector3 (-21.5f, 1, 0), 2f);
		settings.sounds_bubble = menuBubble ("sounds_bubble", new Vector3 (-18.5f, 1, 0), 2f);
		settings.bolla_on = art ("bolla_on");
		settings.bolla_off = art ("bolla_off");
		settings.sound_on = art ("sound_on");
		settings.sound_off = art ("sound_off");
		settings.music_text_on = art ("music_text_on");
		settings.music_text_off = art ("music_text_off");
		settings.fx_text_on = art ("fx_text_on");
		settings.fx_text_off = art ("fx_text_off");
		settings.music_text_mat = paint (make ("music_text", new Vector3 (-21.5f, -1, 0)));
		settings.fx_text_mat = paint (make ("fx_text", new Vector3 (-18.5f, -1, 0)));
		// Settings receives the very sources stored on the menu, not new ones.
		settings.music_fairy = menu.fairy_theme;
		settings.music_war = menu.war_theme;

		// Six stages, the last the boss's; each stage is its click bubble's own transform
		stages.level = 1;
		stages.numeri_off = arts ("numero_off", 6);
		stages.level_click_positions = new MenuBubble[6];
		stages.level_stages = new Transform[6];
		for (int i = 0; i < 6; i++) {
			// Bubbles alternate either side of the map's x of 20 while climbing 1.8 a step: stage
			// 0 is at (18.5, -4), stage 1 at (21.5, -2.2) and stage 5 at (21.5, 5).
			stages.level_click_positions [i] = menuBubble ("stage_" + i, new Vector3 (i % 2 == 0 ? 18.5f : 21.5f, -4 + 1.8f * i, 0), 1.2f);
			// The stage marker is the bubble's own Transform, so a stage and its click target
			// cannot drift apart.
			stages.level_stages [i] = stages.level_click_positions [i].transform;
		}

		credits.cam = cam.transform;
		// Credits use the menu's credits place itself, so moving that Transform moves both.
		credits.camera_pos = menu.cam_pos_credits;
		credits.bubble_1_pos = make ("bubble_1_pos", new Vector3 (40, -2, 0)).transform;
		credits.bubble_2_pos = make ("bubble_2_pos", new Vector3 (40, -3.5f, 0)).transform;
		// Both credits bubbles start at y 50, outside the menu camera's y range of -8 to 8.
		credits.bubble_1 = creditsBubble ("name_bubble");
		credits.bubble_2 = creditsBubble ("job_bubble");
		// Three name textures and three job textures, name_0 to name_2 and job_0 to job_2.
		credits.names = arts ("name", 3);
		credits.jobs = arts ("job", 3);

		// Scenery: a bouncing frog under a blinking one, and scrolling clouds
		GameObject big_frog = make ("big_frog", new Vector3 (-2.5f, 5.5f, 1));
		paint (big_frog);
		BigFrogEyes big_eyes = big_frog.AddComponent<BigFrogEyes> ();
		// The eyes are children of the frog, 0.2 either side of its centre and 0.1 nearer the
		// camera at z -10, so they move and scale with it.
		big_eyes.little_frog_1_eye_left = paint (make ("eye_left", new Vector3 (-0.2f, 0.2f, -0.1f), big_frog.transform));
		big_eyes.little_frog_1_eye_right = paint (make ("eye_right", new Vector3 (0.2f, 0.2f, -0.1f), big_frog.transform));
		big_eyes.battito_duration = 0.15f;
		big_eyes.min_battito_pause = 1f;
		big_eyes.max_battito_pause = 3f;
		big_eyes.battito_combinato_chance = 0.5f;

		GameObject frog_spot = make ("little_frog_spot", new Vector3 (2.5f, 5, 1));
		// The frog needs a parent because BounceMovement rebuilds its world position from
		// transform.parent.position every frame. The spot supplies that base.
		GameObject little_frog = make ("little_frog", Vector3.zero, frog_spot.transform);
		paint (little_frog);
		BounceMovement bounce = little_frog.AddComponent<BounceMovement> ();
		// With speed 2 a bounce repeats every π / 2, about 1.57 s. The bounce term peaks near 1,
		// so with height 0.2 the frog rises about 0.2 above the spot.
		bounce.bounce_speed = 2f;
		bounce.bounce_height = 0.2f;
		LittleFrogEyes little_eyes = little_frog.AddComponent<LittleFrogEyes> ();
		// The eyes and mouth hang from little_frog rather than from the spot, so they bounce and
		// squash along with it.
		little_eyes.little_frog_1_eye_left = paint (make ("eye_left", new Vector3 (-0.2f, 0.2f, -0.1f), little_frog.transform));
		little_eyes.little_frog_1_eye_right = paint (make ("eye_right", new Vector3 (0.2f, 0.2f, -0.1f), little_frog.transform));
		little_eyes.little_frog_1_mouth = paint (make ("mouth", new Vector3 (0, -0.2f, -0.1f), little_frog.transform));
		little_eyes.left_eyes = arts ("left_eye", 2);
		little_eyes.right_eyes = arts ("right_eye", 2);
		little_eyes.mouths = arts ("mouth", 3);
		little_eyes.battito_duration = 0.15f;
		little_eyes.min_battito_pause = 1f;
		little_eyes.max_battito_pause = 3f;
		little_eyes.battito_combinato_chance = 0.5f;
		little_eyes.min_cambio_bocca = 1f;
		little_eyes.max_cambio_bocca = 3f;

		// Scaled 60 at z 5, the clouds lie behind the frogs at z 1 and fill the view. UVScrolling
		// moves their texture in x by 0.02.
		GameObject clouds = make ("clouds", new Vector3 (10, 0, 5), null, 60f);
		paint (clouds);
		clouds.AddComponent<UVScrolling> ().x_speed = 0.02f;
	}

	// A bubble with a Renderer and a child with a Renderer (its label)
	static MenuBubble menuBubble (string name, Vector3 position, float scale) {
		// The bubble's scale also applies to its label through parenting, so a label grows with
		// its bubble.
		GameObject go = make (name, position, null, scale);
		paint (go);
		// The label sits 0.1 nearer the camera than its bubble, at the bubble's centre.
		paint (make (name + "_label", new Vector3 (0, 0, -0.1f), go.transform));
		MenuBubble bubble = go.AddComponent<MenuBubble> ();
		bubble.waveSpeed = 1f;
		bubble.waveMagnitude = 0.1f;
		return bubble;
	}

	static CreditsBubble creditsBubble (string name) {
		// Credits bubbles get no label child, unlike menu bubbles, and start at y 50 with scale 2.
		GameObject go = make (name, new Vector3 (0, 50, 0), null, 2f);
		paint (go);
		CreditsBubble bubble = go.AddComponent<CreditsBubble> ();
		bubble.waveSpeed = 1f;
		bubble.waveMagnitude = 0.1f;
		return bubble;
	}
	#endregion

	#region Level1
	static void buildLevel1 () {
		// The main camera is made before the toad: PlayerStats.Start reads the toad's child before
		// ToadMovement.Start unparents it.
		GameObject cam = make ("Main Camera", new Vector3 (0, 1.5f, -10));
		// Centred at y 1.5 with size 8.5, the view spans y -7 to 10. On the 480x800 screen its
		// half width is 8.5 × 480 / 800 = 5.1.
		cam.AddComponent<Camera> ().orthographicSize = 8.5f;
		sound (cam);
		// LevelHandler.InitLevel fetches References with GetComponent on its own object, so
		// References must share the camera object with it.
		cam.AddComponent<References> ();
		GameStatus status = cam.AddComponent<GameStatus> ();
		GridHandler grid = cam.AddComponent<GridHandler> ();
		LevelHandler level = cam.AddComponent<LevelHandler> ();
		PlayerStats stats = cam.AddComponent<PlayerStats> ();
		PlayerInput input = cam.AddComponent<PlayerInput> ();
		// GridDrawing hides the path previews each frame before FallingBlocks shows them
		GridDrawing drawing = cam.AddComponent<GridDrawing> ();
		FallingBlocks blocks = cam.AddComponent<FallingBlocks> ();
		cam.AddComponent<ScreenShake> ();
		GUIDrawing gui = cam.AddComponent<GUIDrawing> ();
		Tutorial tutorial = cam.AddComponent<Tutorial> ();
		// Both themes are sources on the one music child under the camera.
		GameObject music = make ("music", Vector3.zero, cam.transform);
		MusicHandler music_handler = music.AddComponent<MusicHandler> ();
		music_handler.level_theme = sound (music, clip ("level_theme", 120f));
		music_handler.boss_theme = sound (music, clip ("boss_theme", 120f));

		status.check_point_jingle = clip ("check_point_jingle", 2f);
		status.game_over_jingle = clip ("game_over_jingle", 2f);
		status.end_level_jingle = clip ("end_level_jingle", 2f);
		status.check_point_effect = make ("check_point_effect", Vector3.zero).AddComponent<ParticleSystem> ();
		// At y 30 the banner is far above the view's top at y 10.
		GameObject you_win = make ("you_win", new Vector3 (0, 30, -8), null, 4f);
		make ("you_win_particles", Vector3.zero, you_win.transform).AddComponent<ParticleSystem> ();
		paint (you_win);
		BubbleWobble wobble = you_win.AddComponent<BubbleWobble> ();
		wobble.speed = 1.5f;
		// BubbleWobble stays disabled, so its Start, which shrinks the scale to 0 and then grows
		// it back to the x scale of 4, waits until it is enabled. At speed 1.5 the growth takes
		// about 0.67 s.
		wobble.enabled = false;
		status.you_win = you_win.transform;

		// A grid 5 wide; cell steps are 1.3 across and 1.25 up
		grid.grid_width = 5;
		// With width 5, grid_width / 2 is 2, the middle column, where LevelHandler places each TNT
		// target on row 3.
		grid.grid_height = 11;
		grid.easy_turn_duration = 0.6f;
		// An empty object at the origin with four docking children one cell step away.
		GameObject locks = make ("path_end_lock_positions", Vector3.zero);
		dockings (locks.transform);

		// Cell prefabs lie at y -20, below the view's bottom at y -7.
		level.path_cell = cell<Cell> ("path_cell");
		level.plain_cell = cell<Cell> ("cell");
		level.spiked_platform = cell<SpikedPlatform> ("spiked_platform");
		GameObject death_effect = deathEffect ();
		// All three enemies share one death_effect prefab. LevelHandler picks one with
		// Random.Range (0, 3), which excludes 3, so each has a chance of one in three.
		level.enemies = new CellObject[] { oneSideGun (death_effect), twoSidesGun (death_effect), cannonier (death_effect) };
		// Four pickups, each picked with a chance of one in four when LevelHandler draws a pickup.
		level.pickups = new CellObject[] { content<shield> ("shield"), content<spll_healing> ("spll_healing"), content<spll_refresh_bubble> ("spll_refresh_bubble"), content<spll_whirpool> ("spll_whirpool") };
		level.stage_coin = content<coin> ("coin");
		level.special_cell = specialCell ("tnt_target");
		level.tnt = tnt ();
		// Each of the two new cells per turn is spiked with chance 0.1. A plain cell that keeps
		// its place then draws fresh values in turn. While a coin can appear, this gives a coin
		// 0.25, an enemy 0.75 × 0.3 = 0.225, a pickup 0.75 × 0.7 × 0.3 = 0.1575 and nothing about
		// 0.37.
		level.new_cells_per_turn = 2;
		level.spiked_chance = 0.1f;
		level.enemy_chance = 0.3f;
		level.pickup_chance = 0.3f;
		level.coin_chance = 0.25f;

		stats.display_points = displayPoints ();
		stats.healing_effect = make ("healing_effect", new Vector3 (0, -3, -2)).AddComponent<ParticleSystem> ();
		stats.current_hearts = 3;
		stats.max_hearts = 3;
		stats.invulnerability_duration = 3f;
		// Refresh bubbles pass false, so they get no block child, unlike bubble1 and bubble2.
		stats.bubble_refresh_1 = blockBubble ("refresh_bubble_1", false);
		stats.bubble_refresh_2 = blockBubble ("refresh_bubble_2", false);
		stats.bubble_refresh_3 = blockBubble ("refresh_bubble_3", false);
		stats.healing_snd = clip ("healing");
		stats.shield_pickup_snd = clip ("shield_pickup");
		stats.refresh_bubble_snd = clip ("refresh_bubble");
		stats.shield_use_snd = clip ("shield_use");
		stats.take_dmg_snd = clip ("take_dmg");
		stats.tsunami_snd = clip ("tsunami");
		stats.points_10 = art ("points_10");
		stats.points_20 = art ("points_20");
		stats.points_50 = art ("points_50");
		stats.points_100 = art ("points_100");
		stats.points_150 = art ("points_150");

		// The refresh bubble, under the stored refreshes
		GameObject bubble_f5 = make ("bubble_f5", new Vector3 (0, -5.9f, -5), null, 1.4f);
		paint (bubble_f5);
		// The refresh bubble's QuadToScreenPos goes to PlayerInput.
		input.bubble_f5 = bubble_f5.AddComponent<QuadToScreenPos> ();

		blocks.fallblockScale = 1.3f;
		blocks.falling_block_relative_speed = 1f;
		blocks.falling_block_jump_speed = 1f;
		blocks.block_prediction_distance = 16f;
		blocks.block_lock_distance = 0f;
		blocks.block_cration_sound = clip ("block_creation");
		blocks.block_quad_textures = arts ("block_quad", 6);
		blocks.block_mid_textures = arts ("block_mid", 6);
		blocks.bubble1 = blockBubble ("bubble_1", true);
		blocks.bubble2 = blockBubble ("bubble_2", true);
		// The falling block starts at (100, 100, 100), out of view. Its three parts all sit at the
		// block's local origin.
		GameObject falling_block = make ("falling_block", Vector3.one * 100);
		foreach (string part in new string[] { "fall_block_end_1", "fall_block_mid", "fall_block_end_2" }) {
			GameObject block = make (part, Vector3.zero, falling_block.transform);
			paint (block);
			// Each part's FallingBlockAnchor starts disabled.
			block.AddComponent<FallingBlockAnchor> ().enabled = false;
			// Only the two ends get docking children; the middle part has none.
			if (part != "fall_block_mid") {
				dockings (block.transform);
			}
		}
		blocks.falling_block = falling_block.transform;

		// At y -9 with scale 6, the wave sits at the bottom of the view, and UVScrolling moves its
		// texture upward at 0.5.
		GameObject wave = make ("wave", new Vector3 (0, -9, -0.75f), null, 6f);
		paint (wave);
		wave.AddComponent<UVScrolling> ().y_speed = 0.5f;
		drawing.wave = wave.transform;
		// The 1.2 scale matches the cell prefabs.
		drawing.future_path_block_prototype = Engine.Prefab (paint (make ("future_path_block", Vector3.zero, null, 1.2f))).transform;
		drawing.impossible_path_block_prototype = Engine.Prefab (paint (make ("impossible_path_block", Vector3.zero, null, 1.2f))).transform;
		drawing.floating_movement_magnitude = 1f;

		// The HUD pieces are 256x86. The full-screen messages below are 512 wide.
		gui.hud_base_sx = art ("hud_base_sx", 256, 86);
		gui.hud_base_dx = art ("hud_base_dx", 256, 86);
		gui.hud_cornice_dx = art ("hud_cornice_dx", 256, 86);
		gui.hud_heart = art ("hud_heart");
		gui.hud_coin = art ("hud_coin");
		gui.hud_coin_empty = art ("hud_coin_empty");
		gui.mulCoinMaterial = new Material ();
		gui.hud_boss_hp = art ("hud_boss_hp");
		gui.numbers = arts ("number", 10);
		gui.game_over_texture = art ("game_over", 512, 256);
		gui.tap_a_bubble_texture = art ("tap_a_bubble_text", 512, 256);
		gui.checkpoint_texture = art ("checkpoint", 512, 512);
		gui.pause_bg = art ("pause_bg");
		gui.pause_resume = art ("pause_resume", 512, 128);
		gui.pause_main_menu = art ("pause_main_menu", 512, 128);
		gui.restart_game_over = art ("restart_game_over", 512, 128);

		tutorial.tap_a_bubble = art ("tap_a_bubble", 512, 256);
		tutorial.slide_finger = art ("slide_finger", 512, 256);
		tutorial.collect_bonuses = art ("collect_bonuses", 512, 256);
		tutorial.defeat_enemies = art ("defeat_enemies", 512, 256);

		// The toad starts at the origin. AnimateTiledTexture leaves animate_on_start false, so the
		// toad shows no frame until changeAnimation is called.
		GameObject toad = make ("toad", Vector3.zero);
		paint (toad);
		ToadMovement toad_movement = toad.AddComponent<ToadMovement> ();
		toad_movement.jump_cooldown = 0.1f;
		toad_movement.jump_speed = 4f;
		toad_movement.toad_attack = clip ("toad_attack");
		// Paint comes first because AnimateTiledTexture.Start disables itself when its object has
		// no renderer. A 5x4 sheet gives a cell scale of (0.2, 0.25).
		animation (toad, 5, 4);
		sound (toad);
		// The shield child sits 0.07 below the toad and 0.1 nearer the camera.
		paint (make ("toad_shield", new Vector3 (0, -0.07f, -0.1f), toad.transform));

		GameObject princess = make ("princess", new Vector3 (4, -2, -6.5f));
		paint (princess);
		sound (princess);
		PrincessMovement princess_movement = princess.AddComponent<PrincessMovement> ();
		princess_movement.speed = 2f;
		princess_movement.telekinesis_line = make ("telekinesis_line", Vector3.zero, princess.transform).AddComponent<LineRenderer> ();
		princess_movement.shield_line = make ("shield_line", Vector3.zero, princess.transform).AddComponent<LineRenderer> ();
		princess_movement.healing_line = make ("healing_line", Vector3.zero, princess.transform).AddComponent<LineRenderer> ();
		GameObject hand = make ("hand_position", new Vector3 (-0.4f, 0.3f, 0), princess.transform);
		paint (hand);
		princess_movement.hand_position = hand.transform;
		// Far out of view at 100 on every axis.
		princess_movement.telekinesis_end_point = make ("telekinesis_end_point", Vector3.one * 100).transform;

		// The boss sits above the grid's middle column
		GameObject boss = make ("boss", new Vector3 (0, 10.5f, -2), null, 3f);
		paint (boss);
		// LevelHandler creates each TNT at this position, so throws start from the boss.
		boss.AddComponent<Boss> ();

		// DelayHelper gets an object of its own, so its coroutines stop only when that object is
		// disabled or destroyed.
		make ("delay_helper", Vector3.zero).AddComponent<DelayHelper> ();
	}

	// Children one cell step up, right, down and left
	static void dockings (Transform parent) {
		// The steps match the grid's: 1.25 vertically and 1.3 horizontally.
		make ("Adenine", new Vector3 (0, 1.25f, 0), parent);
		make ("Guanine", new Vector3 (1.3f, 0, 0), parent);
		make ("Thymine", new Vector3 (0, -1.25f, 0), parent);
		make ("Cytosine", new Vector3 (-1.3f, 0, 0), parent);
	}

	/// <summary>
	/// All sheets play at 10 fps, so each cell shows for 0.1 s.
	/// </summary>
	static AnimateTiledTexture animation (GameObject go, int columns, int rows) {
		AnimateTiledTexture animate = go.AddComponent<AnimateTiledTexture> ();
		animate.columns = columns;
		animate.rows = rows;
		animate.fps = 10;
		return animate;
	}

	static Bubble blockBubble (string name, bool shows_block) {
		// Bubbles start at (100, 100, 0), out of view.
		GameObject go = make (name, new Vector3 (100, 100, 0), null, 1.6f);
		paint (go);
		sound (go, clip ("bubble_burst", 0.3f));
		Bubble bubble = go.AddComponent<Bubble> ();
		bubble.waveSpeed = 1f;
		bubble.waveMagnitude = 0.1f;
		// finalScale equals the 1.6 they are made with.
		bubble.finalScale = 1.6f;
		bubble.spawnSound = clip ("bubble_spawn", 0.3f);
		bubble.blocks = arts ("bubble_block", 6);
		if (shows_block) {
			paint (make (name + "_block", new Vector3 (0, 0, -0.1f), go.transform));
		}
		return bubble;
	}
	#endregion

	#region Level1 prefabs
	/// <summary>
	/// The new() constraint lets AddComponent&lt;T&gt; build the cell type. Prefabs wait at y -20,
	/// out of view.
	/// </summary>
	static T cell<T> (string name) where T : Cell, new() {
		GameObject go = make (name, new Vector3 (0, -20, 0), null, 1.2f);
		paint (go);
		T c = go.AddComponent<T> ();
		c.variants_number = 4;
		// The schizzi child holds the cell's particle system.
		c.schizzi = make ("schizzi", Vector3.zero, go.transform).AddComponent<ParticleSystem> ();
		return Engine.Prefab (c);
	}

	static T content<T> (string name) where T : CellObject, new() {
		// LevelHandler parents each copy to its cell and zeroes its local position, so the
		// prefab's own position does not matter.
		GameObject go = make (name, Vector3.zero, null, 0.8f);
		paint (go);
		return Engine.Prefab (go.AddComponent<T> ());
	}

	/// <summary>
	/// Used both for the TNT target and for the cannonier's bomb target.
	/// </summary>
	static SpecialCell specialCell (string name) {
		GameObject go = make (name, new Vector3 (0, -20, 0), null, 1.2f);
		paint (go);
		return Engine.Prefab (go.AddComponent<SpecialCell> ());
	}

	/// <summary>
	/// Every dying enemy uses this one prefab. Its pop sound plays from its own source, after a 0.1
	/// delay for the particles.
	/// </summary>
	static GameObject deathEffect () {
		GameObject go = make ("death_effect", Vector3.zero);
		go.AddComponent<ParticleSystem> ();
		sound (go, clip ("enemy_pop", 0.3f));
		go.AddComponent<EnemyDeathParticles> ().delay = 0.1f;
		go.AddComponent<SelfDestruct> ().timer = 1.5f;
		return Engine.Prefab (go);
	}

	static Transform displayPoints () {
		GameObject go = make ("display_points", Vector3.zero);
		paint (go);
		FadeOut fade = go.AddComponent<FadeOut> ();
		// Alpha fades over 0.6 s: 0.7 s after Start it is at half, and at 1 s it reaches 0.
		fade.fade_out_start_time = 0.4f;
		fade.fade_out_end_time = 1f;
		go.AddComponent<SimpleMovement> ().speed = new Vector3 (0, 1.5f, 0);
		go.AddComponent<SelfDestruct> ().timer = 1f;
		return Engine.Prefab (go).transform;
	}

	static Projectile bullet () {
		// Each gun calls bullet, so each gun has its own bullet prefab.
		GameObject go = make ("bullet", Vector3.zero, null, 0.3f);
		paint (go);
		Projectile projectile = go.AddComponent<Projectile> ();
		projectile.speed = 5f;
		projectile.damageDistance = 0.6f;
		return Engine.Prefab (projectile);
	}

	// Child 0 (and 1) are shot positions, level with the cell; then the attack indicator
	static GameObject enemy (string name, int shot_positions) {
		GameObject go = make (name, Vector3.zero, null, 0.8f);
		paint (go);
		animation (go, 10, 10);
		sound (go);
		for (int i = 0; i < shot_positions; i++) {
			// The first position is at x -0.6 and a second at +0.6, both 0.5 below the centre.
			// Each has a ParticleSystem that the guns read as shot smoke.
			make ("shot_position_" + i, new Vector3 (i == 0 ? -0.6f : 0.6f, -0.5f, 0), go.transform).AddComponent<ParticleSystem> ();
		}
		// The indicator is made after the shot positions, so GetChild (0) and GetChild (1) land on
		// those positions and never on it.
		paint (make ("AttackIndicator", new Vector3 (0, 0.8f, -0.1f), go.transform));
		return go;
	}

	static T setUp<T> (T e, GameObject death_effect) where T : Enemy {
		// Shared by all three enemies: each gets new attack and death clips, the same death effect
		// and a cooldown of 2 turns.
		e.attack_sound = clip ("enemy_attack");
		e.death_sound = clip ("enemy_death", 0.4f);
		e.death_effect = death_effect;
		e.cooldown_in_turns = 2;
		return Engine.Prefab (e);
	}

	static OneSideGun oneSideGun (GameObject death_effect) {
		GameObject go = enemy ("one_side_gun", 1);
		OneSideGun gun = go.AddComponent<OneSideGun> ();
		gun.bullet = bullet ();
		gun.shot_smoke = go.transform.GetChild (0).particleSystem;
		return setUp (gun, death_effect);
	}

	static TwoSidesGun twoSidesGun (GameObject death_effect) {
		GameObject go = enemy ("two_sides_gun", 2);
		TwoSidesGun gun = go.AddComponent<TwoSidesGun> ();
		gun.bullet = bullet ();
		gun.shot_smoke_1 = go.transform.GetChild (0).particleSystem;
		gun.shot_smoke_2 = go.transform.GetChild (1).particleSystem;
		return setUp (gun, death_effect);
	}

	static Cannonier cannonier (GameObject death_effect) {
		GameObject go = enemy ("cannonier", 1);
		Cannonier gunner = go.AddComponent<Cannonier> ();
		gunner.shot_smoke = go.transform.GetChild (0).particleSystem;
		// A separate target prefab from the TNT's, made by the same specialCell.
		gunner.bomb_target = specialCell ("bomb_target");

		GameObject bomb = make ("bomb", Vector3.zero, null, 0.8f);
		paint (bomb);
		animation (bomb, 4, 4);
		sound (bomb);
		Bomb b = bomb.AddComponent<Bomb> ();
		b.speed = 10f;
		b.landing_snd = clip ("bomb_landing");
		b.explosion_snd = clip ("bomb_explosion");
		GameObject explosion = make ("explosion", Vector3.zero, null, 1.5f);
		paint (explosion);
		animation (explosion, 4, 4);
		// Four frames on row 1 at 8 frames a second take 0.5 s.
		AnimateAndDestroy animate = explosion.AddComponent<AnimateAndDestroy> ();
		animate.row = 1;
		animate.length = 4;
		animate.fps = 8;
		b.explosion = Engine.Prefab (explosion).transform;
		gunner.bomb = Engine.Prefab (b);
		return setUp (gunner, death_effect);
	}

	static TNT tnt () {
		GameObject go = make ("tnt", Vector3.zero, null, 0.9f);
		paint (go);
		sound (go);
		// The blink starts disabled and lerps between white and red at speed 10.
		ColorLerpSin blink = go.AddComponent<ColorLerpSin> ();
		blink.color_1 = Color.white;
		blink.color_2 = new Color (1, 0, 0, 1);
		blink.change_speed = 10f;
		blink.enabled = false;
		TNT t = go.AddComponent<TNT> ();
		t.speed = 8f;
		t.shot_speed = 8f;
		t.landing_snd = clip ("tnt_landing");
		t.explosion_snd = clip ("tnt_explosion");
		// The centre and four arms 1.4 from it, each an animated 5x2 sheet.
		t.explosion = explosionPart (go, "tnt_explosion", Vector3.zero);
		t.explosion_column_1 = explosionPart (go, "tnt_explosion_up", new Vector3 (0, 1.4f, 0));
		t.explosion_column_2 = explosionPart (go, "tnt_explosion_down", new Vector3 (0, -1.4f, 0));
		t.explosion_column_3 = explosionPart (go, "tnt_explosion_left", new Vector3 (-1.4f, 0, 0));
		t.explosion_column_4 = explosionPart (go, "tnt_explosion_right", new Vector3 (1.4f, 0, 0));
		return Engine.Prefab (t);
	}

	static AnimateTiledTexture explosionPart (GameObject tnt, string name, Vector3 position) {
		GameObject go = make (name, position, tnt.transform);
		paint (go);
		// A 5x2 sheet gives a cell scale of (0.2, 0.5).
		return animation (go, 5, 2);
	}
	#endregion
}
