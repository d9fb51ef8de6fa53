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
                    Root("UIMain", "UIMain");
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
                    break;
                case "MenuHouses":
                    UI("Canvas", "UIMenuHouses", "UIMenuHousesSwipe", "DailyRewardsManager");
                    break;
                case "World":
                case "WorldAR":
                case "Tutorial":
                    Root("World", "World", "LoadWord", "WorldCreator", "WorldAssistant");
                    UI("Canvas", "UIWorldView");
                    break;
                case "NewActivityCompleted":
                    UI("Canvas", "ActivityCompletedController", "NewActivityLevelCompleted");
                    break;
                case "PetView":
                case "PetViewVR":
                case "PetViewAR":
                    var pet = UI("Canvas", "UIPetView").GetComponent<UIPetView>();
                    // The view's prefabs (pet avatars, store cards and rows, item options) are blank; its catalog is the game's.
                    foreach (var f in new[] { "uiPetAvatar", "rowContainer", "uiPetItemStore", "uiPetItemStoreFill", "uiPetItemActived", "objUIPetItemOption", "uiItemInvObj", "rowContItemsInv" })
                        typeof(UIPetView).GetField(f).SetValue(pet, Resources.Load<GameObject>("Pets/UI/" + f));
                    pet.catalog = Resources.Load<PetCatalog>(DataManager.PATH_PET_CATALOG);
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
