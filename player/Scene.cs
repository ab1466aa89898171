/*
 * Builds the game's single scene in code before any script runs. Root makes top-level objects
 * inactive and queues them in switchOn; Child hangs objects under a parent with their own active
 * flag; Label, Img and Art add text, images and named blank sprites. Load wires every field the
 * scripts read, including the menus from BuildMenus, the characters from Character and Wardrobe,
 * and the passage template. Only at its end does Load switch the roots on, in creation order.
 * Objects under prefabs and the characters are never queued, so they stay inactive until a script
 * shows them, and Player's report reads the panels array and the child layouts made here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, built in code as Unity would load it: every object inactive while it is
/// wired, then switched on so that each script wakes with its fields set. Art and sound are blank
/// placeholders named after what they show.
/// </summary>
public static class Scene
{
    /// <summary>The panels and menus the scripts open and close, for the screen report.</summary>
    public static GameObject[] panels;

    /// <summary>
    /// Order matters: refs.bgs receives the sprites in this order, so inserting a name shifts the
    /// position of every later background.
    /// </summary>
    static readonly string[] backgrounds = { "TBEDROOM", "IROOM", "INNAHOUSE", "CLASSROOM", "CLASSROOM1", "CAFFE", "WAYSCHOOL", "BROOM", "DAY", "DRESSROOM", "LROOM", "NIGHT", "PARTY", "SCHOOL", "SMALL", "EXCURSION" };
    /// <summary>
    /// Holds the roots waiting to be switched on. It is recreated by each Load, so Root works only
    /// after Load has started.
    /// </summary>
    static List<GameObject> switchOn;
    /// <summary>
    /// Kept inactive and never queued, so templates under it (hats, the chapter holder, the
    /// passage) stay inactive in the hierarchy.
    /// </summary>
    static GameObject prefabs;

    /// <summary>Starts play in dataPath (Application.persistentDataPath) with chapters in the language folder en or ar.</summary>
    public static void Load(string dataPath, string language)
    {
        // Runs before any object is made; the assembly passed is the one holding the game's
        // scripts, the same one Player searches for type names.
        Engine.Load(dataPath, typeof(MainMenuScript).Assembly);
        switchOn = new List<GameObject>();

        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(-3, 0, -10);

        var audioObject = Root("AudioManager");
        var audio = audioObject.AddComponent<AudioManager>();
        audio.musicAsrc = audioObject.AddComponent<AudioSource>();
        audio.effectsAsrc = audioObject.AddComponent<AudioSource>();
        audio.passageAudioEffect = audioObject.AddComponent<AudioSource>();
        audio.talkingSrc = audioObject.AddComponent<AudioSource>();
        // Every public AudioClip field gets a blank clip named after the field. A new clip field
        // is therefore filled without any change here, and the report shows the field's name as
        // the sound.
        foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audio, new AudioClip { name = field.Name });
        }
        // The voice lists are arrays, which the loop above skips, so they are filled by hand.
        audio.talkingSnds = new[] { new AudioClip { name = "male voice 1" }, new AudioClip { name = "male voice 2" } };
        audio.talkingSndsFemale = new[] { new AudioClip { name = "female voice 1" }, new AudioClip { name = "female voice 2" } };

        Root("AdManager").AddComponent<AdManager>();
        Root("Purchaser").AddComponent<Purchaser>();
        // GameControl starts before MainMenuScript, whose reading of "musicOn" has the last word.
        var control = Root("GameControl").AddComponent<GameControl>();
        var canvas = Root("Canvas");
        var menu = canvas.AddComponent<MainMenuScript>();
        BuildMenus(menu, canvas);

        var chapters = Root("ChapterControl").AddComponent<ChapterControl>();
        chapters.chapterIcons = Enumerable.Range(1, 10).Select(i => Art("chapter " + i + " icon")).ToArray();
        // Prices are indexed by chapter id from 0: (id − 1) × 3 + 10 gives 7 for id 0, 10 for id
        // 1, 13 for id 2 and 34 for id 9.
        chapters.chapterPrices = Enumerable.Range(0, 10).Select(id => (id - 1) * 3 + 10).ToArray();
        // The same language string later picks which chapters the parser imports.
        chapters.lngFlag = language;

        var ads = Root("NativeADControl").AddComponent<NativeADControl>();
        ads._mainMenuAd = AdSlot("MainMenuAd", menu.SplashPanel);
        ads._settingsMenuAd = AdSlot("SettingsAd", menu.settingsMenu);
        ads._shopMenuAd = AdSlot("ShopAd", menu.ShopCanvas);
        // BuildMenus has already made the ten pages, so book[1] to book[9] are pages 2 to 10.
        var book = menu.chapterMenu.GetComponent<AutoFlip>().pages;
        // Chapter ad slots hang on the pages but name the whole chapter menu as their root object;
        // for example, ChaptersAd3 sits on Page4.
        var bookSlots = Enumerable.Range(1, 9).Select(i => AdSlot("ChaptersAd" + i, book[i], menu.chapterMenu)).ToArray();
        ads._chaptersMenuAd = bookSlots[0]; ads._chaptersMenuAd2 = bookSlots[1]; ads._chaptersMenuAd3 = bookSlots[2];
        ads._chaptersMenuAd4 = bookSlots[3]; ads._chaptersMenuAd5 = bookSlots[4]; ads._chaptersMenuAd6 = bookSlots[5];
        ads._chaptersMenuAd7 = bookSlots[6]; ads._chaptersMenuAd8 = bookSlots[7]; ads._chaptersMenuAd9 = bookSlots[8];

        // Made after BuildMenus but before Wardrobe and PassagePrefab, which put their templates
        // under it. It is not a Root, so it is never switched on.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var scenery = Root("Background");
        // The report names the scene after this renderer's sprite.
        scenery.AddComponent<SpriteRenderer>();
        var refs = scenery.AddComponent<RefScript>();
        refs.bgs = backgrounds.Select(Art).ToArray();
        refs.charIcons = new[] { "Inna", "Tommy", "Bob", "Lily", "Teacher" }.Select(n => Art(n + " phone icon")).ToArray();
        refs.leftCharPos = Child("LeftCharPos", scenery).transform;
        refs.leftCharPos.position = new Vector3(-5, 0, 0);
        refs.rightCharPos = Child("RightCharPos", scenery).transform;
        refs.rightCharPos.position = new Vector3(5, 0, 0);
        refs.blueThinking = Art("blue thinking bubble");
        refs.purpleThinking = Art("purple thinking bubble");
        refs.blueColor = new Color(0.2f, 0.4f, 1);
        refs.purpleColor = new Color(0.6f, 0.2f, 0.8f);
        refs.englishNames = new NameSet { Tommy = "Tommy", Inna = "Inna", Bob = "Bob", Lily = "Lily", Professor = "Professor" };
        refs.arabicNames = new NameSet { Tommy = "تومي", Inna = "إينا", Bob = "بوب", Lily = "ليلي", Professor = "الأستاذ" };
        refs.innaChar = Character("Inna");
        refs.tommyChar = Character("Tommy");
        refs.lilyChar = Character("Lily");
        refs.bobChar = Character("Bob");
        refs.professorChar = Character("Teacher");
        // Dress count, then model count: Inna has six dresses whose first four are models. The
        // others have four texture-only dresses, apart from Lily's exceptions inside Wardrobe.
        control.innaChange = Wardrobe(refs.innaChar, 6, 4);
        control.tommyChange = Wardrobe(refs.tommyChar, 4, 0);
        control.lilyChange = Wardrobe(refs.lilyChar, 4, 0);
        control.bobChange = Wardrobe(refs.bobChar, 4, 0);
        // Each changer names its character through one flag; Bob's sets none.
        control.innaChange.innaChoose = true;
        // Inna's mask starts hidden, and the report adds "mask" only while it is active.
        control.innaChange.maskObject = Child("Mask", refs.innaChar, false);
        control.tommyChange.tommyChoose = true;
        control.lilyChange.lilyChoose = true;
        control.lilyChange.transText = new Texture { name = "Lily see-through" };

        var parser = Root("JsonParser").AddComponent<JsonParserScript>();
        parser.chaptersToImport = language;
        // The chapter holder lives under prefabs, so its Canvas and ChapterScript stay inactive
        // there.
        parser.passageParent = Child("Chapter", prefabs);
        parser.passageParent.AddComponent<Canvas>();
        parser.passageParent.AddComponent<ChapterScript>();
        parser.passagePrefab = PassagePrefab();

        // GameControl points at the same panel objects that MainMenuScript holds, so both scripts
        // open and close one set.
        control.BookPanel = menu.chapterMenu;
        control.SettingsPanel = menu.settingsMenu;
        control.SplashPanel = menu.SplashPanel;
        control.heartsparticle = Child("HeartsParticle", menu.mainMenu, false);
        control.maleWardrobeColor = new Color(0.6f, 0.8f, 1);
        control.femaleWardrobeColor = new Color(1, 0.7f, 0.85f);
        control.RewardVideoBtn = Child("RewardVideoBtn", menu.SplashPanel, false);
        control.rewardFrame = Child("RewardFrame", menu.SplashPanel, false);
        control.RewardVideoBtnShop = Child("RewardVideoBtnShop", menu.ShopCanvas, false);
        // Unlike the other panels, this one is made active, so it is active in the hierarchy as
        // soon as the canvas is switched on, until a script hides it.
        control.changeRoom = Child("ChangeRoom", canvas);
        control.imagesToRecolor = new[] { Img("RoomBackground", control.changeRoom), Img("RoomFrame", control.changeRoom) };
        // Player finds these labels by name with transform.Find, so renaming them breaks the
        // wardrobe line of the report.
        var labels = new[] { "HatsLabel", "EyesLabel", "DressesLabel" }.Select(n => Label(n, control.changeRoom)).ToArray();
        foreach (var slot in new[] { "Hats", "Eyes", "Dresses" })
        {
            // Each swap control gets exactly one flag set (Hats isHair, Eyes isOutfit, Dresses
            // isDress), and all three share the same three labels.
            var swap = Child(slot, control.changeRoom).AddComponent<ChangeMenuItemSwap>();
            swap.isHair = slot == "Hats";
            swap.isOutfit = slot == "Eyes";
            swap.isDress = slot == "Dresses";
            swap.hairText = labels[0];
            swap.eyesText = labels[1];
            swap.clothesText = labels[2];
        }

        // Only these objects appear in the report's panel list, in this order.
        panels = new[] { menu.mainMenu, menu.SplashPanel, menu.chapterMenu, menu.settingsMenu, menu.gameMenu, menu.rateMenu, menu.optionsPanel,
            menu.ShopCanvas, menu.WatchedVideoPanel, menu.ChapterEnd, menu.SomethingWrong, menu.BuyChapterForHearts, menu.FacebookPanel,
            menu.DailyPanel, control.changeRoom, control.RewardVideoBtn, menu.twoHeartsFB, menu.finger, menu.SceneEff };
        // As the last step, every root wakes only now, after all fields are set, and in the order
        // Root was called. Moving this earlier would let scripts start with unset fields.
        foreach (var root in switchOn) root.SetActive(true);
    }

    static void BuildMenus(MainMenuScript menu, GameObject canvas)
    {
        menu.mainMenu = Child("MainMenu", canvas);
        menu.SplashPanel = Child("SplashPanel", menu.mainMenu);
        menu.twoHeartsFB = Child("TwoHeartsFB", menu.SplashPanel, false);
        menu.chapterMenu = Child("ChapterMenu", menu.mainMenu);
        var book = menu.chapterMenu.AddComponent<AutoFlip>();
        book.Mode = FlipMode.RightToLeft;
        // Ten pages are made, and only the first starts active.
        book.pages = Enumerable.Range(1, 10).Select(i => Child("Page" + i, menu.chapterMenu, i == 1)).ToArray();
        menu.chapterButtons = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            // Children are made in this order, giving indices Title 0, Icon 1, Lock 2, TimerFrame
            // 3, Timer 4, HeartIcon 5 and Price 6, which Player.Report reads by number.
            var button = Child("Chapter" + (i + 1), book.pages[i]);
            menu.chapterButtons[i] = button.AddComponent<Button>();
            // Only chapter 1 starts interactable and without its lock.
            menu.chapterButtons[i].interactable = i == 0;
            Label("Title", button, "Chapter " + (i + 1));
            Img("Icon", button);
            Child("Lock", button, i > 0);
            Child("TimerFrame", button, false);
            Label("Timer", button).gameObject.SetActive(false);
            Child("HeartIcon", button, false);
            Label("Price", button).gameObject.SetActive(false);
            // Chapter 1 has no Interstitial or Download object. For i from 1 to 9, the public
            // fields Interstitial1 to 9 and Download1 to 9 must exist on MainMenuScript, and their
            // objects go on page i + 1.
            if (i == 0) continue;
            typeof(MainMenuScript).GetField("Interstitial" + i).SetValue(menu, Child("Interstitial" + i, book.pages[i]));
            typeof(MainMenuScript).GetField("Download" + i).SetValue(menu, Child("Download" + i, book.pages[i]));
        }
        menu.finger = Child("Finger", menu.chapterMenu, false);
        menu.finger.AddComponent<Animator>();

        menu.settingsMenu = Child("SettingsMenu", canvas, false);
        var settings = menu.settingsMenu.AddComponent<SettingsMenuScript>();
        settings.musicImage = Img("MusicIcon", menu.settingsMenu);
        settings.musicOnSprite = Art("music on icon");
        settings.musicOffSprite = Art("music off icon");
        menu.gameMenu = Child("GameMenu", canvas, false);
        menu.rateMenu = Child("RateMenu", canvas, false);
        menu.optionsPanel = Child("OptionsPanel", canvas, false);
        menu.chapIconDisplay = Img("ChapterIcon", menu.optionsPanel);
        menu.ShopCanvas = Child("ShopCanvas", canvas, false);
        var shop = menu.ShopCanvas.AddComponent<PrikazijLocCenu>();
        // The five price labels Price1 to Price5 go to PrikazijLocCenu as their game objects, not
        // as their Text components.
        var prices = Enumerable.Range(1, 5).Select(i => Label("Price" + i, menu.ShopCanvas).gameObject).ToArray();
        shop.text1 = prices[0]; shop.text2 = prices[1]; shop.text3 = prices[2]; shop.text4 = prices[3]; shop.text5 = prices[4];
        menu.WatchedVideoPanel = Child("WatchedVideoPanel", canvas, false);
        menu.ChapterEnd = Child("ChapterEnd", canvas, false);
        menu.SomethingWrong = Child("SomethingWrong", canvas, false);
        menu.BuyChapterForHearts = Child("BuyChapterForHearts", canvas, false);
        menu.chapterPrice = Label("ChapterPrice", menu.BuyChapterForHearts);
        menu.buyChapterTimerDisplay = Label("Timer", menu.BuyChapterForHearts);
        menu.FacebookPanel = Child("FacebookPanel", canvas, false);
        menu.DailyPanel = Child("DailyPanel", canvas, false);
        menu.blackC = new Color(0.2f, 0.2f, 0.2f);
        menu.dailyRewButtons = new GameObject[7];
        // Each day's children are, in order, Number, Gift, Glow, Check and GiftBadge, so Check is
        // child 3, which the report reads; the day's own Image supplies the colour the report
        // checks.
        for (int i = 0; i < 7; i++)
        {
            var day = Img("Day" + (i + 1), menu.DailyPanel).gameObject;
            day.AddComponent<Animator>();
            Label("Number", day, "Day " + (i + 1));
            Child("Gift", day).AddComponent<Animator>();
            Child("Glow", day);
            Child("Check", day, false).AddComponent<Animator>();
            Child("GiftBadge", day, false);
            menu.dailyRewButtons[i] = day;
        }
        menu.particleHeart = Child("ParticleHeart", canvas, false);
        menu.pickUpHeart = Child("PickUpHeart", canvas, false);
        var heartSound = menu.pickUpHeart.AddComponent<soundAnim>();
        heartSound.AudSrc = menu.pickUpHeart.AddComponent<AudioSource>();
        heartSound.snd1 = new AudioClip { name = "heart pop" };
        heartSound.snd2 = new AudioClip { name = "heart sparkle" };
        heartSound.snd3 = new AudioClip { name = "heart whoosh" };
        heartSound.snd4 = new AudioClip { name = "heart chime" };
        menu.SceneEff = Child("SceneEff", canvas, false);
        menu.SceneEff.AddComponent<vibrateScr>();
        menu.checkimg = Img("CheckImg", canvas);
        // The hearts label sits directly on the canvas, and the report's first line prints its
        // text.
        menu.heartsText = Label("Hearts", canvas);
        menu.heartsText.gameObject.AddComponent<Animator>();
    }

    /// <summary>A character on its own object, hidden until a scene change shows it.</summary>
    static GameObject Character(string name)
    {
        var body = new GameObject(name);
        body.SetActive(false);
        // The character script gets the Animator on its own object.
        body.AddComponent<CharacterScript>().charAnimator = body.AddComponent<Animator>();
        return body;
    }

    /// <summary>The character's wardrobe: dresses (the first ones worn as models), eyes, hats and materials.</summary>
    static WardrobeChangeCharacter Wardrobe(GameObject body, int dresses, int models)
    {
        string name = body.name;
        var wardrobe = body.AddComponent<WardrobeChangeCharacter>();
        wardrobe.nameCharacter = name;
        wardrobe.mainMaterial = new Material { name = name + " body" };
        wardrobe.mainEye = new Material { name = name + " eyes" };
        bool lily = name == "Lily";
        for (int i = 0; i < dresses; i++)
        {
            // Inna's first four dresses and Lily's second and third are models worn on the body.
            bool model = i < models || (lily && (i == 1 || i == 2));
            // A model dress gets an inactive child of the body as its object and changeobject
            // false; the other dresses carry only a texture.
            wardrobe.changeItems.Add(new WardrobeChange
            {
                wardrobeTexture = new Texture { name = name + " dress " + (i + 1) },
                changeobject = !model,
                objectModel = model ? Child(name + " dress model " + (i + 1), body, false) : null,
            });
        }
        // Each character gets three eyes and three hats; the hat templates go under prefabs, so
        // they stay inactive.
        for (int i = 0; i < 3; i++)
        {
            wardrobe.changeEyesItem.Add(new EyeChange { wardrobeTexture = new Texture { name = name + " eyes " + (i + 1) } });
            wardrobe.changeHatItem.Add(new HatsChange { hatsPrefab = Child(name + " hat " + (i + 1), prefabs) });
        }
        // Head is where worn hats hang, and the report lists its children.
        wardrobe.hatParent = Child("Head", body);
        return wardrobe;
    }

    static GameObject PassagePrefab()
    {
        var passage = new GameObject("Passage", typeof(RectTransform));
        // Under prefabs the template stays inactive in the hierarchy.
        passage.transform.SetParent(prefabs.transform);
        passage.AddComponent<Image>();
        var script = passage.AddComponent<PassagScript>();
        script.charNameDisplay = Label("Name", passage);
        script.contentDisplay = Label("Content", passage);
        // Options start hidden, with three labels, Option0 to Option2, under them.
        script.optionsHolder = Child("Options", passage, false);
        script.options = Enumerable.Range(0, 3).Select(i => Label("Option" + i, script.optionsHolder)).ToArray();
        return passage;
    }

    static NativeADUnit AdSlot(string name, GameObject parent, GameObject menu = null)
    {
        var slot = Child(name, parent, false).AddComponent<NativeADUnit>();
        slot.nativeAdTexture = Img("Image", slot.gameObject);
        slot.headlineContent = Label("Headline", slot.gameObject);
        slot.callToActionContent = Label("CallToAction", slot.gameObject);
        // The root object is the menu when one is given, else the parent itself; the slot itself
        // starts hidden.
        slot.rootObject = menu ?? parent;
        return slot;
    }

    /// <summary>A top-level object, switched on once the whole scene is wired.</summary>
    static GameObject Root(string name)
    {
        // Every root starts inactive and is queued for Load's last step.
        var go = new GameObject(name);
        go.SetActive(false);
        switchOn.Add(go);
        return go;
    }

    /// <summary>
    /// The active flag is the object's own, so the object shows only when all its parents are
    /// active too.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Child(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, GameObject parent) { return Child(name, parent).AddComponent<Image>(); }

    /// <summary>
    /// A blank sprite with only a name, which is what the report prints for it.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }
}
