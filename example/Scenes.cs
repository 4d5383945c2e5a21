/*
 * Builds every scene by code. Game assigns Build to Engine.SceneBuilder, and Engine calls it with
 * the scene's name. Each build first makes a camera and a Music object, then adds that scene's
 * controller and creates its buttons, texts and images, with button listeners wired to the
 * controller's methods. BuildMain assembles the gameplay scene: template objects registered with
 * Engine.Prefab, enemies with their hit symbols, ground, player and HUD. Animators receive clips
 * whose events at set times call the named method on the object's scripts. An unknown scene name
 * gets only the camera and music.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of each scene from the game's classes, in place of the Unity scenes, prefabs
/// and animator controllers. Art is blank: sprites and clips are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared by every build. Indexes 0 to 3 match the order in which Build assigns them to
    /// MusicManager.
    /// </summary>
    private static readonly AudioClip[] m_aClips = new[] { "Theme", "Menu", "ButtonPress", "EnemyDeath" }
        .Select(s => new AudioClip { name = s }).ToArray();

    public static void Build(string sScene)
    {
        // Must come before BuildMain, which finds the camera by its "MainCamera" tag.
        Camera();
        GameObject music = Make("Music", null, "Music");
        // The AudioSource is added before MusicManager, so the object already has one when the
        // manager is attached.
        music.AddComponent<AudioSource>();
        MusicManager manager = music.AddComponent<MusicManager>();
        manager.m_ThemeSong = m_aClips[0];
        manager.m_MenuSong = m_aClips[1];
        manager.m_ButtonPress = m_aClips[2];
        manager.m_EnemyDeath = m_aClips[3];
        if (sScene == "MainMenu")
        {
            // The controller keeps references only to the Endless button and the audio button's
            // image. Campaign and Exit are reached only through their listeners.
            MainMenuController menu = Make("MainMenu").AddComponent<MainMenuController>();
            MakeButton("Campaign", menu.OnCampaignClick);
            menu.m_EndlessButton = MakeButton("Endless", menu.OnEndlessClick);
            MakeButton("Exit", menu.OnExitClick);
            menu.m_AudioButtonImage = MakeButton("Audio", menu.OnAudioClick).GetComponent<Image>();
            menu.m_AudioOnSprite = Art("AudioOn");
            menu.m_AudioOffSprite = Art("AudioOff");
            menu.m_SmokeCover = MakeSprite("SmokeCover", "Smoke", null).gameObject;
        }
        else if (sScene == "PhaseSelect")
        {
            StageController stage = Make("PhaseSelect").AddComponent<StageController>();
            stage.m_IntroButton = MakeButton("Intro", stage.OnIntroClick);
            // Each stage button calls OnStageClick with its own fixed argument. StageButton also
            // gives the button a child caption such as "Stage 2".
            stage.m_Stage1Button = StageButton("Stage1", () => stage.OnStageClick(0));
            stage.m_Stage2Button = StageButton("Stage2", () => stage.OnStageClick(4));
            stage.m_Stage3Button = StageButton("Stage3", () => stage.OnStageClick(7));
            stage.m_Stage4Button = StageButton("Stage4", () => stage.OnStageClick(10));
            // Only stages 2 to 4 get a lock. The locks are top-level images, not children of the
            // buttons.
            stage.m_Stage2Lock = MakeImage("Stage2Lock", "Lock");
            stage.m_Stage3Lock = MakeImage("Stage3Lock", "Lock");
            stage.m_Stage4Lock = MakeImage("Stage4Lock", "Lock");
            MakeButton("Back", stage.OnBackClick);
        }
        else if (sScene == "Introduction")
        {
            GameObject comic = MakeSprite("Comic", "Comic", null).gameObject;
            ComicController controller = comic.AddComponent<ComicController>();
            // A non-looping Default clip with a single event at 20 seconds, which is 600 frames.
            // OnIntroComplete fires after "wait 20" unless Skip is clicked first.
            comic.AddComponent<Animator>().AddClip("Default", false, Event(20, "OnIntroComplete"));
            MakeButton("Skip", controller.OnSkipButtonClick);
        }
        else if (sScene == "main")
        {
            BuildMain();
        }
        else if (sScene == "CampaignSummary")
        {
            CampaignSummaryController summary = Make("CampaignSummary").AddComponent<CampaignSummaryController>();
            summary.m_LevelText = MakeText("Level", null);
            // An Image with no sprite, so Look reports it as a fill value.
            summary.m_LevelProgressBar = Make("LevelProgress").AddComponent<Image>();
            MakeButton("Retry", summary.OnRetryButtonClick);
            MakeButton("Select", summary.OnSelectButtonClick);
        }
        else if (sScene == "EndlessSummary")
        {
            EndlessSummaryController summary = Make("EndlessSummary").AddComponent<EndlessSummaryController>();
            summary.m_ScoreText = MakeText("Score", null);
            summary.m_HighScoreText = MakeText("HighScore", null);
            summary.m_LevelText = MakeText("Rounds", null);
            summary.m_EnemiesKilledText = MakeText("EnemiesKilled", null);
            MakeButton("Retry", summary.OnRetryButtonClick);
            MakeButton("MainMenu", summary.OnMainMenuClick);
        }
        else if (sScene == "CampaignEnd")
        {
            CampaignEndController end = Make("CampaignEnd").AddComponent<CampaignEndController>();
            MakeButton("MainMenu", end.OnMainMenuClick);
        }
    }

    private static void BuildMain()
    {
        GameObject controllerObject = Make("GameController", null, "GameController");
        GameController game = controllerObject.AddComponent<GameController>();
        // Finds the camera that Build created before calling this method.
        game.m_Camera = GameObject.FindGameObjectWithTag("MainCamera");

        // One hit-symbol template is shared by every enemy that takes one.
        GameObject hit = HitSymbolPrefab();
        GameObject smoke = MakeSprite("Smoke", "Smoke", null).gameObject;
        smoke.AddComponent<Smoke>();
        // Template objects are handed to Engine.Prefab when they are built here; the enemy
        // templates are registered together further down.
        Engine.Prefab(smoke);
        GameObject spirit = MakeSprite("Spirit", "Spirit", null).gameObject;
        spirit.AddComponent<Spirit>();
        Engine.Prefab(spirit);

        BlobEnemy blob = Enemy<BlobEnemy>("Blob");
        blob.m_HitSymbolPrefab = hit;
        blob.m_SmokePrefab = smoke;
        blob.m_SpiritPrefab = spirit;
        StarEnemy star = Enemy<StarEnemy>("Star");
        star.m_HitSymbolPrefab = hit;
        star.m_SmokePrefab = smoke;
        star.m_SpiritPrefab = spirit;
        GhostEnemy ghost = Enemy<GhostEnemy>("Ghost");
        ghost.m_HitSymbolPrefab = hit;
        ghost.m_SmokePrefab = smoke;
        ghost.m_SpiritPrefab = spirit;
        // The Ghost's own renderer is turned off and its child GhostBody shows the sprite. Because
        // Describe picks the first enabled renderer, the alpha it reports belongs to GhostBody.
        ghost.GetComponent<SpriteRenderer>().enabled = false;
        MakeSprite("GhostBody", "Ghost", ghost.gameObject);
        PeachEnemy peach = Enemy<PeachEnemy>("Peach");
        peach.m_HitSymbolPrefab = hit;
        peach.m_SmokePrefab = smoke;
        peach.m_SpiritPrefab = spirit;
        // The only looping clip among the enemies. A loop lasts until its last event, so
        // NotifyOnHeal fires every 5 seconds, or 150 frames.
        peach.gameObject.AddComponent<Animator>().AddClip("Default", true, Event(5, "NotifyOnHeal"));

        DragonEnemy dragon = Enemy<DragonEnemy>("Dragon");
        dragon.transform.position = new Vector3(4.0f, 0.0f, 0.0f);
        dragon.m_HitSymbolPrefab = hit;
        dragon.m_SmokePrefab = smoke;
        dragon.m_SpiritPrefab = spirit;
        // Enemy<T> adds no Animator, so Clips creates one. Its first triple, Default, becomes the
        // starting state. For example, ("Default", 3, "OnEntranceComplete") makes
        // OnEntranceComplete fire 3 seconds in.
        Clips(dragon, "Default", 3, "OnEntranceComplete", "LeftPunch", 15, "OnAttackComplete", "RightPunch", 15, "OnAttackComplete",
              "DragonBlast", 15, "OnAttackComplete", "DragonHurt", 1, "OnHurtComplete", "DragonDeath", 2, "OnDeathComplete");
        // Food is not in m_EnemyPrefabs. It is reached only through dragon.m_FoodPrefab, although
        // the loop below still registers it as a prefab.
        DragonFood food = Enemy<DragonFood>("Food");
        food.transform.position = new Vector3(-2.0f, -3.0f, 0.0f);
        food.m_HitSymbolPrefab = hit;
        food.m_SmokePrefab = smoke;
        food.m_SpiritPrefab = spirit;
        Clips(food, "Default", 8, "OnMoveComplete", "FoodEaten", 1, "OnEatComplete");
        dragon.m_FoodPrefab = food;

        SackEnemy sack = Enemy<SackEnemy>("Sack");
        sack.m_HitSymbolPrefab = hit;
        sack.m_SmokePrefab = smoke;
        sack.m_SpiritPrefab = spirit;
        // The sack's power-up template gets its fade-out clip after PowerUpPrefab has passed it to
        // Engine.Prefab.
        sack.m_PowerUpPrefab = PowerUpPrefab("PowerUp").gameObject;
        sack.m_PowerUpPrefab.AddComponent<Animator>().AddClip("Default", false, Event(5, "OnFadeOutComplete"));

        KingBlobEnemy kingBlob = Enemy<KingBlobEnemy>("KingBlob");
        kingBlob.transform.position = new Vector3(0.0f, -2.0f, 0.0f);
        kingBlob.m_HitSymbolPrefab = hit;
        Clips(kingBlob, "Default", 2, "OnEntranceComplete", "KingBlobAttack", 20, "OnAttackComplete",
              "KingBlobHurt", 1, "OnSpawnMinis", "KingBlobGrow", 2, "OnGrowComplete");
        // The mini blob is the only enemy given a Rigidbody2D. KingBlob spawns it through
        // m_MiniBlob.
        MiniBlob mini = Enemy<MiniBlob>("MiniBlob");
        mini.gameObject.AddComponent<Rigidbody2D>();
        mini.m_HitSymbolPrefab = hit;
        mini.m_SmokePrefab = smoke;
        mini.m_SpiritPrefab = spirit;
        kingBlob.m_MiniBlob = mini.gameObject;

        KingStarEnemy kingStar = Enemy<KingStarEnemy>("KingStar");
        kingStar.transform.position = new Vector3(0.0f, 1.0f, 0.0f);
        // The three lists are filled below in matching order, so index i of the laser and hit
        // lists refer to the same arm.
        kingStar.m_LaserList = new List<SpriteRenderer>();
        kingStar.m_HitList = new List<HitSymbol>();
        kingStar.m_CrackList = new List<SpriteRenderer>();
        for (int i = 0; i < 5; i++)
        {
            // Five arms around the body, the first at the top, going clockwise.
            float dAngle = Mathf.PI / 2.0f - i * 2.0f * Mathf.PI / 5.0f;
            // Arms sit at radius 3. For i = 0 the angle is π/2, giving (0, 3). For i = 1 the angle
            // is π/10, giving about (2.85, 0.93).
            Vector3 v3Arm = new Vector3(3.0f * (float)Math.Cos(dAngle), 3.0f * (float)Math.Sin(dAngle), 0.0f);
            SpriteRenderer laser = MakeSprite("Laser" + i, "Laser", kingStar.gameObject);
            // Lasers and cracks start hidden.
            laser.enabled = false;
            laser.transform.localPosition = v3Arm;
            // The local Instantiate helper keeps the template's name, so copies read "HitSymbol"
            // in Look rather than carrying Unity's "(Clone)" suffix.
            HitSymbol symbol = Instantiate(hit, kingStar.gameObject).GetComponent<HitSymbol>();
            symbol.transform.localPosition = v3Arm;
            kingStar.m_LaserList.Add(laser);
            kingStar.m_HitList.Add(symbol);
        }
        for (int i = 0; i < 3; i++)
        {
            // All three cracks sit at the body's centre, because Make sets each child's local
            // position to zero.
            SpriteRenderer crack = MakeSprite("Crack" + i, "Crack", kingStar.gameObject);
            crack.enabled = false;
            kingStar.m_CrackList.Add(crack);
        }
        kingStar.m_DeathExplosion = Make("Explosion", kingStar.gameObject).AddComponent<ParticleSystem>();
        // Clips creates the Animator that the next two lines fetch with GetComponent, so this call
        // must come first.
        Clips(kingStar, "Default", 2, "StartAttack", "KingStarHurt", 1, "StartAttack");
        // Five events at 6 to 10 seconds call OnAttack with arguments 0 to 4, one for each arm in
        // list order. The clip therefore lasts 10 seconds.
        kingStar.GetComponent<Animator>().AddClip("KingStarAttack", false, Enumerable.Range(0, 5).Select(i => Event(6 + i, "OnAttack", i)).ToArray());
        // The explosion starts at half a second, and death completes at 2 seconds.
        kingStar.GetComponent<Animator>().AddClip("KingStarDeath", false, Event(0.5f, "StartExplosion"), Event(2, "OnDeathComplete"));

        KingGhostEnemy kingGhost = Enemy<KingGhostEnemy>("KingGhost");
        kingGhost.GetComponent<SpriteRenderer>().enabled = false;
        kingGhost.m_GhostLeft = MakeSprite("GhostLeft", "Ghost", kingGhost.gameObject);
        kingGhost.m_GhostCenter = MakeSprite("GhostCenter", "KingGhost", kingGhost.gameObject);
        kingGhost.m_GhostRight = MakeSprite("GhostRight", "Ghost", kingGhost.gameObject);
        kingGhost.m_HitLeft = Instantiate(hit, kingGhost.gameObject).GetComponent<HitSymbol>();
        kingGhost.m_HitCenter = Instantiate(hit, kingGhost.gameObject).GetComponent<HitSymbol>();
        kingGhost.m_HitRight = Instantiate(hit, kingGhost.gameObject).GetComponent<HitSymbol>();
        for (int i = 0; i < 3; i++)
        {
            // i * 4 - 4 places the left, centre and right ghosts at x -4, 0 and 4. Their hit
            // symbols sit at the same x, 2 units higher.
            new[] { kingGhost.m_GhostLeft, kingGhost.m_GhostCenter, kingGhost.m_GhostRight }[i].transform.localPosition = new Vector3(i * 4.0f - 4.0f, 0.0f, 0.0f);
            new[] { kingGhost.m_HitLeft, kingGhost.m_HitCenter, kingGhost.m_HitRight }[i].transform.localPosition = new Vector3(i * 4.0f - 4.0f, 2.0f, 0.0f);
        }
        Clips(kingGhost, "Default", 2, "OnEntranceComplete", "KingGhostReveal", 2, "OnRevealComplete",
              "KingGhostLeftSwap", 1, "DoNextSwap", "KingGhostRightSwap", 1, "DoNextSwap", "KingGhostOuterSwap", 1, "DoNextSwap",
              "KingGhostHurt", 1, "OnHurtComplete", "KingGhostAttack", 1, "NotifyOnKill", "KingGhostDeath", 2, "KillEnemy");

        TutorialEnemy tutorial = Enemy<TutorialEnemy>("Tutorial");
        tutorial.transform.position = new Vector3(-3.0f, -3.0f, 0.0f);
        // The tutorial's own renderer is off; its children BlobBody, BlobFace and Sack show it
        // instead. The sack sits 6 right and 4 up from the tutorial's origin.
        tutorial.GetComponent<SpriteRenderer>().enabled = false;
        tutorial.m_HitSymbolPrefab = hit;
        tutorial.m_SmokePrefab = smoke;
        tutorial.m_SpiritPrefab = spirit;
        tutorial.m_BlobBody = MakeSprite("BlobBody", "Blob", tutorial.gameObject).gameObject;
        tutorial.m_BlobFace = MakeSprite("BlobFace", "Face", tutorial.gameObject).gameObject;
        tutorial.m_Sack = MakeSprite("Sack", "Sack", tutorial.gameObject).gameObject;
        tutorial.m_Sack.transform.localPosition = new Vector3(6.0f, 4.0f, 0.0f);
        tutorial.m_HowToPlayText = MakeText("HowToPlay", tutorial.gameObject);
        tutorial.m_InstructionText = MakeText("Instruction", tutorial.gameObject);
        // The bomb is a separate power-up template from the sack's.
        tutorial.m_BombPrefab = PowerUpPrefab("Bomb");
        Clips(tutorial, "Default", 2, "OnEntranceComplete", "SackEntrance", 2, "OnSackEntranceComplete");

        // Ten enemy templates, in this order. Food and MiniBlob are left out of the list but are
        // registered by the loop.
        game.m_EnemyPrefabs = new List<GameObject> { blob.gameObject, star.gameObject, ghost.gameObject, peach.gameObject,
            dragon.gameObject, sack.gameObject, kingBlob.gameObject, kingStar.gameObject, kingGhost.gameObject, tutorial.gameObject };
        foreach (GameObject prefab in game.m_EnemyPrefabs.Concat(new[] { food.gameObject, mini.gameObject }))
        {
            Engine.Prefab(prefab);
        }

        game.m_Foregrounds = new List<GameObject>();
        // Two grounds, each 20 wide, at x 0 and x 20 and y -5, so they join end to end.
        for (int i = 0; i < 2; i++)
        {
            GameObject ground = MakeSprite("Ground" + (i + 1), "Ground", null).gameObject;
            ground.AddComponent<ScrollingGround>();
            ground.GetComponent<BoxCollider2D>().size = new Vector2(20.0f, 2.0f);
            ground.transform.position = new Vector3(i * 20.0f, -5.0f, 0.0f);
            game.m_Foregrounds.Add(ground);
        }
        game.m_Player = MakeSprite("Player", "Player", null).gameObject;
        game.m_Player.transform.position = new Vector3(7.0f, -3.0f, 0.0f);
        // Clips without events never advance, because Animator.Advance returns at once when a clip
        // has none. Idle therefore simply holds.
        game.m_Player.AddComponent<Animator>().AddClip("Idle", false);
        MakeSprite("Sword", "Sword", game.m_Player).gameObject.AddComponent<Animator>().AddClip("Idle", false);
        game.m_Canvas = Make("Canvas");
        game.m_ScoreText = MakeText("Score", game.m_Canvas).gameObject;
        game.m_ScoreText.GetComponent<Text>().text = "0";
        game.m_ScoreText.tag = "Score";
        game.m_WaveProgressBar = Make("WaveProgress", game.m_Canvas);
        // Starts empty; Look prints it as "WaveProgress: fill 0.00".
        game.m_WaveProgressBar.AddComponent<Image>().fillAmount = 0.0f;

        CompletionUI completion = Make("CompletionUI", game.m_Canvas).AddComponent<CompletionUI>();
        completion.m_CompleteText = MakeText("CompleteText", completion.gameObject);
        completion.m_RoundStartText = MakeText("RoundStartText", completion.gameObject);
        completion.m_BonusText = MakeText("BonusText", completion.gameObject);
        completion.m_Fireworks1 = Make("Fireworks1", completion.gameObject).AddComponent<ParticleSystem>();
        completion.m_Fireworks2 = Make("Fireworks2", completion.gameObject).AddComponent<ParticleSystem>();
        // The Animator is fetched, not added. Hidden is the first clip, so it is the starting
        // state.
        Animator popup = completion.GetComponent<Animator>();
        popup.AddClip("Hidden", false);
        popup.AddClip("ShowText", false, Event(3, "OnPopupComplete"));
        // Fireworks are switched on at 0.5 seconds (argument 1) and off at 3.5 seconds (argument
        // 0), and the popup finishes at 4 seconds.
        popup.AddClip("ShowWaveCompleteText", false, Event(0.5f, "SetFireworksEnabled", 1), Event(3.5f, "SetFireworksEnabled", 0), Event(4, "OnPopupComplete"));
        game.m_CompleteText = completion.gameObject;

        game.m_Brush = Make("Brush");
        // The brush gets a reference back to the game controller.
        game.m_Brush.AddComponent<Brush>().m_GameController = game;
        game.m_Shield = MakeSprite("Shield", "Shield", game.m_Player).gameObject;
        game.m_Shield.GetComponent<SpriteRenderer>().enabled = false;
        game.m_ClockParticles = Make("ClockParticles").AddComponent<ParticleSystem>();
        game.m_PauseMenu = Make("PauseMenu", game.m_Canvas);
        game.m_LevelSelectButton = MakeButton("LevelSelect", game.OnLevelSelectButtonClick, game.m_PauseMenu);
        MakeButton("MainMenu", game.OnMainMenuButtonClick, game.m_PauseMenu);
        // Deactivated after its two buttons are created, so the menu and its buttons start hidden.
        game.m_PauseMenu.SetActive(false);
        game.m_PauseSprite = Art("Pause");
        game.m_ResumeSprite = Art("Resume");
        game.m_PauseButton = MakeButton("Pause", game.OnPauseButtonClick).GetComponent<Image>();
        // The pause button starts showing the pause sprite.
        game.m_PauseButton.sprite = game.m_PauseSprite;
        game.m_AudioOnSprite = Art("AudioOn");
        game.m_AudioOffSprite = Art("AudioOff");
        game.m_AudioButtonImage = MakeButton("Audio", game.OnAudioButtonClick).GetComponent<Image>();
        GameObject addScore = Make("AddScoreText");
        addScore.AddComponent<Text>();
        addScore.AddComponent<AddScoreText>();
        addScore.AddComponent<Animator>().AddClip("Default", false, Event(1, "OnFadeComplete"));
        // The fade clip calls OnFadeComplete one second after a copy appears. The value returned
        // by Engine.Prefab is what the controller keeps.
        game.m_AddScoreTextPrefab = Engine.Prefab(addScore);
    }

    /// <summary>
    /// With a parent, the child is placed at the parent's origin. Without one, its position is left
    /// as the new object has it.
    /// </summary>
    private static GameObject Make(string sName, GameObject parent = null, string sTag = "Untagged")
    {
        GameObject obj = new GameObject(sName);
        obj.tag = sTag;
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = new Vector3();
        }
        return obj;
    }

    /// <summary>
    /// The sprite carries only a name, and that name is what Look and Describe print.
    /// </summary>
    private static Sprite Art(string sName)
    {
        return new Sprite { name = sName };
    }

    private static void Camera()
    {
        GameObject camera = Make("Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>().AddClip("Normal", false);
    }

    /// <summary>
    /// The Image is added before the Button. Callers fetch that Image from the returned button, as
    /// the audio and pause buttons do.
    /// </summary>
    private static Button MakeButton(string sName, Action onClick, GameObject parent = null)
    {
        GameObject obj = Make(sName, parent);
        obj.AddComponent<Image>();
        Button button = obj.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static Button StageButton(string sName, Action onClick)
    {
        Button button = MakeButton(sName, onClick);
        // The name must have at least five characters: "Stage3".Substring(5) is "3", giving the
        // caption "Stage 3".
        MakeText(sName + "Text", button.gameObject).text = "Stage " + sName.Substring(5);
        return button;
    }

    private static Text MakeText(string sName, GameObject parent)
    {
        return Make(sName, parent).AddComponent<Text>();
    }

    private static Image MakeImage(string sName, string sSprite)
    {
        Image image = Make(sName).AddComponent<Image>();
        image.sprite = Art(sSprite);
        return image;
    }

    private static SpriteRenderer MakeSprite(string sName, string sSprite, GameObject parent)
    {
        SpriteRenderer renderer = Make(sName, parent).AddComponent<SpriteRenderer>();
        renderer.sprite = Art(sSprite);
        return renderer;
    }

    private static T Enemy<T>(string sSprite) where T : MonoBehaviour, new()
    {
        // The object is named after the type, for example "BlobEnemy", which is the name that tap
        // and Look see.
        return MakeSprite(typeof(T).Name, sSprite, null).gameObject.AddComponent<T>();
    }

    private static GameObject Instantiate(GameObject prefab, GameObject parent)
    {
        GameObject copy = UnityEngine.Object.Instantiate(prefab, parent.transform);
        // Resets the name that Object.Instantiate gives the copy back to the template's name.
        copy.name = prefab.name;
        return copy;
    }

    // The hit symbol's sprites are named after GestureEnum, in its order.
    private static GameObject HitSymbolPrefab()
    {
        GameObject hit = Make("HitSymbol");
        // The renderer starts with no sprite, so Describe shows "-" until the symbol sets one.
        hit.AddComponent<SpriteRenderer>();
        hit.AddComponent<HitSymbol>().m_SpriteList = Enumerable.Range(0, 7).Select(i => Art(((GestureEnum)i).ToString())).ToList();
        return Engine.Prefab(hit);
    }

    // The power-up's sprites are named after PowerUpEnum, in its order.
    private static PowerUp PowerUpPrefab(string sName)
    {
        PowerUp powerUp = Make(sName).AddComponent<PowerUp>();
        powerUp.m_SpriteList = Enum.GetNames(typeof(PowerUpEnum)).Select(Art).ToList();
        // Both particle templates are built again for every PowerUpPrefab call, so the sack's
        // power-up and the bomb each get their own.
        powerUp.m_ExplosionParticles = ParticlesPrefab("Explosion");
        powerUp.m_RageParticles = ParticlesPrefab("RageParticles");
        Engine.Prefab(powerUp.gameObject);
        return powerUp;
    }

    private static GameObject ParticlesPrefab(string sName)
    {
        GameObject particles = Make(sName);
        // The template's system is started and given a DelayedDelete lifetime of 2.0.
        particles.AddComponent<ParticleSystem>().Play();
        particles.AddComponent<DelayedDelete>().m_dLifeTime = 2.0;
        return Engine.Prefab(particles);
    }

    private static AnimationEvent Event(float dTime, string sFunction, int nArgument = 0)
    {
        // Animator.Advance hands intParameter to Engine.Send together with the function name. It
        // defaults to 0.
        return new AnimationEvent { time = dTime, functionName = sFunction, intParameter = nArgument };
    }

    // Gives the animator (added if missing) one clip a state: state, time, event, state, time, ...
    private static void Clips(Component owner, params object[] aClips)
    {
        // Reuses the owner's Animator when it has one, and each clip made here is non-looping. The
        // arguments come in triples of state, time and method, so their count must be a multiple
        // of three. The time may be an int or a float, since Convert.ToSingle accepts either. When
        // the Animator is new, the first triple's state becomes the default.
        Animator animator = owner.GetComponent<Animator>() ?? owner.gameObject.AddComponent<Animator>();
        for (int i = 0; i < aClips.Length; i += 3)
        {
            animator.AddClip((string)aClips[i], false, Event(Convert.ToSingle(aClips[i + 1]), (string)aClips[i + 2]));
        }
    }
}
