// The build's three scenes, made in code as the editor's scene files would make them: objects, components,
// serialized fields (private ones by reflection, as Unity's serializer sets them) and each button's onClick.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Covers public and private instance fields; a private field declared in a base class is not
    /// found this way.
    /// </summary>
    const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// The build indices are 0 for the main menu, which Program loads first, 1 for the game and 2
    /// for the tutorial; Engine.LoadScene runs the builder registered for an index.
    /// </summary>
    public static void Register()
    {
        Engine.sceneBuilders[0] = MainMenuScene;
        Engine.sceneBuilders[1] = GameScene;
        Engine.sceneBuilders[2] = TutorialScene;
    }

    /// <summary>Sets a serialized field as the scene file would.</summary>
    public static void Set(object target, string field, object value) => target.GetType().GetField(field, AnyField).SetValue(target, value);

    /// <summary>
    /// Reads a field the same way Set writes one; Program uses it for Pickup's private collected
    /// array. An unknown field name makes GetField return null, so both Get and Set then throw a
    /// NullReferenceException.
    /// </summary>
    public static object Get(object target, string field) => target.GetType().GetField(field, AnyField).GetValue(target);

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        var made = new GameObject(name);
        // The position is set before the parent, and setting a parent keeps the world position, so
        // x and y are world coordinates. For example, Make("P1Slot", P1's transform, -10, -4) sits
        // 1 above P1 at (-10, -5) and then follows it.
        made.transform.position = new Vector3(x, y, 0f);
        made.transform.parent = parent;
        return made;
    }

    static GameObject Button(string name, Action onClick, Transform parent = null)
    {
        GameObject button = Make(name, parent);
        // The button gets no Text or Image, so Program prints it as "button".
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }

    static Text Label(string name, string text, Transform parent = null)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Collider(GameObject owner, float radius, bool isTrigger)
    {
        // The collider is a circle of the given radius, and two colliders touch when their centres
        // are nearer than the sum of their radii. For example, a player (0.5) and a spawn position
        // (1) touch when they are under 1.5 apart.
        Collider2D collider = owner.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }

    static void MainMenuScene()
    {
        MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.tutorialSelected = Button("Tutorial", () => menu.SceneSelection(2));
        Button("Play", () => menu.SceneSelection(1));
        Button("Credits", menu.Credits);
        Button("Quit", menu.Quit);
        // The credits text and Back are children of the panel, so hiding the panel at the end
        // hides them too. GameObject.Find and Print skip them until the panel is shown.
        menu.credits = Make("CreditsPanel");
        Label("CreditsText", "Made by the developers of the game's scripts", menu.credits.transform);
        menu.creditsSelected = Button("Back", menu.BackToMenu, menu.credits.transform);
        menu.credits.SetActive(false);
    }

    static void TutorialScene()
    {
        andareavantibene tutorial = Make("andareavantibene").AddComponent<andareavantibene>();
        tutorial.slide1 = Label("Slide1", "Move with the left stick.").gameObject;
        tutorial.slide2 = Label("Slide2", "Pick up with the trigger on a collectible, drop with the bumper on a basket.").gameObject;
        tutorial.slide3 = Label("Slide3", "The right basket raises your pair's combo, a wrong one costs points.").gameObject;
        tutorial.slide4 = Label("Slide4", "Bumping into a player can make you fumble all you carry.").gameObject;
        // Each button goes into two fields, so both names refer to the same object.
        tutorial.button1 = tutorial.firstButton = Button("Next1", tutorial.slideA);
        tutorial.button2 = tutorial.secondButton = Button("Next2", tutorial.slideB);
        tutorial.button3 = tutorial.thirdButton = Button("Next3", tutorial.slideC);
        tutorial.button4 = tutorial.fourthButton = Button("Back", tutorial.tornaIndrioSemo);
        // Only Slide1 and Next1 start visible. The labels and buttons are made at the root, so
        // each one is hidden on its own.
        foreach (GameObject hidden in new[] { tutorial.slide2, tutorial.slide3, tutorial.slide4, tutorial.button2, tutorial.button3, tutorial.button4 })
        {
            hidden.SetActive(false);
        }
    }

    /// <summary>Each pair's players start on the left and right, with a spawn position and a basket ahead:
    /// P1 (-10, -5), Spawn1 (0, -5), BasketA (10, -5), P2 (20, -5); MP1 (-10, 5), Spawn2 (0, 5), BasketB (10, 5),
    /// MP2 (20, 5).</summary>
    static void GameScene()
    {
        // The audio handler is made first, so its Awake, which fills AudioHandler.Instance, runs
        // before the other scripts' Awake, since behaviours are woken in creation order.
        GameObject sound = Make("AudioHandler");
        AudioHandler audioHandler = sound.AddComponent<AudioHandler>();
        Set(audioHandler, "audioSource", sound.AddComponent<AudioSource>());
        foreach (string clip in new[] { "timeUp", "footsteps", "bump", "pickUp", "itemDropped", "fumble", "comboUp", "losingPoints" })
        {
            // Each clip is named after its field, so AudioSource.PlayOneShot prints, for example,
            // "sound: pickUp".
            Set(audioHandler, clip, new AudioClip { name = clip });
        }

        // Prefabs sit under an inactive holder, so they run nothing until Instantiate copies them into the scene.
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        CollectibleSpriteFactory factory = Make("CollectibleSpriteFactory").AddComponent<CollectibleSpriteFactory>();
        factory.collectiblesRandomList = new System.Collections.Generic.List<GameObject>();
        // These are three spawnable prefabs with spawn rates 3, 1 and 0. Only Noce and Mela get a
        // held sprite below, worth scores 1 and 2; MelaDorata gets none.
        Set(factory, "collectibles", new[] { Spawnable(CollectibleType.Noce, 3), Spawnable(CollectibleType.Mela, 1), Spawnable(CollectibleType.MelaDorata, 0) });
        Set(factory, "sprites", new[] { HeldSprite(CollectibleType.Noce, 1), HeldSprite(CollectibleType.Mela, 2) });
        CollectibleSpawner spawner = Make("CollectibleSpawner").AddComponent<CollectibleSpawner>();
        Set(spawner, "positions", new[] { SpawnPosition("Spawn1", -5f), SpawnPosition("Spawn2", 5f) });

        AddBasket("BasketA", -5f, CollectibleType.FruttaSecca, CollectibleType.Noce, CollectibleType.Castagna, CollectibleType.Arachide);
        AddBasket("BasketB", 5f, CollectibleType.FruttaFresca, CollectibleType.Mela, CollectibleType.Pera, CollectibleType.Albicocca);

        UIScorePresenter presenter = Make("UIScorePresenter").AddComponent<UIScorePresenter>();
        // One presenter holds both pairs' score labels, and ScoreHandler's two presenter fields
        // both point to it.
        Set(presenter, "scoreTextP1", Label("ScoreG1", "0"));
        Set(presenter, "scoreTextP2", Label("ScoreG2", "0"));
        ScoreHandler scoreHandler = Make("ScoreHandler").AddComponent<ScoreHandler>();
        Set(scoreHandler, "scorePresenterP1", presenter);
        Set(scoreHandler, "scorePresenterP2", presenter);

        // Pair G1 is P1 and P2 on the lower row and shares one combo bar; pair G2 is MP1 and MP2
        // on the upper row and shares the other.
        UIBasketComboBar comboG1 = ComboBar("G1"), comboG2 = ComboBar("G2");
        AddPlayer("P1", PlayerInput.Player1, -10f, -5f, comboG1);
        AddPlayer("P2", PlayerInput.Player2, 20f, -5f, comboG1);
        AddPlayer("MP1", PlayerInput.MPlayer1, -10f, 5f, comboG2);
        AddPlayer("MP2", PlayerInput.MPlayer2, 20f, 5f, comboG2);

        EndScreenMenu endScreen = Make("EndScreenMenu").AddComponent<EndScreenMenu>();
        GameObject endPanel = Make("EndPanel");
        Set(endScreen, "endPanel", endPanel);
        Set(endScreen, "finalScoreTextG1", Label("FinalScoreG1", "0", endPanel.transform));
        Set(endScreen, "finalScoreTextG2", Label("FinalScoreG2", "0", endPanel.transform));
        Set(endScreen, "mainMenuButton", Button("MainMenuButton", endScreen.BackToMainMenu, endPanel.transform));
        endPanel.SetActive(false);
        Timer timer = Make("Timer").AddComponent<Timer>();
        Set(timer, "timerText", Label("TimerText", "120"));
        // The UnityEvent a scene file would serialize is built in code, with ShowEndPanel as its
        // one listener, and Timer keeps it in its private onTimeEnd field.
        var onTimeEnd = new UnityEvent();
        onTimeEnd.AddListener(endScreen.ShowEndPanel);
        Set(timer, "onTimeEnd", onTimeEnd);

        PauseMenu pauseMenu = Make("PauseMenu").AddComponent<PauseMenu>();
        GameObject pausePanel = Make("PausePanel");
        Set(pauseMenu, "pausePanel", pausePanel);
        Set(pauseMenu, "resumeButton", Button("Resume", pauseMenu.DisablePauseMenu, pausePanel.transform));
        pausePanel.SetActive(false);

        SpawnRate Spawnable(CollectibleType type, int rate)
        {
            // Prefabs are children of the inactive holder. Instantiate copies the prefab's own
            // active flag, which is true, and gives no parent, so a clone is active in the scene.
            Collectible collectible = Make(type.ToString(), prefabs.transform).AddComponent<Collectible>();
            collectible.collectibleType = type;
            return new SpawnRate { collectible = collectible.gameObject, spawnRate = rate };
        }

        GameObject HeldSprite(CollectibleType type, int score)
        {
            CollectibleSprites sprite = Make("Held" + type, prefabs.transform).AddComponent<CollectibleSprites>();
            sprite.collectibleType = type;
            sprite.score = score;
            return sprite.gameObject;
        }

        CollectibleSpawnPosition SpawnPosition(string name, float y)
        {
            GameObject position = Make(name, null, 0f, y);
            position.tag = "Collectible";
            // A spawn position is a trigger circle of radius 1 tagged Collectible. A player
            // (radius 0.5) overlaps it when their centres are under 1.5 apart, and while they
            // overlap both get OnTriggerStay2D every frame.
            Collider(position, 1f, true);
            return position.AddComponent<CollectibleSpawnPosition>();
        }

        void AddBasket(string name, float y, params CollectibleType[] accepted)
        {
            GameObject basketObject = Make(name, null, 10f, y);
            basketObject.tag = "Basket";
            // A basket is a trigger circle of radius 1 at x 10, so on the same row a player
            // reaches it once past x 8.5.
            Collider(basketObject, 1f, true);
            Basket basket = basketObject.AddComponent<Basket>();
            basket.collectibleType = accepted;
            // Program prints the basket as "particles" only while this system plays, which lasts
            // one second of scaled time by default.
            Set(basket, "particles", basketObject.AddComponent<ParticleSystem>());
        }

        UIBasketComboBar ComboBar(string pair)
        {
            UIBasketComboBar bar = Make("Combo" + pair).AddComponent<UIBasketComboBar>();
            // The bar's comboBar field points at the bar itself, and its Text sits on the same
            // object, so Program prints the bar's object by that text.
            Set(bar, "comboBar", bar);
            Set(bar, "comboText", bar.gameObject.AddComponent<Text>());
            Image fill = Make("ComboFill" + pair, bar.transform).AddComponent<Image>();
            // The fill starts empty, so Program shows "fill 0.00" for it.
            fill.fillAmount = 0f;
            Set(bar, "image", fill);
            Set(bar, "background", Make("ComboBackground" + pair, bar.transform).AddComponent<Image>());
            Set(bar, "multipliers", new[] { new Multiplier { multiplier = 1f, duration = 3f }, new Multiplier { multiplier = 2f, duration = 3f }, new Multiplier { multiplier = 3f, duration = 2f } });
            Set(bar, "negMultiplier", -1f);
            return bar;
        }

        void AddPlayer(string name, PlayerInput input, float x, float y, UIBasketComboBar comboBar)
        {
            GameObject player = Make(name, null, x, y);
            player.tag = "Player";
            // The body makes the player a solid mover. Two players' 0.5 colliders touch when they
            // are under 1 apart, and both get OnCollisionEnter2D once, on the frame they first
            // overlap.
            player.AddComponent<Rigidbody2D>();
            Collider(player, 0.5f, false);
            player.AddComponent<Animator>();
            Movement movement = player.AddComponent<Movement>();
            movement.player = input;
            Set(movement, "fumbleKnockback", 5f);
            // Four fumble chances, one more than maxCollectibles.
            Set(movement, "fumbleChance", new[] { 0, 30, 60, 100 });
            Pickup pickup = player.AddComponent<Pickup>();
            Set(pickup, "maxCollectibles", 3);
            // One slot per collectible, at 1, 1.5 and 2 above the player; as children the slots
            // follow it, and all three share the name NAMESlot.
            Set(pickup, "collectedPositions", new[] { 1f, 1.5f, 2f }.Select(above => Make(name + "Slot", player.transform, x, y + above).transform).ToArray());
            Set(pickup, "comboBar", comboBar);
        }
    }
}
