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
                    // The main HUD, kept with the ViewManager across scenes, and its back button (house icon in the
                    // world, arrow in the pet view).
                    var hud = UI("UIMain", "UIMain");
                    hud.transform.SetParent(view.transform, false);
                    UI("ButtonBack", "UIMainButtonBack").transform.SetParent(hud.transform, false);
                    UnityEngine.Host.SceneFields.Fill(view);
                    // The passport window, its grid and the rows, banners and books it copies (inactive templates).
                    var passport = view.GetComponent<ViewManager>().contWindowsPassport.gameObject.AddComponent<UIPassportGrid>();
                    foreach (var (field, cls) in new[] { ("passportRowActivity", "UIPassportRowActivities"), ("passportRowStory", "UIPassportRowActivities"),
                        ("passportBanner", "UIPassportBannerTitle"), ("passportBookActivity", "UIPassportBookActivity"), ("passportBookStory", "UIPassportBookStory") })
                    {
                        var template = UI(field, cls);
                        template.transform.SetParent(passport.transform, false);
                        template.SetActive(false);
                        typeof(UIPassportGrid).GetField(field).SetValue(passport, template);
                    }
                    // The pet catalog is the game's asset, not a blank one.
                    Root("ChildrenManager", "ChildrenManager").GetComponent<ChildrenManager>().petCatalog = Resources.Load<PetCatalog>(DataManager.PATH_PET_CATALOG);
                    Root("ActivityManager", "ActivityManager");
                    Root("WorldManager", "WorldManager");
                    Root("HandlerResources", "HandlerResources");
                    Root("AudioManager", "AudioManager");
                    Root("IAPManager", "IAPManager");
                    // The link listener's URL event is wired to the handler.
                    var link = Root("DeepLink", "BrideLor.DeepLink.DeepLinkListener", "DeepLinkHandler");
                    UnityEngine.Host.SceneFields.Fill(link);
                    link.GetComponent<BrideLor.DeepLink.DeepLinkListener>().urlOpenedEvent.AddListener(link.GetComponent<DeepLinkHandler>().ProcessDeepLink);
                    UI("Canvas", "MainApp", "VideoIntro");
                    // The buy-subscription window shows its two plans (monthly, yearly); its code input has the input look.
                    UnityEngine.Host.SceneFields.FillLists(view.GetComponent<ViewManager>().uIWindowsBuySubscription.gameObject, 2);
                    view.GetComponent<ViewManager>().uIWindowsBuySubscription.inputSerial.gameObject.AddComponent<UIInputField>();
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
                    // The screen's views, options and buttons: twelve blank ones in each list.
                    UnityEngine.Host.SceneFields.Fill(canvas);
                    UnityEngine.Host.SceneFields.FillLists(canvas, 12);
                    UnityEngine.Host.SceneFields.FillLists(canvas.GetComponent<LsuUiElements>().uIPreviewActivities.gameObject, 6);
                    // Each preview column belongs to the previews it is listed in.
                    var previews = canvas.GetComponent<LsuUiElements>().uIPreviewActivities;
                    foreach (var column in previews.columns)
                    {
                        UnityEngine.Object.DestroyImmediate(column.mainScript.gameObject);
                        column.mainScript = previews;
                    }
                    // The language views offer the game's four languages; the code input has its input look; the gate has four digits.
                    var languages = canvas.GetComponent<LsuLanguage>();
                    foreach (var options in new[] { languages.languageOptionsNative, languages.languageOptionsExtra })
                    {
                        options.RemoveRange(4, options.Count - 4);
                        for (int i = 0; i < 4; i++) options[i].optionLang = (DataManager.LANGUAGE)(i + 1);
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
                    var swipe = houses.GetComponent<UIMenuHousesSwipe>();
                    swipe.intelligencesColor = Enumerable.Repeat(Color.white, 10).ToArray();
                    foreach (var house in swipe.housesContainer) house.AddComponent<UIMenuHousesContainer>();
                    UnityEngine.Host.SceneFields.Fill(houses);
                    break;
                case "World":
                case "WorldAR":
                case "Tutorial":
                    Root("World", "World", "LoadWord", "WorldCreator", "WorldAssistant", "HintSystemManager");
                    // The companion: CompanionWorldCore finds its parts on its own object.
                    Root("Companion", "Rigidbody", "Speak", "AvatarBodyParts", "AvatarProfile", "CompanionBehavior", "CompanionWorldCore",
                        "CompanionWorldAnimation", "CompanionWorldAudio", "CompanionWorldAgent", "CompanionWorldStatuses",
                        "CompanionWorldTweens", "CompanionWorldInput", "CompanionWorldEvents", "CompanionWorldOnBoarding");
                    GameObject.Find("Main Camera").AddComponent<CharCamera>();
                    UI("Canvas", "UIWorldView");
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
                    // The option prefabs of the text and image questions (a button with its texts or images), and the image
                    // options' grid.
                    var prefabs = new GameObject("prefabs", typeof(RectTransform));
                    prefabs.transform.SetParent(story.transform, false);
                    prefabs.SetActive(false);
                    story.uiQuestion.optionPrefab = Option<OptionTextual>(prefabs);
                    story.uiQuestionMultiImage.optionPrefabImage = Option<UIOptionMultipleSelectionImage>(prefabs);
                    story.uiQuestionMultiImage.optionsContainer.gameObject.AddComponent<StaticGridLayout>();
                    UnityEngine.Host.SceneFields.Fill(story.gameObject);
                    // The question panels are hidden until the story asks a question.
                    foreach (var panel in new Component[] { story.uiQuestion, story.uiQuestionMulti, story.uiQuestionOrdering }) panel.gameObject.SetActive(false);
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
                    break;
                default:
                    // Stories and activities: the game class named like the scene.
                    var type = Game.GetType(scene);
                    if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type))
                        UI("Canvas", type.FullName);
                    else
                        Debug.LogError("<player> no scene named " + scene);
                    break;
            }
        }

        static T Option<T>(GameObject prefabs) where T : Component
        {
            var option = new GameObject(typeof(T).Name, typeof(RectTransform));
            option.transform.SetParent(prefabs.transform, false);
            option.AddComponent<UnityEngine.UI.Image>();
            option.AddComponent<UnityEngine.UI.Button>();
            return option.AddComponent<T>();
        }

        static GameObject Root(string name, params string[] classes) => new GameObject(name, Types(classes));

        /// <summary>A screen-space canvas the size of the screen.</summary>
        static GameObject UI(string name, params string[] classes)
        {
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(Types(new[] { "Canvas" }.Concat(classes))).ToArray());
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return go;
        }

        /// <summary>The classes that run a scene of their own: a reference to one elsewhere stays unset, as in the scene files.</summary>
        public static bool OwnScene(Type type) => SceneClasses.Contains(type.FullName);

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
