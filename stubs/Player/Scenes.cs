// The host's scene table, standing in for the engine's scene files: the root objects of each scene and the game's
// classes on them, as the code reaches them (GameObject.Find("Canvas"), singletons, GetComponent on the same object).
// Serialized fields are then filled by the engine stand-in's blank-scene rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static void Build(string scene)
        {
            Root("Main Camera", "Camera").tag = "MainCamera";
            Root("EventSystem", "UnityEngine.EventSystems.EventSystem");
            switch (scene)
            {
                case "MainApp":
                    var data = Root("DataManager", "DataManager", "API_School", "SimpleJSON.API_Parent", "API_Child",
                        "API_Intelligence", "API_Concept", "API_Pet", "API_Item", "WelveLorScreenTimer",
                        "DynamicLink", "SpecialEventsManager", "ABCWorldAnalytics");
                    // Scene data: the blank session is a family's, not a school's.
                    UnityEngine.Host.SceneFields.Fill(data);
                    data.GetComponent<DataManager>().openUser.parent.accessLevel = "null";
                    var view = UI("ViewManager", "ViewManager");
                    UI("BannerCompanion", "UICompanionMessage", "AnimateScaleUpDown").transform.SetParent(view.transform, false);
                    UI("BannerNPC", "UINPCMessage", "AnimateScaleUpDown").transform.SetParent(view.transform, false);
                    // The Easter window (eggs redeemed for coins), closed until its button opens it.
                    var easter = UI("WindowsSeasonEaster", "UIWindowsSeasonEaster");
                    easter.transform.SetParent(view.transform, false);
                    easter.SetActive(false);
                    // The main HUD, kept with the ViewManager across scenes, and its back button (house icon in the
                    // world, arrow in the pet view).
                    var hud = UI("UIMain", "UIMain");
                    hud.transform.SetParent(view.transform, false);
                    UI("ButtonBack", "UIMainButtonBack").transform.SetParent(hud.transform, false);
                    // Its language buttons, one for each of the game's four languages.
                    foreach (var lang in new[] { DataManager.LANGUAGE.ES, DataManager.LANGUAGE.EN, DataManager.LANGUAGE.AR, DataManager.LANGUAGE.PT })
                    {
                        var button = UI("ButtonLang" + lang, "UIButtonLang").GetComponent<UIButtonLang>();
                        button.transform.SetParent(hud.transform, false);
                        button.uiMain = hud.GetComponent<UIMain>();
                        button.myLang = lang;
                    }
                    // The HUD's pet selector, a prefab kept in an inactive holder: its two avatars, the dog and the cat.
                    var hudPrefabs = new GameObject("Prefabs");
                    hudPrefabs.SetActive(false);
                    hudPrefabs.transform.SetParent(hud.transform, false);
                    var petSelector = Prefab(hudPrefabs, "ViewPetSelection", "UIPetSelectorView").GetComponent<UIPetSelectorView>();
                    UnityEngine.Host.SceneFields.FillLists(petSelector.gameObject, 2);
                    petSelector.selectors[1].petToRepresent = UIPetAvatarSelector.PET.pet_cat_1;
                    hud.GetComponent<UIMain>().prefabViewPetSelection = petSelector;
                    UnityEngine.Host.SceneFields.Fill(view);
                    // The HUD's passport book is the one the first visit's onboarding shows, with its stars; the time-limit advice starts hidden.
                    view.GetComponent<ViewManager>().uIMain.passportBookActivity.fromOnboarding = true;
                    Stars(view.GetComponent<ViewManager>().uIMain.passportBookActivity.gameObject);
                    view.GetComponent<ViewManager>().ActiveCanvasGroup(view.GetComponent<ViewManager>().uIWindowsTimeLimitAdvice.canvasWindowsTimeLimit, false);
                    // The passport window, its grid and the rows, banners and books it copies (inactive templates).
                    var passport = view.GetComponent<ViewManager>().contWindowsPassport.gameObject.AddComponent<UIPassportGrid>();
                    foreach (var (field, cls) in new[] { ("passportRowActivity", "UIPassportRowActivities"), ("passportRowStory", "UIPassportRowActivities"),
                        ("passportBanner", "UIPassportBannerTitle"), ("passportBookActivity", "UIPassportBookActivity"), ("passportBookStory", "UIPassportBookStory") })
                    {
                        var template = UI(field, cls);
                        template.transform.SetParent(passport.transform, false);
                        template.SetActive(false);
                        typeof(UIPassportGrid).GetField(field).SetValue(passport, template);
                        if (field.StartsWith("passportBook")) Stars(template);
                    }
                    // The pet catalog is the game's asset, not a blank one.
                    Root("ChildrenManager", "ChildrenManager").GetComponent<ChildrenManager>().petCatalog = Resources.Load<PetCatalog>(DataManager.PATH_PET_CATALOG);
                    Root("ActivityManager", "ActivityManager");
                    // The world's prefabs, blank art kept in an inactive holder as assets are: the resource lists hold the
                    // palette's tiles, each with a one-unit box collider (a basic tile, the start tile tagged as its name; a portal
                    // with the parts its script reads; the house that leads to the houses menu), the world manager its egg and coin.
                    var handler = Root("HandlerResources", "HandlerResources").GetComponent<HandlerResources>();
                    var prefabs = new GameObject("Prefabs");
                    prefabs.SetActive(false);
                    prefabs.transform.SetParent(handler.transform, false);
                    var worldManager = Root("WorldManager", "WorldManager").GetComponent<WorldManager>();
                    worldManager.egg = Prefab(prefabs, "egg", "TileEgg");
                    worldManager.coin = Prefab(prefabs, "coin", "TileCoin");
                    UnityEngine.Host.SceneFields.Fill(handler.gameObject);
                    var palette = Resources.Load<TilesOptions>(WorldAssistant.PATH_TILES_OPTIONS);
                    handler.basic.AddRange(palette.basic.Select(t => Prefab(prefabs, t.namePrefab, "TileBasic", "BoxCollider")));
                    handler.basic.Find(t => t.name == "LTBPOS").tag = "LTBPOS";
                    handler.portals.AddRange(palette.portal.Select(t => Prefab(prefabs, t.namePrefab, "TilePortals", "TilePortal", "BoxCollider")));
                    handler.house.AddRange(palette.house.Select(t => Prefab(prefabs, t.namePrefab, "TileHouse", "HouseGoToMenu", "BoxCollider")));
                    foreach (var tile in handler.basic.Concat(handler.portals).Concat(handler.house)) tile.layer = TilesLayer;
                    foreach (var portal in handler.portals.Select(p => p.GetComponent<TilePortal>()))
                    {
                        portal.iconPortal.AddComponent<ObjectLookAtCamera>();
                        foreach (var part in new[] { portal.iconPortal, portal.basePortal, portal.columnsPortal }) part.AddComponent<MeshRenderer>();
                    }
                    Root("AudioManager", "AudioManager");
                    Root("IAPManager", "IAPManager");
                    // The link listener's URL event is wired to the handler.
                    var link = Root("DeepLink", "BrideLor.DeepLink.DeepLinkListener", "DeepLinkHandler");
                    UnityEngine.Host.SceneFields.Fill(link);
                    link.GetComponent<BrideLor.DeepLink.DeepLinkListener>().urlOpenedEvent.AddListener(link.GetComponent<DeepLinkHandler>().ProcessDeepLink);
                    UI("Canvas", "MainApp", "VideoIntro");
                    // The buy-subscription window shows its two plans (monthly, yearly); its code input has the input look.
                    UnityEngine.Host.SceneFields.FillLists(view.GetComponent<ViewManager>().uIWindowsBuySubscription.gameObject, 2);
                    Plans(view.GetComponent<ViewManager>().uIWindowsBuySubscription.plansModeDH);
                    view.GetComponent<ViewManager>().uIWindowsBuySubscription.inputSerial.gameObject.AddComponent<UIInputField>();
                    // The parents' gate has four digits, as the sign-up gate.
                    UnityEngine.Host.SceneFields.FillLists(view.GetComponent<ViewManager>().uIParentsAccess.accessMatrix.gameObject, 4);
                    break;
                case "Loader":
                    UI("Canvas", "Loader", "LoadingCompanionManager");
                    break;
                case "Synchronization":
                    UI("Canvas", "Synchronization");
                    break;
                case "LoginSignUpAccount":
                    var canvas = UI("Canvas", "LsuManager", "LsuBar", "LsuCloud", "LsuCompanion", "LsuCountry",
                        "LsuFreeMode", "LsuInputs", "LsuKeyboard", "LsuLanguage", "LsuLogin", "LsuRegister",
                        "LsuSubscription", "LsuUiElements", "LsuUserData", "LsuView", "LsuStart", "LsuCampaign");
                    UI("Api", "LsuApiBaseItems", "LsuApiIntelligences", "LsuApiLanguage", "LsuApiLogin",
                        "LsuApiPassword", "LsuApiSchool", "LsuApiUser").transform.SetParent(canvas.transform, false);
                    // The screen's views, options and buttons: twelve blank ones in each list; the goal buttons no field points at.
                    Goals(canvas);
                    UnityEngine.Host.SceneFields.Fill(canvas);
                    UnityEngine.Host.SceneFields.FillLists(canvas, 12);
                    // Of them, two plans (monthly, yearly), the ages and the colours.
                    Plans(canvas.GetComponent<LsuSubscription>().plansModeDH);
                    Ages(canvas.GetComponent<LsuRegister>().ageOptions);
                    Colours(canvas.GetComponent<LsuRegister>().colorOptions);
                    UnityEngine.Host.SceneFields.FillLists(canvas.GetComponent<LsuUiElements>().uIPreviewActivities.gameObject, 6);
                    // Each preview column belongs to the previews it is listed in.
                    var previews = canvas.GetComponent<LsuUiElements>().uIPreviewActivities;
                    foreach (var column in previews.columns)
                    {
                        UnityEngine.Object.DestroyImmediate(column.mainScript.gameObject);
                        column.mainScript = previews;
                    }
                    // The language views offer the game's four languages, the native row the UI's; the code input has its input
                    // look; the gate has four digits.
                    var languages = canvas.GetComponent<LsuLanguage>();
                    foreach (var options in new[] { languages.languageOptionsNative, languages.languageOptionsExtra })
                    {
                        options.RemoveRange(4, options.Count - 4);
                        for (int i = 0; i < 4; i++) options[i].optionLang = (DataManager.LANGUAGE)(i + 1);
                        options.ForEach(o => o.primaryRow = options == languages.languageOptionsNative);
                    }
                    canvas.GetComponent<LsuSubscription>().inputSerial.gameObject.AddComponent<UIInputField>();
                    UnityEngine.Host.SceneFields.FillLists(canvas.GetComponent<LsuSubscription>().accessMatrix.gameObject, 4);
                    break;
                case "MenuHouses":
                    var houses = UI("Canvas", "UIMenuHouses", "UIMenuHousesSwipe", "DailyRewardsManager", "DailyRewardsTimer");
                    // The play button, the ten houses of the carousel and their texts.
                    UI("ButtonPlay", "UIMenuHousesButtonPlay").transform.SetParent(houses.transform, false);
                    UnityEngine.Host.SceneFields.Fill(houses);
                    UnityEngine.Host.SceneFields.FillLists(houses, 10);
                    // The daily reward window's six single-day cards.
                    var rewards = houses.GetComponent<DailyRewardsManager>().m_uICanvasDailyReward;
                    UnityEngine.Host.SceneFields.FillLists(rewards.gameObject, 6);
                    rewards.cardCompound.imgsChests.AddRange(new[] { new Sprite(), new Sprite() });
                    UnityEngine.Host.SceneFields.FillLists(rewards.cardCompound.gameObject, 3);
                    var menu = houses.GetComponent<UIMenuHouses>();
                    menu.idI18NClouds.AddRange(new[] { "ui_linguistic", "ui_logical", "ui_kinesthetic", "ui_naturalist", "ui_visual", "ui_musical", "ui_intrapersonal", "ui_interpersonal", "COMPANION", "ui_pet" });
                    menu.idI18NTextAdvices.AddRange(menu.idI18NClouds);
                    // The parents' area: six of each of its lists (age and colour options, the children's cards, the
                    // account tab's fields in their types' order).
                    UnityEngine.Host.SceneFields.FillLists(menu.parentsSection.gameObject, 6);
                    for (int i = 0; i < 6; i++) menu.parentsSection.accountFields[i].typeField = (UIAccountField.TypeAccountField)i;
                    Ages(menu.parentsSection.ageOptions);
                    Colours(menu.parentsSection.colorOptions);
                    Goals(menu.parentsSection.gameObject);
                    // The account tab's break-time option, its checkmark of type BREAK_TIME (the enum's first); the school window is the area's.
                    var breakTime = Prefab(menu.parentsSection.accountSection.gameObject, "BreakTime", "UIItemAccountExtended").GetComponent<UIItemAccountExtended>();
                    breakTime.typeItem = TYPE_FUCTION_ACCOUT.TIME_LIMIT;
                    breakTime.checkmark.AddComponent<UICheckmarkEnabled>();
                    UnityEngine.Host.SceneFields.Fill(breakTime.checkmark);
                    menu.parentsSection.uIWindowsCCL.uIParentsSection = menu.parentsSection;
                    ViewManager.instance.ActiveCanvasGroup(menu.parentsSection.canvasAccountHelpInfo, false);
                    // The child's companion in the menu has its body parts, as the world's.
                    menu.avatarProfileInMenu.gameObject.AddComponent<AvatarBodyParts>();
                    var swipe = houses.GetComponent<UIMenuHousesSwipe>();
                    swipe.intelligencesColor = Enumerable.Repeat(Color.white, 10).ToArray();
                    foreach (var house in swipe.housesContainer) house.AddComponent<UIMenuHousesContainer>();
                    UnityEngine.Host.SceneFields.Fill(houses);
                    break;
                case "World":
                case "WorldAR":
                case "Tutorial":
                    Root("World", "World", "LoadWord", "WorldCreator", "WorldAssistant", "HintSystemManager");
                    // The companion, tagged and with its collider: CompanionWorldCore finds its parts on its own object. A tap's ray
                    // meets the tiles' layer.
                    var companion = Root("Companion", "Rigidbody", "SphereCollider", "Speak", "AvatarBodyParts", "AvatarProfile", "CompanionBehavior", "CompanionWorldCore",
                        "CompanionWorldAnimation", "CompanionWorldAudio", "CompanionWorldAgent", "CompanionWorldStatuses",
                        "CompanionWorldTweens", "CompanionWorldInput", "CompanionWorldEvents", "CompanionWorldOnBoarding");
                    companion.tag = "COMPANION";
                    companion.GetComponent<CompanionWorldInput>().touchableMasks = 1 << TilesLayer;
                    // The orthographic camera follows the companion from above and behind it, looking down on the land.
                    var follow = GameObject.Find("Main Camera").AddComponent<CharCamera>();
                    follow.GetComponent<Camera>().orthographic = true;
                    follow.objectToFollow = companion;
                    follow.offsetCamera = new Vector3(0f, 10f, -5f);
                    follow.transform.rotation = Quaternion.LookRotation(-follow.offsetCamera);
                    UI("CanvasWorld", "UIWorldView");
                    break;
                case "NewActivityCompleted":
                    var done = UI("Canvas", "ActivityCompletedController", "NewActivityLevelCompleted");
                    // The celebrating companion and one sky.
                    UnityEngine.Host.SceneFields.Fill(done);
                    var finish = done.GetComponent<ActivityCompletedController>();
                    finish.companion.AddComponent<CompanionBehavior>();
                    GameObject.Find("Main Camera").AddComponent<Talteto.GradientSkyCamera>();
                    finish.gradients = new[] { new ActivityCompletedController.ActivityCompletedGradient() };
                    UnityEngine.Host.SceneFields.Fill(done);
                    break;
                case "Story":
                    // The story's canvas and the frame of its cover image, which a page without a cover hides; with the frame laid
                    // out too, the page's other parts (bars, containers) are blank objects of their own, not the canvas.
                    var story = UI("Canvas", "Story").GetComponent<Story>();
                    var frame = new GameObject("titleFrame", typeof(RectTransform));
                    frame.transform.SetParent(story.transform, false);
                    UnityEngine.Host.SceneFields.Fill(story.gameObject);
                    story.titleImage.transform.SetParent(frame.transform, false);
                    story.passPageSound.clip = new AudioClip(); // the page-turn sound
                    // The image options' grid.
                    story.uiQuestionMultiImage.optionsContainer.gameObject.AddComponent<StaticGridLayout>();
                    // No bundle is served, so the story reads its script in its testLang: the language in use.
                    story.testLang = DataManager.lang;
                    break;
                case "PetView":
                case "PetView_BAK":
                case "PetViewVR":
                case "PetViewArCore":
                case "PetViewArFallback":
                case "PetViewArKit":
                    var pet = UI("Canvas", "UIPetView").GetComponent<UIPetView>();
                    // The view's prefabs (pet avatars, store cards and rows, item options) are blank; its catalog is the game's.
                    foreach (var f in new[] { "uiPetAvatar", "rowContainer", "uiPetItemStore", "uiPetItemStoreFill", "uiPetItemActived", "objUIPetItemOption", "uiItemInvObj", "rowContItemsInv" })
                        typeof(UIPetView).GetField(f).SetValue(pet, Resources.Load<GameObject>("Pets/UI/" + f));
                    pet.catalog = Resources.Load<PetCatalog>(DataManager.PATH_PET_CATALOG);
                    // The pet art, blank prefabs named as the game loads them: the selector's pets (a copy carries the pet script the
                    // game asks for), and the catalog's food, toy and energy items, each item's script naming its item.
                    Resources.Folders["Pets/Prefabs/Pets"] = Enum.GetNames(typeof(UIPetAvatarSelector.PET));
                    foreach (var (folder, kind) in new[] { ("Food", ClassPetItem.FOOD), ("Toys", ClassPetItem.TOY), ("Energy", ClassPetItem.ENERGY) })
                    {
                        var ids = pet.catalog.itemsDog.Concat(pet.catalog.itemsCat).Concat(pet.catalog.itemsAll).Where(i => i.classPetItem == kind).Select(i => i.id).ToArray();
                        Resources.Folders["Pets/Prefabs/Items/" + folder] = ids;
                        foreach (var id in ids) Resources.Load<GameObject>("Pets/Prefabs/Items/" + folder + "/" + id).GetComponent<PetObjectItem>().referenceItemName = id;
                    }
                    // The camera walks in the pet's world.
                    GameObject.Find("Main Camera").AddComponent<PetCameraWalker>();
                    // The AR/VR mode icon sits in its own button, which the view hides on the desktop.
                    var modeButton = UI("ButtonModeView");
                    modeButton.transform.SetParent(pet.transform, false);
                    pet.imgModeView = UI("imgModeView", "UnityEngine.UI.Image").GetComponent<UnityEngine.UI.Image>();
                    pet.imgModeView.transform.SetParent(modeButton.transform, false);
                    // The bottom bar: the play, hunger and energy indicators.
                    pet.optionsBar = new[] { UIPetValueIndicator.INDICATOR.PLAY, UIPetValueIndicator.INDICATOR.HUNGRY, UIPetValueIndicator.INDICATOR.SLEEP }.Select(i =>
                    {
                        var bar = UI(i.ToString(), "UIPetOptionBar", "UIPetValueIndicator");
                        bar.transform.SetParent(pet.transform, false);
                        bar.GetComponent<UIPetValueIndicator>().valueIndicator = i;
                        bar.GetComponent<UIPetOptionBar>().mainScript = pet;
                        return bar.GetComponent<UIPetOptionBar>();
                    }).ToArray();
                    // The store's confirmation and no-coins windows start hidden.
                    UnityEngine.Host.SceneFields.Fill(pet.gameObject);
                    ViewManager.instance.ActiveCanvasGroup(pet.cgWindowsConfirmation, false);
                    ViewManager.instance.ActiveCanvasGroup(pet.cgWindowsNotCoin, false);
                    break;
                default:
                    // Stories and activities: the game class named like the scene, with the parts its code reaches.
                    var type = Game.GetType(scene);
                    if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type))
                    {
                        var parts = ActivityParts.TryGetValue(scene, out var p) ? p : new string[0];
                        var activity = UI("Canvas", parts.Where(c => !c.Contains(':')).Prepend(type.FullName).ToArray());
                        UnityEngine.Host.SceneFields.Fill(activity);
                        foreach (var part in parts.Where(c => c.Contains(':')).Select(c => c.Split(':')))
                        {
                            var target = type.GetField(part[0]).GetValue(activity.GetComponent(type));
                            foreach (var cls in Types(part[1].Split(' '))) ((target as Component)?.gameObject ?? (GameObject)target).AddComponent(cls);
                        }
                        // The coding world's player, prize and coin are art: blank prefabs, as its tiles are.
                        if (activity.GetComponent<CodingManager>() is CodingManager coding)
                        {
                            coding.players = new[] { new CodingPlayer { player = Resources.Load<GameObject>("Coding/player"), prize = Resources.Load<GameObject>("Coding/prize") } };
                            coding.worldCreator.coinPrefab = Resources.Load<GameObject>("Coding/coin");
                        }
                    }
                    else
                        Debug.LogError("<player> no scene named " + scene);
                    break;
            }
        }

        // The game classes an activity's code reaches besides its own (GetComponent on itself, X.instance,
        // FindObjectOfType): on the activity's object, or "field:Class Class" on the object of its field.
        static readonly Dictionary<string, string[]> ActivityParts = new Dictionary<string, string[]>
        {
            ["PK4_LLK_DFLU"] = new[] { "FillLetterWithElementsDynamic", "Fading2D" },
            ["PK4_LLI_SCC"] = new[] { "companion:AvatarProfile CompanionBehavior" },
            ["PK4_MLN_DFK"] = new[] { "companion:AvatarProfile" },
            ["K6_MLV_CNB"] = new[] { "CellsContainer:Cells.CellsWatcher" },
            ["K6_MLV_MFG"] = new[] { "Companion_System_Common", "arFakeCamera:OrientationMan" },
            ["S1G7_MLV_PR1"] = new[] { "CodingManager" },
            ["S1G7_MLV_PR2"] = new[] { "CodingManager" },
            ["K5_GME_RUN"] = new[] { "Companion_System_Common", "RUN_Obstacles", "RUN_Notes" },
            ["K5_GME_CMP"] = new[] { "Companion_System_Common" },
            ["S1G7_LIE_ANV"] = new[] { "Companion_System_Common" },
            ["S2G9_GME_ALB"] = new[] { "Companion_System_Common", "ALB_Enviro" },
            ["K5_LML_IST"] = new[] { "optionButtonReference:SimpleButton" },
            ["K6_LNL_AEC"] = new[] { "optionButtonReference:SimpleButton AnimateScaleUpDown", "buttonNext:FadingUI" },
            ["K5_MVL_VPR"] = new[] { "threeButtonsValues:FadingUI", "fourButtonsValues:FadingUI", "sixButtonsValues:FadingUI" },
            ["K5_MVL_VCR"] = new[] { "threeButtonsValues:FadingUI", "fourButtonsValues:FadingUI", "sixButtonsValues:FadingUI" },
            ["K7_LIA_CEM"] = new[] { "threeButtonsValues:FadingUI", "fourButtonsValues:FadingUI", "sixButtonsValues:FadingUI", "dialogueCloudText:FadingUI" },
            ["K5_GME_PMC"] = new[] { "templateNew:UITemplateDrawOption", "templateSingle:UITemplateDrawOption", "templateFolder:UITemplateDrawOptionFolder" },
            ["S2G8_LIE_INC"] = new[] { "citizenModel:FaceExpressionUIController" },
            ["K6_LIA_PEM"] = new[] { "companion:CharacterMovementSimple RotateTowards ArrowHintSimple CompanionBehavior", "companionMa:RotateTowards Speak",
                "oldman:RotateTowards", "companionBubbleDialogue:AnimateScaleUpDown BubbleDialogue3D" },
        };

        // The plan buttons: the monthly plan, then the yearly one.
        static void Plans(List<UIButtonSubscriptionDH> plans)
        {
            plans.RemoveRange(2, plans.Count - 2);
            plans[0].mode = planMode.Monthly;
            plans[1].mode = planMode.Annually;
        }

        // A book's three stars, each a shape with its filling.
        static void Stars(GameObject book)
        {
            UnityEngine.Host.SceneFields.FillLists(book, 3);
            foreach (var star in book.GetComponent<UIPassportBookActivity>()?.stars ?? book.GetComponent<UIPassportBookStory>().stars)
            {
                var shape = new GameObject("Shape", typeof(UnityEngine.UI.Image));
                shape.transform.SetParent(star.transform, false);
                new GameObject("Filling", typeof(UnityEngine.UI.Image)).transform.SetParent(shape.transform, false);
            }
        }

        // The age options, 3 to 8 years in order.
        static void Ages(List<UIAgeOption> ages)
        {
            ages.RemoveRange(6, ages.Count - 6);
            for (int i = 0; i < 6; i++) ages[i].age = i + 3;
        }

        // The colour options, each its own colour, in the order of their names.
        static void Colours(List<UIColorOption> colours)
        {
            var rgb = new[] { "FF0000", "FF8000", "FFD700", "16CC92", "1E90FF", "8A2BE2", "800080", "FF69B4", "000000", "808080", "FFFFFF", "8B4513" };
            for (int i = 0; i < colours.Count; i++)
            {
                colours[i].colorID = (UIColorOption.colorOption)i;
                ColorUtility.TryParseHtmlString("#" + rgb[i], out var colour);
                colours[i].imgColor.color = colour;
            }
        }

        // The goal buttons of a screen, one for each intelligence with its cloud message; the screen's fill gives them their parts.
        static void Goals(GameObject screen)
        {
            foreach (SlugIntelligences slug in Enum.GetValues(typeof(SlugIntelligences)))
            {
                var goal = UI("Goal" + slug, "UIGoalIntelligenceOption").GetComponent<UIGoalIntelligenceOption>();
                goal.transform.SetParent(screen.transform, false);
                goal.slugIntelligence = slug;
                goal.cloudMessage = (CloudMsgGoals)slug;
            }
        }

        // The user layer of the world's tiles, which a tap's ray meets.
        static int TilesLayer => LayerMask.NameToLayer("Tiles");

        static GameObject Root(string name, params string[] classes) => new GameObject(name, Types(classes));

        static GameObject Prefab(GameObject holder, string name, params string[] classes)
        {
            var prefab = new GameObject(name, Types(classes));
            prefab.transform.SetParent(holder.transform, false);
            UnityEngine.Host.SceneFields.Fill(prefab);
            return prefab;
        }

        /// <summary>A screen-space canvas the size of the screen.</summary>
        static GameObject UI(string name, params string[] classes)
        {
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(Types(new[] { "Canvas" }.Concat(classes))).ToArray());
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return go;
        }

        /// <summary>The classes that run a scene of their own: a reference to one elsewhere stays unset, as in the scene files.</summary>
        public static bool OwnScene(Type type) => SceneClasses.Contains(type.FullName);

        /// <summary>The fields the scene files leave unset: the world assistant's root object, which the game takes from each
        /// World scene as it builds that world's lands.</summary>
        public static bool UnsetField(FieldInfo field) => field.DeclaringType == typeof(WorldAssistant) && field.Name == nameof(WorldAssistant.worldObject);

        static readonly HashSet<string> SceneClasses = new HashSet<string> { "MainApp", "VideoIntro", "Loader", "Synchronization", "LsuManager",
            "UIMenuHouses", "World", "UIWorldView", "CompanionWorldCore", "CompanionWorldOnBoarding", "ActivityCompletedController", "NewActivityLevelCompleted", "UIPetView", "Story" };

        /// <summary>The game's classes (and the engine's) by name; a class that is not built is reported and left out.</summary>
        static Type[] Types(IEnumerable<string> classes) => classes.Select(c =>
        {
            var t = Game.GetType(c) ?? typeof(GameObject).Assembly.GetType(c) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + c);
            if (t == null) Debug.LogError("<player> class not in the build: " + c);
            return t;
        }).Where(t => t != null).ToArray();

        static readonly Assembly Game = typeof(ArabicSupport.ArabicFixer).Assembly;
    }
}
