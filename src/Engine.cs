/*
 * Engine keeps game-wide state in static fields and sets up each scene as it loads. The first
 * instance survives scene loads and any later copy destroys itself; after each load SetupInstances
 * finds the player, camera sequence player, audio sources, menus and scene fader by name and
 * rebuilds the particle and coin pools. Update reads button flags that UpdateButtons stores and
 * routes them to the game menu, the quick menu or the active menu's focus, then fires the head of
 * the interaction queue if it triggers on collision. Static helpers pause, run event sequences,
 * manage the interaction queue and change money, energy and items in GameSystem.data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Engine : MonoBehaviour {

    /// <summary>
    /// The one surviving instance; Awake compares each new copy against it to decide whether to
    /// keep it.
    /// </summary>
    public static Engine engine;
	public static Camera camera;
    public Font dialogueFont;
    
    public static bool isInDialogue;
    public static bool proceed;
    public static bool fast;

    public static GameObject player;
	public static ArminBehaviour armin;
    public static ArminPrompt arminPrompt;
    /// <summary>
    /// Life components registered through AddToAlives; Unban forwards a collider to each of them.
    /// </summary>
    private static List<Life> alives;

    public static AudioSource SFXSource1;
    public static AudioSource SFXSource2;
    public static AudioSource musicSource;
    public GameObject globalAudio;

    public static float standardHitStop = 0.1f;


    private Sprite fadeSprite;

    /// <summary>
    /// Maps an item name to its sprite and is filled once in Start. SetupItemSequence indexes it
    /// directly, so an item whose name has no entry throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, Sprite> itemSpriteLookup;

    // Particle pool
    private List<GameObject> particlePool;
    public GameObject particleContainer;
    private PhysicsMaterial2D particleMaterial;
    private Texture2D particleTexture;
    /// <summary>
    /// Counts every particle handed out and is never wrapped. Taken modulo the pool size it picks
    /// the next particle, so with 2000 particles the 2001st request reuses the first even if that
    /// particle is still in flight.
    /// </summary>
    private int instantiatedParticlesCount;

    // Coin pool
    public GameObject coinPrefab;
    private List<GameObject> coinPool;
    /// <summary>
    /// Coins are reused round-robin in the same way: with 50 coins the 51st drop reuses coin 0.
    /// </summary>
    private int instantiatedCoinsCount;
    public GameObject coinContainer;

	public static SequencePlayer systemSequencePlayer;

    public static bool sequenceIsPlaying;
    /// <summary>
    /// The Item_Get asset is loaded once and edited in place: SetupItemSequence rewrites the
    /// dialogue of its events 4 and 5, so the asset needs at least six events.
    /// </summary>
    private static EventSequence s_itemGet;

	private static Fader sceneFader;

	/// <summary>
	/// FIFO of interactables in reach. Its length decides when the player's prompt is lit, and
	/// SetupInstances replaces it on every scene load.
	/// </summary>
	private static Queue<Interactable> interactables;

    /// <summary>
    /// Name of the object the player is placed at during the next SetupInstances; while null, the
    /// scene's own positions are kept.
    /// </summary>
    public static string spawnDoor;
    private GameObject spawn;

	private static GameObject menuComponents;

    private MenuController gameMenu;
    private static MenuController gameOverMenu;
    public static MenuController activeMenu;
    public static QuickMenu quickMenu;

    /// <summary>
    /// Set by BackToTitle so that OnSceneLoaded skips setup when the title scene loads.
    /// </summary>
    private bool destroyMe;

    /// <summary>
    /// Input flags stored by UpdateButtons and read in the next Update. Update uses lb and rb as
    /// held state, keeping the quick menu open while rb is true, and sends lbd and rbd to menus as
    /// bumper presses.
    /// </summary>
    private static bool up;
    private static bool down;
    private static bool left;
    private static bool right;
    private static bool a;
    private static bool b;
    private static bool lb;
    private static bool rb;
    private static bool lbd;
    private static bool rbd;

    /// <summary>
    /// Which bumper a menu last got: false after the left one, true after the right; reset to true
    /// on each scene setup.
    /// </summary>
    public static bool lastBumper;

    public static bool fixedFrameTicker;
    public static float timeAtLastTick;
    public static int fixedFrameCount;

    public delegate void QueuedFunction();
    public delegate bool QueuedCondition();

    /// <summary>
    /// Runs after every scene load once Start has subscribed it. Scenes after the first are set up
    /// here rather than in Start.
    /// </summary>
    void OnSceneLoaded (Scene s, LoadSceneMode m) {
        if (!destroyMe) {
            SetupInstances();
        }
    }

    void OnDestroy () {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Only the first Engine is kept: it is marked DontDestroyOnLoad and looks up the camera, the
    /// player and a fresh alives list. A copy that loads with a later scene destroys its own
    /// GameObject.
    /// </summary>
    void Awake() {

        if (engine == null) {
            DontDestroyOnLoad(gameObject);
            engine = this;

            camera = GameObject.Find("Main Camera").GetComponent<Camera>();
            player = GameObject.Find ("Armin");

            alives = new List<Life>();

        } else if (engine != this) {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 120;

        // Start runs once on the surviving instance, so this handler is added only once and later
        // scenes are set up from here; OnDestroy takes it off again.
        SceneManager.sceneLoaded += OnSceneLoaded;

       // Dictionary.Add throws ArgumentException if two item assets share an itemName.
       itemSpriteLookup = new Dictionary<string, Sprite>();
        Insignia.Item[] items = Resources.LoadAll<Insignia.Item>("Items");
        foreach (Insignia.Item item in items) {
            itemSpriteLookup.Add(item.itemName, item.sprite);
        }

        isInDialogue = false;
        fast = false;
        proceed = false;

        // Point filtering samples the font texture without smoothing.
        dialogueFont.material.mainTexture.filterMode = FilterMode.Point;

        s_itemGet = Resources.Load("Sequences/Item_Get") as EventSequence;

        SetupInstances();

    }

    /// <summary>
    /// The order of steps matters. The sequence player and player references must exist before
    /// UpdateHUD, the fader is prepared near the end, and the interaction queue is replaced last,
    /// which drops any entries left from the previous scene.
    /// </summary>
    void SetupInstances() {

        systemSequencePlayer = camera.GetComponent<SequencePlayer>();
        // Start is called directly here so the sequence player is ready before anything below uses
        // it.
        systemSequencePlayer.Start();


        player = GameObject.Find("Armin");
        armin = player.GetComponent<ArminBehaviour>();
        arminPrompt = player.GetComponentInChildren<ArminPrompt>();

        lastBumper = true;

        // Refills health and energy to maximums computed from the orb counts.
        UpdateHUD();

        SFXSource1 = GameObject.Find("SFX").GetComponent<AudioSource>();
        SFXSource2 = GameObject.Find("SFX 2").GetComponent<AudioSource>();
        musicSource = GameObject.Find("Music").GetComponent<AudioSource>();

        // Every particle sprite is cut from this one 1x1 white texture.
        particleMaterial = new PhysicsMaterial2D();
        particleMaterial.bounciness = 0.2f;
        particleMaterial.friction = 0.5f;

        particleTexture = new Texture2D(1, 1);
        particleTexture.filterMode = FilterMode.Point;
        particleTexture.SetPixel(0, 0, Color.white);
        particleTexture.Apply();

        InstantiateParticlePool(2000);
        InstantiateCoinPool(50);

        gameMenu = GameObject.Find("Game Menu").GetComponent<MenuController>();
        gameOverMenu = GameObject.Find("Game Over Menu").GetComponent<MenuController>();
        quickMenu = GameObject.Find ("Quick Menu").GetComponent<QuickMenu>();

        menuComponents = GameObject.Find ("Menu Components");

        // The player is placed 0.32 units above the spawn object and the camera 2 units above it.
        // If no object has that name, neither moves.
        if(spawnDoor != null) {
            spawn = GameObject.Find(spawnDoor);
            if (spawn != null) {
                player.transform.position = spawn.transform.position + Vector3.up * 0.32f;
                Camera.main.transform.position = spawn.transform.position + Vector3.up * 2.0f;
            }
        }

        sceneFader = GameObject.Find("SceneFader").GetComponent<Fader>();
        // Setup makes the fader opaque and starts a fade-in, so each scene opens from a covered
        // screen.
        sceneFader.Setup();

        interactables = new Queue<Interactable>();
    }

    void Update() {
        // A right mouse click saves a screenshot to Screenshot.png.
        if (Input.GetMouseButtonDown(1)) {
            Debug.Log("AYY");
            ScreenCapture.CaptureScreenshot("Screenshot.png");
        }
        // There are three input states. While the player has control and no menu is open, Start or
        // the menu key opens the game menu, and holding rb without lb opens the quick menu.
        if (player.GetComponent<ArminBehaviour>().playerControl && activeMenu == null && !quickMenu.IsOpen()) {
            if(Input.GetButtonDown("Start") || Input.GetKeyDown(InputConfig.config.menuKey)) {
                gameMenu.OpenMenu();
            } else if (!lb && rb) {
                quickMenu.Open();
            }
        } else if (activeMenu != null || quickMenu.IsOpen()) {
            // While the quick menu is open, releasing rb closes it; otherwise left and right move
            // its choice and b uses it.
            if (quickMenu.IsOpen()) {
                if (!rb) {
                    quickMenu.Close();
                } else {
                    if (left) {
                        quickMenu.Left();
                    } else if (right) {
                        quickMenu.Right();
                    }

                    if (b) {
                        StartCoroutine(quickMenu.Use());
                    }
                }
            } else if ((Input.GetButtonDown("Start") || Input.GetKeyDown(InputConfig.config.menuKey)) && player.GetComponent<Life>().health > 0) {
                activeMenu.CloseMenu();
            } else if (b) {
                activeMenu.focus.Forward();
            } else if (a) {
                activeMenu.focus.Back();
            } else if (up) {
                activeMenu.focus.Up();
            } else if (down) {
                activeMenu.focus.Down();
            } else if (left) {
                activeMenu.focus.Left();
            } else if (right) {
                activeMenu.focus.Right();
            } else if (lbd) {
                lastBumper = false;
                activeMenu.focus.LeftBumper();
            } else if (rbd) {
                lastBumper = true;
                activeMenu.focus.RightBumper();
            }
        }

        // Only a head that triggers on collision fires here; any other entry waits for a
        // DequeueInteraction call.
        if(interactables.Count > 0) {
            if (interactables.Peek().IsTriggeredOnCollision()) {
                DequeueInteraction();
            }
        }
    }

    public static void ToggleMenuComponents(bool show) {
        if (show) {
            foreach (Transform child in menuComponents.transform) {
                child.gameObject.SetActive(true);
            }
        } else {
            foreach (Transform child in menuComponents.transform) {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A timeScale of 0 halts scaled-time updates and physics. Unpause also hides the menu
    /// components and clears activeMenu.
    /// </summary>
    public static void Pause() {
        Time.timeScale = 0;
        armin.playerControl = false;
    }

    public static void Unpause() {
        Engine.ToggleMenuComponents(false);
        activeMenu = null;
        Time.timeScale = 1;
        armin.playerControl = true;
    }

    /// <summary>
    /// Must be run with StartCoroutine. It waits one second, then plays the game-over clip once and
    /// opens the game-over menu.
    /// </summary>
    public static IEnumerator GameOver() {
        yield return new WaitForSeconds(1.0f);
        musicSource.clip = Resources.Load("Music/Game Over") as AudioClip;
        musicSource.PlayOneShot(musicSource.clip);
        gameOverMenu.OpenMenu();
    }

    public void SaveFromUIMenu() {
        GameSystem.SaveGame();
    }

    public void LoadFromUIMenu() {
        GameSystem.LoadGame();
    }

    public void QuitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Destroy takes effect later in the frame, so destroyMe is set before the title scene loads
    /// and OnSceneLoaded then skips setup.
    /// </summary>
    public void BackToTitle() {
        Destroy(transform.gameObject);
        destroyMe = true;
        SceneManager.LoadScene("00_Title");
    }

    /// <summary>
    /// The fader's sorting order is raised to 100 so it draws above lower orders on its layer.
    /// FadeScene sets the order to 0 instead.
    /// </summary>
    public static void FadeOut(bool overRide) {
        sceneFader.FadeOut(overRide);
        GameObject.Find("SceneFader").GetComponent<SpriteRenderer>().sortingOrder = 100;
    }

    public static void Dim(bool overRide) {
		sceneFader.Dim(overRide);
	}

    public static void Dim(string s, int i, float amount, bool overRide) {
        sceneFader.Dim(s, i, amount, overRide);
    }

    public static void FadeIn(bool overRide) {
        sceneFader.FadeIn(overRide);
        GameObject.Find("SceneFader").GetComponent<SpriteRenderer>().sortingOrder = 100;
    }

    /// <summary>
    /// The menu dims over 0.1 s with the override forced. FadeInFromMenu sets the duration back to
    /// 0.5 s before fading in.
    /// </summary>
    public static void DimToMenu(bool overRide) {
        GameObject.Find("MenuFader").GetComponent<Fader>().fade.duration = 0.1f;
        GameObject.Find("MenuFader").GetComponent<Fader>().Dim(true);
    }

    public static void FadeInFromMenu(bool overRide) {
        GameObject.Find("MenuFader").GetComponent<Fader>().fade.duration = 0.5f;
        GameObject.Find("MenuFader").GetComponent<Fader>().FadeIn(overRide);
        GameObject.Find("MenuFader").GetComponent<SpriteRenderer>().sortingOrder = 100;
    }

    private void FadeScene() {
        sceneFader.FadeOut(true);
        GameObject.Find("SceneFader").GetComponent<SpriteRenderer>().sortingOrder = 0;
    }

    private void DimScene() {
        sceneFader.Dim(true);
    }

    private void FadeInScene() {
        sceneFader.FadeIn(true);
    }

    public static void PlaySequence(EventSequence sequence) {
        systemSequencePlayer.BeginSequence(sequence);
    }

	/// <summary>
	/// Takes control away from the player and stops the camera rendering the Triggers layer.
	/// EndSequence sets the mask back to -1, which renders every layer.
	/// </summary>
	public static void BeginSequence() {
        sequenceIsPlaying = true;
        armin.playerControl = false;
        Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("Triggers"));
        armin.Idle();
	}

    public static void EndSequence() {
        sequenceIsPlaying = false;
        armin.playerControl = true;
        armin.acting = false;
        armin.SetItemVisibility(false);
        Camera.main.cullingMask = -1;
    }

    /// <summary>
    /// The article comes from the first letter: "Apple" gives "It's an Apple!" and "Mushroom" gives
    /// "It's a Mushroom!". An empty itemName throws IndexOutOfRangeException.
    /// </summary>
    public static void SetupItemSequence(Insignia.ItemData item) {
        
        char first_letter = item.itemName.ToCharArray()[0];
        if(first_letter.Equals('a') || first_letter.Equals('e') || first_letter.Equals('i') || first_letter.Equals('o') || first_letter.Equals('u') ||
           first_letter.Equals('A') || first_letter.Equals('E') || first_letter.Equals('I') || first_letter.Equals('O') || first_letter.Equals('U')) {
            s_itemGet.events[4].dialogue = "It's an " + item.itemName + "!";
        } else {
            s_itemGet.events[4].dialogue = "It's a " + item.itemName + "!";
        }
        s_itemGet.events[5].dialogue = item.description;
        Engine.armin.SetItem(Engine.itemSpriteLookup[item.itemName]);
        Engine.armin.itemGet = false;
        Engine.armin.SetItemVisibility(true);
        // In mid-air the sequence isn't started. It is handed to the player as a delegate paired
        // with IsGrounded, to be played once that condition holds.
        if(Engine.armin.IsGrounded()) {
            PlaySequence(s_itemGet);
        } else {
            Engine.armin.SetConditionalDelegate(PlayItemSequence, Engine.armin.IsGrounded);
        }
    }

    /// <summary>
    /// Callback form of playing Item_Get, used for the deferred case above.
    /// </summary>
    public static void PlayItemSequence() {
        PlaySequence(s_itemGet);
    }

	public static void SetProceed(bool p) {
		proceed = p;
	}

	public static bool DoProceed() {
		return proceed;
    }

    /// <summary>
    /// The prompt lights only for the first entry, and not when that entry's exact type is Prompt
    /// or Interest. SetType gets whether that entry is a Door. Duplicates are not rejected, so
    /// callers can use IsInQueue first.
    /// </summary>
    public static void QueueInteraction(Interactable inter) {

        if(interactables.Count == 0 && inter.GetType() != typeof(Prompt) && inter.GetType() != typeof(Interest)) {
            arminPrompt.SetLit(true);
            arminPrompt.SetType(inter.GetType() == typeof(Door));
        }

        interactables.Enqueue(inter);

    }

    public static bool IsInQueue(Interactable inter) {
        return interactables.Contains(inter);
    }

    /// <summary>
    /// Rebuilds the queue in order, leaving out every entry equal to inter, and unlights the prompt
    /// once nothing is left.
    /// </summary>
    public static void RemoveInteractionFromQueue(Interactable inter) {
        int count = interactables.Count;
        Queue<Interactable> new_queue = new Queue<Interactable>();
        for (int i = 0; i < count; i++) {
            Interactable next = interactables.Dequeue();
            if(next != inter) {
                new_queue.Enqueue(next);
            }
        }

        interactables = new_queue;

        if(interactables.Count == 0) {
            arminPrompt.SetLit(false);
        }
    }

    /// <summary>
    /// Triggers and removes the head. On an empty queue nothing is triggered, but the prompt is
    /// still unlit.
    /// </summary>
    public static void DequeueInteraction() {

        if(interactables.Count > 0) {
            interactables.Dequeue().Trigger();
        }
        
        if (interactables.Count == 0) {
            arminPrompt.SetLit(false);
        }
    }

    public static void AddToAlives(Life l) {
        alives.Add(l);
    }

    public static void RemoveFromAlives(Life l) {
        alives.Remove(l);
    }

    public static void Unban(Collider2D col) {
        foreach (Life l in alives) {
            l.Unban(col);
        }
    }

    /// <summary>
    /// Pooled coins are parked at (-1000, -1000), inactive, under a CoinContainer object until
    /// DropCoins hands them out.
    /// </summary>
    private void InstantiateCoinPool(int total) {

        coinPool = new List<GameObject>();
        coinContainer = new GameObject();
        coinContainer.name = "CoinContainer";

        for (int i = 0; i < total; i++) {
            GameObject g = Instantiate<GameObject>(coinPrefab);
            g.name = "Coin";
            g.transform.SetParent(coinContainer.transform);
            g.transform.position = new Vector2(-1000, -1000);
            g.SetActive(false);
            coinPool.Add(g);
        }
    }

    public void DropCoins(GameObject g, int count) {
        for (int i = 0; i < count; i++) {
            Vector3 pos = g.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
            Vector3 v = g.GetComponent<Rigidbody2D>().velocity;
            // The velocity's sign is flipped and scaled, so coins fly away from the source's
            // horizontal motion. For velocity x = 3, 3 / 3.0001 ≈ 1, giving x between -0.4 and
            // -0.8. The 0.0001 avoids dividing by zero and gives x = 0 for a still source.
            v.x = -(v.x / (Mathf.Abs(v.x) + 0.0001f)) * Random.Range(0.4f, 0.8f);
            v.y = Random.Range(0.8f, 1.5f);
            coinPool[instantiatedCoinsCount % coinPool.Count].GetComponent<Coin>().Initialise(pos, v);
            instantiatedCoinsCount++;
        }
    }

    public void DropGeneric(GameObject g, GameObject item, float rate) {
        DropGeneric(g, item, rate, Vector2.zero);
    }

    public void DropGeneric(GameObject g, GameObject item, float rate, Vector2 v) {
        DropGeneric(g, item, rate, v, false);
    }

    /// <summary>
    /// rate is the chance of the item appearing: 0.25 drops it on about a quarter of calls, and 0
    /// or less never drops it. With exact, the item appears at g's position with velocity v.
    /// Otherwise it gets up to 0.1 of positional jitter and an upward velocity of 0.8 to 1.5 plus
    /// v; its horizontal velocity comes out as v.x.
    /// </summary>
    public void DropGeneric(GameObject g, GameObject item, float rate, Vector2 v, bool exact) {
        if(Random.Range(0.0f, 1.0f) < rate) {
            item.SetActive(true);
            item.transform.SetParent(null);

            if (exact) {
                item.transform.position = g.transform.position;
                item.GetComponent<Rigidbody2D>().velocity = v;
            } else {
                item.transform.position = g.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
                Vector2 iv = new Vector2();
                iv.x = -(iv.x / (Mathf.Abs(iv.x) + 0.0001f)) * Random.Range(0.4f, 0.8f);
                iv.y = Random.Range(0.8f, 1.5f);
                iv += v;
                item.GetComponent<Rigidbody2D>().velocity = iv;
            }
        }
    }

    /// <summary>
    /// Each particle gets a Rigidbody2D with light gravity and a child sprite. Even indices use 25
    /// pixels per unit on Foreground1, making them 0.04 units across; odd indices use 50 pixels per
    /// unit on Foreground2, making them 0.02 units. EnergyParticle receives the renderer and body
    /// references directly.
    /// </summary>
    private void InstantiateParticlePool(int total) {

        instantiatedParticlesCount = 0;
        particlePool = new List<GameObject>();
        particleContainer = new GameObject();
        particleContainer.name = "ParticleContainer";

        for (int i = 0; i < total; i++) {
            GameObject g = new GameObject();
            g.name = "EnergyParticle";
            g.transform.SetParent(particleContainer.transform);
            g.transform.position = new Vector2(-1000, -1000);
            g.layer = LayerMask.NameToLayer("Particle");

            g.AddComponent<EnergyParticle>();
            g.AddComponent<Rigidbody2D>();
            g.GetComponent<Rigidbody2D>().gravityScale = 0.04f;
            g.GetComponent<Rigidbody2D>().freezeRotation = true;

            g.SetActive(false);

            GameObject sprite = new GameObject();
            sprite.name = "Sprite";
            sprite.AddComponent<SpriteRenderer>();

            if (i % 2 == 0) {
                sprite.GetComponent<SpriteRenderer>().sprite = Sprite.Create(particleTexture, new Rect(0.0f, 0.0f, 1, 1), new Vector2(0.0f, 0.0f), 25.0f);
                sprite.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground1";
            } else {
                sprite.GetComponent<SpriteRenderer>().sprite = Sprite.Create(particleTexture, new Rect(0.0f, 0.0f, 1, 1), new Vector2(0.0f, 0.0f), 50.0f);
                sprite.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground2";
            }

            sprite.transform.SetParent(g.transform, false);

            EnergyParticle ep = g.GetComponent<EnergyParticle>();
            ep.sr = sprite.GetComponent<SpriteRenderer>();
            ep.body = g.GetComponent<Rigidbody2D>();

            particlePool.Add(g);
        }
    }

    /// <summary>
    /// Turns g's "Sprite" child texture into particles at half resolution. A 32x32 texture gives
    /// 16x16 samples, each reading pixel (2x, 2y), and each sample with alpha above 0.6 becomes a
    /// particle. Particles are spaced 0.02 units apart, starting 0.16 units left of and below g's
    /// centre for that size. g must have a Rigidbody2D. While it is still, its normalized velocity
    /// is zero and only the random part moves the particles.
    /// </summary>
    public void ExplodeIntoScene(GameObject g, int energyYield) {
        float pixel_size = 0.5f;

        Texture2D sourceTex = Helpers.GetTextureFromSprite(g.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite, false);

        Vector3 center = g.transform.position;
        Vector3 size = new Vector3(sourceTex.width * 0.5f, sourceTex.height * 0.5f);
        Vector3 offset = g.GetComponentInChildren<SpriteRenderer>().sprite.pivot;

        List<EnergyParticle> effectBearers = new List<EnergyParticle>();

        for (int x = 0; x < (int)(sourceTex.width * pixel_size); x++) {
            for (int y = 0; y < (int)(sourceTex.height * pixel_size); y++) {
                if (sourceTex.GetPixel((int)(x / pixel_size), (int)(y / pixel_size)).a > 0.6f) {
                    Color c = sourceTex.GetPixel((int)(x / pixel_size), (int)(y / pixel_size));
                    Vector3 pos = new Vector3(center.x - size.x * 0.01f + x * 0.01f / pixel_size, center.y - size.y * 0.01f + y * 0.01f / pixel_size);
                    Vector3 effectPos = g.transform.position + new Vector3(0.0f, 1.0f);
                    Vector3 v;
                    // About one sample in seven, chosen by (x + y * width) % 7, carries energy and
                    // gets a wider sideways spread. Every particle gets an effect point one unit
                    // above g.
                    if ((x + y * sourceTex.width) % 7 == 0) {
                        effectBearers.Add(particlePool[instantiatedParticlesCount % particlePool.Count].GetComponent<EnergyParticle>());
                        v = (g.GetComponent<Rigidbody2D>().velocity.normalized + new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(0.1f, 0.3f)));
                    } else {
                        v = (g.GetComponent<Rigidbody2D>().velocity.normalized * 1.0f + new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(0.3f, 0.7f)));
                    }
                    particlePool[instantiatedParticlesCount % particlePool.Count].GetComponent<EnergyParticle>().Initialise(c, pos, v, effectPos);
                    instantiatedParticlesCount++;
                }
            }
        }

        // The yield is split evenly: energyYield 10 over 4 carriers gives 2.5 each. With no
        // carriers, the loop does nothing.
        for (int i = 0; i < effectBearers.Count; i++) {
            effectBearers[i].yield = (float)energyYield / (float)effectBearers.Count;
        }
    }

    // Respawn with delay
    public void Respawn(GameObject g, Vector2 position, float delay) {
        StartCoroutine(ActionRespawn(g, position, delay));
    }

    /// <summary>
    /// After the delay, the body is made Dynamic and moved before the object is activated.
    /// </summary>
    public IEnumerator ActionRespawn(GameObject g, Vector2 position, float delay) {
        yield return new WaitForSeconds(delay);
        g.transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        g.transform.position = position;
        g.SetActive(true);
    }

    /// <summary>
    /// A collider counts as the player if it is named "Armin", its parent is named "Armin", or it
    /// is on the PlayerPhysics layer.
    /// </summary>
    public static bool IsArmin(Collider2D col) {
        if (col.name.Equals("Armin")) {
            return true;
        }
        if (col.transform.parent != null && col.transform.parent.name.Equals("Armin")) {
            return true;
        }
        if (col.gameObject.layer == LayerMask.NameToLayer("PlayerPhysics")) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// totalMoney only ever grows here. RemoveMoney lowers money alone and clamps it at zero, so
    /// money 5 minus 8 gives 0.
    /// </summary>
    public static void AddMoney(int sum) {
		GameSystem.data.money += sum;
        GameSystem.data.totalMoney += sum;
	}

	public static void RemoveMoney(int sum) {
		GameSystem.data.money -= sum;
		if (GameSystem.data.money < 0) {
			GameSystem.data.money = 0;
		}
    }

    public static void AddEnergy(float sum) {
        GameSystem.data.totalEnergy += sum;
    }

	public static void AddItem(Insignia.ItemData item) {
		GameSystem.data.AddToInventory(item);
	}

	public static bool HasItem(Insignia.ItemData item) {
		return GameSystem.data.FindItem(item);
	}

    /// <summary>
    /// v_ and h_ gate the directions. With v_ true and the Vertical axis at 0.7, up is true; the
    /// configured keys count only on the frame they go down.
    /// </summary>
    public static void UpdateButtons(bool v_, bool h_, bool a_, bool b_, bool lb_, bool rb_, bool lbd_, bool rbd_) {
        a = a_;
        b = b_;
        lb = lb_;
        rb = rb_;
        lbd = lbd_;
        rbd = rbd_;
        up = v_ && (Input.GetAxisRaw("Vertical") > 0 || Input.GetKeyDown(InputConfig.config.upKey)) ? true : false;
        down = v_ && (Input.GetAxisRaw("Vertical") < 0 || Input.GetKeyDown(InputConfig.config.downKey)) ? true : false;
        left = h_ && (Input.GetAxisRaw("Horizontal") < 0 || Input.GetKeyDown(InputConfig.config.leftKey)) ? true : false;
        right = h_ && (Input.GetAxisRaw("Horizontal") > 0 || Input.GetKeyDown(InputConfig.config.rightKey)) ? true : false;
    }

    void UpdateHUD() {
        // Maximum health is 100 plus 30 per Health Orb (2 orbs give 160), and maximum energy is 30
        // plus 10 per Energy Orb. Both are then refilled to full.
        player.GetComponent<Life>().maxHealth = 100 + GameSystem.data.CountItem("Health Orb") * 30;
        player.GetComponent<Life>().health = player.GetComponent<Life>().maxHealth;
        player.GetComponent<Life>().maxEnergy = 30 + GameSystem.data.CountItem("Energy Orb") * 10;
        player.GetComponent<Life>().energy = player.GetComponent<Life>().maxEnergy;
        GameObject.Find("HUD").GetComponent<HUD>().Start();
    }

    public static void StartQuest(Quest q) {

    }

    public static void CompleteQuest(Quest q) {

    }

    /// <summary>
    /// Plays a sequence for the few items that need one, then clears newItem, so each new item is
    /// handled once whether or not it matched.
    /// </summary>
    private void CheckNewItem() {
        if (GameSystem.data.newItem != null) {
            if (GameSystem.data.newItem.itemName.Equals("Health Orb")) {
                EventSequence itemGet = Resources.Load("Sequences/Update_Health_Bar") as EventSequence;
                PlaySequence(itemGet);
            }
            if (GameSystem.data.newItem.itemName.Equals("Energy Orb")) {
                EventSequence itemGet = Resources.Load("Sequences/Update_Energy_Bar") as EventSequence;
                PlaySequence(itemGet);
            }
            if (GameSystem.data.newItem.itemName.Equals("Smith Syllabus")) {
                // The syllabus documents every design, so the forge can make them.
                foreach (Design d in GameSystem.sLib.allDesigns) {
                    GameSystem.data.designsDocumented[d.output.itemName] = Design.Status.Known;
                }
                EventSequence itemGet = Resources.Load("Sequences/Blank_Page") as EventSequence;
                PlaySequence(itemGet);
            }
            
            GameSystem.data.newItem = null;
        }
    }

    /// <summary>
    /// Restores health or energy according to the item's name; names not listed here have no
    /// effect.
    /// </summary>
    public static void UseItem(Insignia.ItemData item) {
        if (item.itemName.Equals("Apple")) {
            player.GetComponent<Life>().GiveHealth(60);
        }
        if (item.itemName.Equals("Mushroom")) {
            player.GetComponent<Life>().GiveHealth(30);
            player.GetComponent<Life>().GiveEnergy(30);
        }
        if (item.itemName.Equals("Chocolate Bar")) {
            player.GetComponent<Life>().GiveEnergy(40);
            player.GetComponent<Life>().GiveHealth(10);
        }
        if (item.itemName.Equals("Bread Loaf")) {
            player.GetComponent<Life>().GiveEnergy(100);
            player.GetComponent<Life>().GiveHealth(100);
        }
    }

    private void ReplenishArmin() {
        player.GetComponent<Life>().health = player.GetComponent<Life>().maxHealth;
    }

    /// <summary>
    /// Every SequencePlayer in the loaded scenes rechecks its sequences.
    /// </summary>
    public static void RefreshQuestPrompts() {
        SequencePlayer[] seqs = FindObjectsOfType<SequencePlayer>();
        for (int i = 0; i < seqs.Length; i++) {
            seqs[i].CheckSequences();
        }
    }
}
