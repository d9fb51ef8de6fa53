/*
 * Keeps one selected child for the session and serves that child's pets, item inventory,
 * intelligence data and coin rewards to other code. In school mode the child is a Student found
 * through the school's levels and courses; otherwise it is an OpenChild from the parent's children
 * list. The selection lives in the DataManager *_SET_APP strings and in PlayerPrefs, and an empty
 * or unmatched key falls back to the first available child and rewrites both. A one-second
 * coroutine drains the current pet's needs and, outside free mode, posts the pet list. Coins build
 * up locally until a threshold sends them with a PUT request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ChildrenManager : MonoBehaviour
{
    // Propiedades y Métodos Estáticos
    public static ChildrenManager instance;
    /// <summary>
    /// This is a threshold, not a cap. With 5, ReviewCoinsAccumulated acts once coinsAccumulated
    /// reaches 5 or more. It is static and not readonly, so other code can change it at runtime.
    /// </summary>
    public static int COINS_ACCUMULATED_LIMIT = 5;

    [Header("SCHOOL")]
    public Student currentStudent;
    public Course currentStudentCourse;
    public Level currentStudentLevel;
    /// <summary>
    /// A flat list of every student in every course, rebuilt from scratch by
    /// GetTotalStudentInSchool and read by CalculateSchoolIntelligence.
    /// </summary>
    public List<Student> linealStudentInSchool;

    [Header("SCHOOL - INTELLIGENCES")]
    public IntelligenceDataChild schoolIntelligenceData;

    [Header("CHILD")]
    public OpenChild currentOpenChild;

    [Header("INTELLIGENCES")]
    public IntelligenceDataChild inteCurrentOpenChild; // All the itnelligences currentOpenChild 
    public IntelligenceDataChild inteES;// All the itnelligences currentOpenChild -> ES LANGUAGE
    public IntelligenceDataChild inteEN;// All the itnelligences currentOpenChild -> EN LANGUAGE
    public IntelligenceDataChild inteAR;// All the itnelligences currentOpenChild -> AR LANGUAGE
    public IntelligenceDataChild intePT;// All the itnelligences currentOpenChild -> PT LANGUAGE

    [Header("PETS")]
    [Header(" - CATALOG PET")]
    public PetCatalog petCatalog;
    [Header(" - PETS")]
    public OpenPet currentOpenPet;
    /// <summary>
    /// Holds the petType.name of the active pet. SetOpenPetActived clears it when the child has no
    /// pets.
    /// </summary>
    public string currentPetSelected;
    [HideInInspector]
    // Info básica de ítems en el juego
    // EJM : SLUG CATALOGO - NOMBRE - CANTIDAD INICIAL - DESCRIPCION
    public List<OpenItem> openItemsInfoBase;


    [Header("PET - Times Consume")]
    public int secondsHungry = 0;
    public int secondsSleep = 0;
    public int secondsPlay = 0;
    [HideInInspector]
    public Coroutine timeConsume = null;
    /// <summary>
    /// These are limits in ticks, and the coroutine ticks once per WaitForSeconds(1).
    /// WaitForSeconds uses scaled time, so at timeScale 1 each need drops about every 160 seconds;
    /// at timeScale 0.5 it takes about 320 real seconds.
    /// </summary>
    public const int TIME_CONSUME_HUNGRY = 160;
    public const int TIME_CONSUME_SLEEP = 160;
    public const int TIME_CONSUME_PLAY = 160;
    /// <summary>
    /// Set when any need fired on the current tick, so that the write-back and network sync run
    /// once per tick rather than once per need. It is cleared after the sync.
    /// </summary>
    bool needRefresh = false;

    [Header("COINS")]
    public int coinsAccumulated = 0;

    // ATRIBUTOS BUSQUEDA
    bool studentFounded = false;
    /// <summary>
    /// Scratch state for CalculateSchoolIntelligence. It holds one intelligence set per student
    /// that had data in the current language.
    /// </summary>
    List<IntelligenceDataChild> intelligencesStudent;
    /// <summary>
    /// Holds the intelligence set of the student being processed; after the loop it keeps the last
    /// one loaded.
    /// </summary>
    IntelligenceDataChild inteAuxPrimary;
    IntelligenceDataChild inteAuxSecondary;


    /// <summary>
    /// Singleton setup. The first instance survives scene loads through DontDestroyOnLoad, and any
    /// later copy destroys its own GameObject. Other code therefore always sees the first manager
    /// created.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// Start runs after every Awake in the scene, so instance and DataManager.instance are expected
    /// to exist here.
    /// </summary>
    void Start()
    {
        // Queremos trabajar los datos que han sido guardados en las preferencias, pero si disconnect,  se ejecutan llamadas al servidor
        if (!API.disconnect)
        {
            // The child must be resolved before the timer and pet catalog loads, because both work
            // on the current child's data.
            RefreshCurrentChild();

            // Necesitamos tener hints, daily y dailyWon, independientemente si venimos de school o open.
            DataManager.instance.TIMER.Reset();
            DataManager.instance.TIMER.LoadChildTimes();

            // Necesitamos tener pets
            DataManager.instance.LoadPetCatalog();
        }
        
        // CICLO DE CONSUMO DE TIEMPO EN MASCOTA
        {
            // This runs even when API.disconnect is true. BeginTimePetCycle itself decides whether
            // the coroutine starts, and while offline ReviewTimesPetConsume only lets the counters
            // climb.
            BeginTimePetCycle();
        }

       
    }

    /// <summary>
    /// Resolves the current child from the stored key. An empty key chooses the first child using
    /// DataManager.instance.FromSchool(). A non-empty key is looked up using
    /// DataManager.schoolMode, and a failed lookup falls back to the first child of that same mode.
    /// </summary>
    public void RefreshCurrentChild()
    {
        // Si la clave está vacía ha de cargar el primer hijo
        if (string.IsNullOrEmpty(DataManager.OPEN_CHILD_SET_APP))
        {
            Debug.Log("<childrenmanager> - Empty child, we set first");
            // Por si venimos de un error en la app anterior, dada la transversalidad del proyecto, debemos escoger entre
            // si venimos de CHILD o SCHOOL
            if (DataManager.instance.FromSchool())
            {
                SetFirstStudent(); // Cuando guardamos el child_set es en el login
            }
            else
            {
                SetFirstOpenChildUser(); // Cuando guardamos el child_set es en el login
            }
        }
        else // Cargamos el child de las preferencias
        {
            // El child_set_app esta seleccionado en cualquiera de los escenario 
            if (DataManager.schoolMode)
            {
                // Asigna el estudiante correspondiente a la clave buscando en los levels y courses
                // Cuando guardamos el child_set es en el login
                currentStudent = GetStudentInSchool(DataManager.SCHOOL_LEVEL_SET_APP, DataManager.SCHOOL_COURSE_SET_APP,
                DataManager.OPEN_CHILD_SET_APP);
                // If the stored level, course or child id no longer matches the loaded school
                // data, the code falls back to the first student, which also rewrites all three
                // keys.
                if (currentStudent == null) SetFirstStudent();
            }
            else
            {   
                // Asigna el openChild correspondiente a la clave buscando en la lista de openChildren
                // Cuando guardamos el child_set es en el login
                currentOpenChild = GetOpenChildById(DataManager.OPEN_CHILD_SET_APP);
                if (currentOpenChild == null) SetFirstOpenChildUser();
            }
                
        }
    }

    /// <summary>
    /// Precondition: the child for the active mode must be set, because there is no null check and
    /// a null child throws. The mode is chosen by FromSchool(), not by schoolMode.
    /// </summary>
    public int GetCurrentIDChild()
    {
        if(DataManager.instance.FromSchool())
        {
            return instance.currentStudent.childId;
        }
        return instance.currentOpenChild.childId;
    }

    /// <summary>
    /// Returns the live pet list of the current child, not a copy, so callers that edit it change
    /// the child. The result can be null, which is why the log uses ?.Count.
    /// </summary>
    public List<OpenPet> GetCurrentPetsChild()
    {
        if (DataManager.instance.FromSchool())
        {
            Debug.LogWarning("<pet> = GetCurrentPetsChild() - SCHOOL: " + currentStudent.pets?.Count);
            return instance.currentStudent.pets;
        }
        Debug.LogWarning("<pet> = GetCurrentPetsChild() - CHILD: " + currentOpenChild.pets?.Count);
        return instance.currentOpenChild.pets;
    }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    //  ACTUALIZAR INTELIGENCIA CON EL IDIOMA ACTUAL
    // 
    public void RefreshIntelligenceDataByLanguage()
    {
        if(DataManager.lang.Equals(DataManager.LANGUAGE.ES))
        {
            inteCurrentOpenChild = inteES;
        }
        else if (DataManager.lang.Equals(DataManager.LANGUAGE.EN))
        {
            inteCurrentOpenChild = inteEN;
        }
        else if (DataManager.lang.Equals(DataManager.LANGUAGE.AR))
        {
            inteCurrentOpenChild = inteAR;
        }
        else if (DataManager.lang.Equals(DataManager.LANGUAGE.PT))
        {
            inteCurrentOpenChild = intePT;
        }
    }


    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    //  ACTUALIZAR INTELIGENCIA. METODO
    //  
    public List<LearningActivityData> GetLearningActivitiesByLanguage(string inte, string lang)
    {
        List<LearningActivityData> listaRetorno = new List<LearningActivityData>();
        foreach (LearningActivityData lad in inteCurrentOpenChild.learningActivities)
        {
            if (lad.intelligence.slug == inte)
            {
                listaRetorno.Add(lad);
            }
        }
        return listaRetorno;
    }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // MASCOTAS
    //
    public void SetNewOpenPetActived(string slug)
    {
        List<OpenPet> pets = GetCurrentPetsChild();

        if(pets != null)
        {
            Debug.LogWarning("<pet> = SetOpenPetActived() " + slug);
            for (int i = 0; i < pets.Count; i++)
            {
                OpenPet pet = pets[i];
                if (pet.petType.name == slug)
                {
                    Debug.Log("<pet> - Pet actived found and set: " + pet.petType.name);
                    currentPetSelected = slug;
                    currentOpenPet = pet;
                    pet.active = true;
                }
                else
                {
                    pet.active = false;
                }
            }
            // Runs only when a pet list exists, even if no pet matched the slug. In that case
            // every pet ends up inactive.
            DataManager.instance.SaveOpenUserData();
        }
        else
            Debug.LogError("<pet> - Pet not found, currentOpenPet NULL");

    }

    // Aqui capturamos de manera segura el nombre de la mascota actualizada que está deslizada en el carousel
    //      de mascotas y guardamos en la clave que viene de los modelos de child o school.
    public void SetOpenPetActived()
    {
        List<OpenPet> pets = GetCurrentPetsChild();
        // pets may be null here, so the count is read null-safely.
        Debug.LogWarning("<pet> = SetOpenPetActived() " + pets?.Count);
        if(pets != null)
        {
            // An empty list means there is nothing to drain. The selection is cleared and the
            // coroutine is stopped, and the loop below then does nothing.
            if(pets.Count == 0)
            {
                currentPetSelected = ""; // No hay mascota, debe elegir el usuario
                StopConsumeTimePet();
            }

            for (int i=0; i< pets.Count; i++)
            {
                OpenPet pet = pets[i];
                if(pet.active)
                {
                    Debug.Log("<pet> - Pet actived found and set: " + pet.petType.name);
                    currentPetSelected = pet.petType.name;
                    currentOpenPet = pet;
                    instance.BeginTimePetCycle();
                    return;
                }
            }
        }
        else
        {
            Debug.LogWarning("<pet> - Pet not found, currentOpenPet NULL, set.");
            pets = new List<OpenPet>();
        }
    }

    /// <summary>
    /// Builds the default pair, a dog and then a cat, with identical starting values. Only the
    /// active flag differs: "pet_dog_1" or any name containing "dog" activates the dog, and any
    /// other text activates the cat. petSelected must not be null, because Contains would throw.
    /// </summary>
    public List<OpenPet> GetOpenPetsInitials(string petSelected)
    {
        Debug.LogWarning("<pet> = GetOpenPetsInitials() " + petSelected);

        List<OpenPet> listPets = new List<OpenPet>();
        bool isDog = false;
        if(petSelected.Contains("dog"))
            isDog = true;

        OpenPet dog = new OpenPet(isDog, 1, new OpenPetType("pet_dog_1", 1), 100, 100, 100, new List<string>());
        OpenPet cat = new OpenPet(!isDog, 1, new OpenPetType("pet_cat_1", 2), 100, 100, 100, new List<string>());
        
        listPets.Add(dog);
        listPets.Add(cat);

        Debug.Log("<pet> - DOG: " + dog.active);
        Debug.Log("<pet> - CAT: " + cat.active);

        return listPets;

    }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    // CONSUMO DEL ITEM RESPECTO AL TIEMPO
    //
    public void BeginTimePetCycle()
    {
        // Si ya está corriendo el coroutine parar
        Debug.Log("<childrenmanager><pet> = BeginTimePetCycle()");
        // Stopping first guarantees a single running coroutine and resets all three counters. A
        // restart therefore always begins counting from 0.
        StopConsumeTimePet();

        if(!CurrenOpenPetIsNull())
        {
            // The cycle is not started on the login scene, even when a pet is loaded. Callers must
            // call BeginTimePetCycle again after leaving that scene.
            if (!SceneManager.GetActiveScene().name.Equals("LoginSignUpAccount"))
            {
                timeConsume = StartCoroutine(RunTimeConsumeValuePet());
                return;
            }
        }
        Debug.Log("<childrenmanager><pet> = Not BeginTimePetCycle()");
    }
    /// <summary>
    /// Runs until StopCoroutine is called. Each one-second tick raises all three counters together,
    /// and ReviewTimesPetConsume then checks them against their limits.
    /// </summary>
    IEnumerator RunTimeConsumeValuePet()
    {
        Debug.Log("<childrenmanager><pet> - RunTimeConsumeValuePet()");
        while (true)
        {
            yield return new WaitForSeconds(1);
            secondsHungry++;
            secondsSleep++;
            secondsPlay++;
            ReviewTimesPetConsume();
        }
    }

    /// <summary>
    /// Resets the counters even when no coroutine is running. A call here therefore discards any
    /// partial progress toward the next consume, for example when switching pets.
    /// </summary>
    public void StopConsumeTimePet()
    {
        secondsHungry = 0;
        secondsSleep = 0;
        secondsPlay = 0;
        if (timeConsume != null)
        {
            StopCoroutine(timeConsume);
            timeConsume = null;
        }

    }

    /// <summary>
    /// Treats a missing pet, and also a default-looking pet whose petId, play, hungry and sleep are
    /// all 0, as no pet. The timer only runs on pets that pass this check.
    /// </summary>
    public bool CurrenOpenPetIsNull()
    {
        if (currentOpenPet == null) return true;
        if (currentOpenPet.petId == 0 && currentOpenPet.play == 0
           && currentOpenPet.hungry == 0 && currentOpenPet.sleep == 0)
        {
            return true;
        }
        return false;
    }

    void ReviewTimesPetConsume()
    {
        // While disconnected, nothing is consumed or synced, but the counters keep rising. When
        // the connection returns, each need fires on the next tick and its counter resets to 0, so
        // the offline time counts as at most one consume.
        if (!API.disconnect)
        {
            if(!CurrenOpenPetIsNull())
            {
                // Each check fires once the limit is reached and resets its own counter to 0. The
                // three needs run on separate counters, so they can fire on the same tick or on
                // different ticks.
                if (secondsHungry >= TIME_CONSUME_HUNGRY)
                {
                    currentOpenPet.ConsumeFood();
                    secondsHungry = 0;
                    needRefresh = true;
                }
                if (secondsSleep >= TIME_CONSUME_SLEEP)
                {
                    currentOpenPet.ConsumeEnergy();
                    secondsSleep = 0;
                    needRefresh = true;
                }
                if (secondsPlay >= TIME_CONSUME_PLAY)
                {
                    currentOpenPet.ConsumePlay();
                    secondsPlay = 0;
                    needRefresh = true;
                }
            }

            // Si en alguno de los tiempos varío actualicemos el OpenPet
            if (needRefresh)
            {
                // Writes currentOpenPet back into the child's list before the list is sent, so the
                // request carries the lowered values.
                SetCurrentOpentInPets();
                Debug.LogWarning("<childrenmanager><pet> = ReviewTimesPetConsume() - CONSUME");
                needRefresh = false;
                
                if (!DataManager.instance.InFreeMode())
                {
                    // Sends the whole pet list, not just the changed pet. In free mode the change
                    // stays local.
                    CallUpdatePetsChild(GetCurrentIDChild(), GetCurrentPetsChild());
                }

            }
        }
    }

    /// <summary>
    /// Lowers play on the current pet by value and syncs immediately instead of waiting for a timer
    /// tick. currentOpenPet must be non-null.
    /// </summary>
    public void ConsumeWellness(int value)
    {
        Debug.Log("<childrenmanager><pet> - ConsumeWellness() " + value);
        currentOpenPet.ConsumePlay(value);

        if (!DataManager.instance.InFreeMode())
        {
            CallUpdatePetsChild(GetCurrentIDChild(), GetCurrentPetsChild());
        }

    }

    /// <summary>
    /// Replaces the first list entry whose petType.name equals the current pet's with
    /// currentOpenPet. When nothing matches, the list is unchanged. The current child's pet list
    /// must not be null.
    /// </summary>
    public void SetCurrentOpentInPets()
    {
        List<OpenPet> pets = GetCurrentPetsChild();
        for (int i=0; i< pets.Count; i++)
        {
            if(this.currentOpenPet.petType.name == pets[i].petType.name)
            {
                pets[i] = this.currentOpenPet;
                return;
            }
        }
    }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    //  MONEDAS - COINS
    //
    public void ReviewCoinsAccumulated()
    {
        Debug.Log("<childrenmanager><coins> = ReviewCoinsAccumulated() " + coinsAccumulated + " >= " + COINS_ACCUMULATED_LIMIT);
        if (DataManager.instance.InFreeMode())
        {
            if (coinsAccumulated >= COINS_ACCUMULATED_LIMIT)
            {
                coinsAccumulated = 0;
            }
        }
        else
        {
            if (coinsAccumulated >= COINS_ACCUMULATED_LIMIT)
            {
                Debug.Log("<coins> - Ready Accumulated");
                RefreshCoinsBackend(COINS_ACCUMULATED_LIMIT);
            }
        }

    }

    /// <summary>
    /// Sends coins for the current child, chosen by schoolMode. A Student is used here as an
    /// OpenChild. The counter is zeroed before the request, so a failed send does not retry through
    /// the counter; the failed amount goes to AddLogInCoinsWon instead. With childId 0, nothing is
    /// sent and the counter is still reset.
    /// </summary>
    public void RefreshCoinsBackend(int coins)
    {
        Debug.Log("<childrenmanager><coins> - RefreshCoinsBackend()");
        if (!DataManager.instance.InFreeMode())
        {
            coinsAccumulated = 0; // Reset value
            OpenChild child = new OpenChild();

            if (DataManager.schoolMode)
            {
                child = currentStudent;
            }
            else
            {
                child = currentOpenChild;
            }

            // Hay que tener cargado Schoolcurrent o openCurrent de lo contrario
            if (child.childId != 0)
            {
                UnityWebRequest uwr;

                uwr = DataManager.instance.apiChild.PUT_Add_Coins(child, coins);
                // Completion is reported through the callback, so this method returns before the
                // result is known.
                DataManager.instance.apiChild.WFR(uwr, (code) =>
                {
                    switch (code)
                    {
                        case ResultCode.Done: { Debug.Log("<coins> - ADDED COINS ACUMULATED"); break; }
                        case ResultCode.AccessTokenExpired:
                            {
                                // Mostramos la ventana de aviso de expiración de token
                                ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                                break;
                            }
                        default:
                            {
                                Debug.LogError("<coins> - ERROR - General");

                                // Any result other than Done or AccessTokenExpired records this
                                // child id and amount through AddLogInCoinsWon.
                                DataManager.instance.AddLogInCoinsWon(new ChildCoinDTO(
                                    child.childId,
                                    coins
                                    ));
                                break;
                            }
                    }
                });

            }

        }
    }

    public bool HaveCoinsAccumulated()
    {
        if (coinsAccumulated > 0) return true;
        return false;
    }

    // - - - - - - - - - - - - - - - - - - - - - - - - - - - - 
    // METODOS
    //
    public void SetFirstOpenChildUser()
    {
        Debug.LogWarning("<manager> = SetFirstOpenChildUser() - Not exist CHILD_SET, set the first.");
        List<OpenChild> children = DataManager.instance.openUser.parent.children;
        if (children.Count > 0)
        {
            currentOpenChild = children[0];
            string childId = currentOpenChild.childId.ToString();
            PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, childId); // CLave de holders
            DataManager.OPEN_CHILD_SET_APP = childId; // La NO CLASE
            DataManager.instance.LoadPetCatalog();
        }
        else
        {
            Debug.LogWarning("<manager> = SetFirstOpenChildUser() - NOT CHILDREN LOADED.");
        }
    }

    /// <summary>
    /// Replaces every list entry whose childId equals newChild's. currentOpenChild is not
    /// reassigned here, so if it referred to the old object it keeps referring to it.
    /// </summary>
    public void RefreshDataOpenChild(OpenChild newChild)
    {
        List<OpenChild> children = DataManager.instance.openUser.parent.children;
        if (children.Count > 0)
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].childId.Equals(newChild.childId))
                {
                    children[i] = newChild;
                }
            }
        }
    }

    // Se utiliza para setear el openChild escogido como el currentChild e inicializarlo.
    public OpenChild GetOpenChildById(string id)
    {
        Debug.Log("<childrenmanager> = GetOpenChildById(): " + id);
        if (string.IsNullOrEmpty(id))
        {
            SetFirstOpenChildUser();
            return currentOpenChild;
        }
        else
        {
            List<OpenChild> children = DataManager.instance.openUser.parent.children;
            if (children.Count > 0)
            {
                foreach (OpenChild child in children)
                {
                    if (id == child.childId.ToString())
                    {
                        return child;
                    }
                }
            }
        }

        Debug.LogError("<childrenmanager> - OpenChild not found");
        return null;
    }

    /// <summary>
    /// Unlike GetOpenChildById, this scans the whole list, so the last child with a matching id
    /// wins. When no child matches, or the key is empty, the first child is selected.
    /// </summary>
    public void GetCurrentOpenChild()
    {
        bool found = false;
        Debug.LogWarning("<childrenmanager> = GetCurrentOpenChild()");
        if (!string.IsNullOrEmpty(DataManager.OPEN_CHILD_SET_APP))
        {
            Debug.Log("<childrenmanager> - Exist OPEN CHILD SET " + DataManager.OPEN_CHILD_SET_APP);
            List<OpenChild> children = DataManager.instance.openUser.parent.children;
            // Cargar de las preferencias el child asociado a su clave openChild
            foreach (OpenChild child in children)
            {
                if(DataManager.OPEN_CHILD_SET_APP.Equals(child.childId.ToString()))
                {
                    found = true;
                    currentOpenChild = child;
                }
            }

            if(!found)
            {
                Debug.LogWarning("<childrenmanager> - Child no exist in openChildren");
                SetFirstOpenChildUser();
            }
            
        }
        else
        {
            SetFirstOpenChildUser();
        }
    }

    // Se utiliza para seleccionar la posición del openChild escogido
    public int GetPositionOpenChildById(string id)
    {
        List<OpenChild> children = DataManager.instance.openUser.parent.children;
        if (children.Count > 0)
        {
            for (int i = 0; i < children.Count; i++)
            {
                if (id.Equals(children[i].childId.ToString()))
                {
                    return i;
                }
            }
        }
        Debug.Log("<child><position> - Position child not found");
        return 0;
    }

    // Se utiliza devolver el primer nombre
    public string GetFirstName()
    {
        string[] parts ;
        if(DataManager.schoolMode)
        {
            parts = currentStudent.name.Split(' ');
        }
        else
        {
            parts = currentOpenChild.name.Split(' ');
        }
        return parts[0];
    }

    // ITEMS INVENTARIO
    public void AddItemInventory(string itemID, int quantity)
    {
        Debug.LogWarning("<ui><pet><inventory><pet> AddItemInventory() " + itemID);
        OpenItem aux = FoundItem(itemID);
        if (aux != null)
        {
            aux.quantity = aux.quantity + quantity;
        }
        else
        {
            Debug.LogWarning("<ui><pet><inventory><pet> - New, we add.");
            OpenItem nItem = new OpenItem();
            nItem.itemCatalog = FoundOpenItemCatalogFromInfoBase(itemID);
            if (nItem.itemCatalog == null) return;
            nItem.quantity = nItem.itemCatalog.quantity;
            // The item list may still be null on a child loaded without items, and Add needs a
            // real list.
            ReviewNullItemsChild();
            if(DataManager.schoolMode)
            {
                currentStudent.items.Add(nItem);
            }
            else
                currentOpenChild.items.Add(nItem);
        }
        DataManager.instance.SaveOpenUserData();
    }

    /// <summary>
    /// Subtracts only while the stored quantity is above 0. For example, 1 minus 1 gives 0 and the
    /// entry stays; the next call finds 0 and deletes it. An id with no matching item changes
    /// nothing but still saves.
    /// </summary>
    public void LessItemInInventory(string itemID, int quantity)
    {
        Debug.LogWarning("<ui><pet><inventory> = LessItemInInventory() " + itemID);
        OpenItem aux = FoundItem(itemID);
        if (aux != null)
        {
            if (aux.quantity > 0)
            {
                Debug.Log("<pet> - Found: " + aux.itemCatalog.name + 
                    " now " + (aux.quantity - quantity));
                aux.quantity = aux.quantity - quantity;
            }
            else
            {
                DeleteItem(itemID);
            }
        }
        DataManager.instance.SaveOpenUserData();
    }

    /// <summary>
    /// Matches on itemCatalog.name, the same key used by FoundItem and DeleteItem. Every item must
    /// have a non-null itemCatalog.
    /// </summary>
    public bool HaveItemInInventory(string id)
    {
        ReviewNullItemsChild();

        List<OpenItem> items = new List<OpenItem>();
        if (DataManager.schoolMode)
        {
            items = currentStudent.items;
        }
        else
            items = currentOpenChild.items;

        foreach (OpenItem item in items)
        {
            if (item.itemCatalog.name == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first item whose catalog name equals id, or null. The returned object is the
    /// live list entry, so changing its quantity changes the inventory.
    /// </summary>
    public OpenItem FoundItem(string id)
    {
        ReviewNullItemsChild();

        List<OpenItem> items = new List<OpenItem>();
        if (DataManager.schoolMode)
        {
            items = currentStudent.items;
        }
        else
            items = currentOpenChild.items;

        foreach (OpenItem item in items)
        {
            if (item.itemCatalog.name == id)
            {
                Debug.Log("<ui><pet><inventory> - FoundItem() - Found " + id);
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks the name up in DataManager.instance.itemCatalogs and returns the first match or null.
    /// AddItemInventory uses this as the template for new items.
    /// </summary>
    public OpenItemCatalog FoundOpenItemCatalogFromInfoBase(string id)
    {
        Debug.LogWarning("<ui><pet><inventory> = FoundOpenItemCatalogFromInfoBase() " + id +
            " " + DataManager.instance.itemCatalogs.Count);

        foreach (OpenItemCatalog item in DataManager.instance.itemCatalogs)
        {
            if (item.name == id)
            {
                Debug.Log("<ui><pet><inventory> - Found " + id);
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks backward so that RemoveAt does not shift unvisited entries and skip a duplicate. In
    /// school mode, each removal is written back into the school tree, and currentStudent is then
    /// resolved again from the stored keys.
    /// </summary>
    public void DeleteItem(string id)
    {
        ReviewNullItemsChild();

        if (DataManager.schoolMode)
        {
            for (int i = currentStudent.items.Count - 1; i >= 0; i--)
            {
                if (currentStudent.items[i].itemCatalog.name == id)
                {
                    Debug.Log("<ui><pet><inventory> - DeleteItem() - Removed " + id + " " + i);
                    currentStudent.items.RemoveAt(i);
                    instance.SetStudentInSchool(currentStudent);
                    instance.GetCurrentStudent(); 
                }
            }
        }
        else
        {
            for (int i = currentOpenChild.items.Count - 1; i >= 0; i--)
            {
                if (currentOpenChild.items[i].itemCatalog.name == id)
                {
                    Debug.Log("<ui><pet><inventory> - DeleteItem() - Removed " + id);
                    currentOpenChild.items.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Replaces a null item list with an empty one on the current child of the active mode. A null
    /// child is left alone, so later lookups that read its items still need it to be set.
    /// </summary>
    public void ReviewNullItemsChild()
    {
        if (DataManager.schoolMode)
        {
            if (currentStudent != null && currentStudent.items == null)
            {
                currentStudent.items = new List<OpenItem>();
            }
        }
        else
        {
            if (currentOpenChild != null && currentOpenChild.items == null)
            {
                currentOpenChild.items = new List<OpenItem>();
            }
        }
    }

    public OpenItem GetItem(string id)
    {
        Debug.LogWarning("<ui><pet><inventory><pet> GetItem() - " + id);
        return null;
    }

    // PET ITEMS
    public PetItem GetPetItem(string id)
    {
        Debug.Log("<ui><pet><inventory><pet> GetPetItem() - " + id);

        if (petCatalog != null)
        {
            int totalDog = petCatalog.itemsDog.Count;
            int totalCat = petCatalog.itemsCat.Count;

            foreach (PetItem item in petCatalog.itemsDog)
            {
                if (item.id == id)
                {
                    return item;
                }
            }

            foreach (PetItem item in petCatalog.itemsCat)
            {
                if (item.id == id)
                {
                    return item;
                }
            }

            foreach (PetItem item in petCatalog.itemsAll)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
        }
        else
            Debug.LogError("<ui><pet><inventory><pet> - Pet catalog NULL");
        return null;
    }

    /// <summary>
    /// Matches by substring. A name containing "all" fits any pet, even when currentOpenPet is
    /// null. Otherwise the pet type and the item must share "dog" or "cat": with pet type
    /// "pet_dog_1", only dog names pass.
    /// </summary>
    public bool ItemEnableForPet(string nameItem)
    {
        if (nameItem.Contains("all"))
            return true;
        if (currentOpenPet.petType.name.Contains("dog") && nameItem.Contains("dog"))
            return true;
        if (currentOpenPet.petType.name.Contains("cat") && nameItem.Contains("cat"))
            return true;
        return false;
    }

    /// <summary>
    /// Concatenates the dog, cat and all-pet lists in that order without removing duplicates. With
    /// no catalog, the result is an empty list.
    /// </summary>
    public List<PetItem> GetAllPetItems()
    {
        Debug.Log("<ui><pet><inventory><pet> GetAllPetItems()");
        List<PetItem> petItems = new List<PetItem>();
        if (petCatalog != null)
        {
            foreach (PetItem item in petCatalog.itemsDog)
            {
                petItems.Add(item);
            }
            foreach (PetItem item in petCatalog.itemsCat)
            {
                petItems.Add(item);
            }
            foreach (PetItem item in petCatalog.itemsAll)
            {
                petItems.Add(item);
            }
        }
        else
            Debug.LogError("<ui><pet><inventory><pet> - Pet catalog NULL");

        return petItems;
    }

    /// <summary>
    /// Returns the first active pet's type name. With no active pet, it falls back to
    /// currentOpenPet, which must then be non-null.
    /// </summary>
    public string GetPetActived(List<OpenPet> pets)
    {
        Debug.Log("<ui><pet><inventory><pet> GetPetActived()");
        foreach (OpenPet pet in pets)
        {
            if (pet.active)
            {
                return pet.petType.name;
            }
        }
        return currentOpenPet.petType.name;
    }

    /// <summary>
    /// The pet data and sync change only while connected. The view below refreshes in every case,
    /// so offline the shown pet can differ from the stored active pet.
    /// </summary>
    public void ChangePet(string petID, UIPetView petView)
    {

        Debug.Log("<pet> - ChangePet() " + petID);

        if (!API.disconnect)
        {
            instance.SetNewOpenPetActived(petID);

            if (!DataManager.instance.InFreeMode())
            {
                CallUpdatePetsChild(GetCurrentIDChild(), GetCurrentPetsChild());
            }
        }

        petView.RefreshCheckmarksPetSelected();
        petView.avatarSelector.imgAvatar.sprite =
            petView.GetImageAvatarPetSelected();

        petView.petsManager.InstantiatePet(petID);
    }

    /// <summary>
    /// Runs in two stages: first an internet check, then a POST of the whole list. On Done, the
    /// current child's pets are replaced with the list from the static parse result of API_School
    /// or API_Child, matching schoolMode, and then saved. Result codes not listed in the switch are
    /// ignored.
    /// </summary>
    public void CallUpdatePetsChild(int chilId, List<OpenPet> pets)
    {
        Debug.Log("<childrenmanager><pet> = CallUpdatePetsChildByConsume()");
        // CHECK INTERNET
        StartCoroutine(DataManager.CheckInternet(true, (isConnected) =>
        {
            if (isConnected)
            {
                if (!API.disconnect)
                {
                    UnityWebRequest uwr;
                    uwr = DataManager.instance.apiPet.POST_Pets(chilId, pets);
                    StartCoroutine(DataManager.instance.apiPet.WFR_POST_Pets(uwr, (code) => {
                        switch (code)
                        {
                            case ResultCode.Done:
                                {
                                    if (DataManager.schoolMode)
                                    {
                                        // The server's parsed list replaces the local one, so the
                                        // stored pets reflect what the POST returned rather than
                                        // what was sent.
                                        currentStudent.pets = API_School.studentParse.pets;
                                    }
                                    else
                                        currentOpenChild.pets = API_Child.childParse.pets;
                                    DataManager.instance.SaveOpenUserData();
                                    break;
                                }
                            case ResultCode.AccessTokenExpired:
                                {
                                    // Mostramos la ventana de aviso de expiración de token
                                    ViewManager.instance.ShowWindowAdviceExpiredSession(true);
                                    break;
                                }
                            case ResultCode.Maintenance:
                                {
                                    ViewManager.instance.ShowWindowMaintenance(true);
                                    break;
                                }
                            case 0:
                                {
                                    Debug.LogError("<childrenmanager> - ERROR - General");
                                    break;
                                }
                        }
                    }));
                }
            }
        }));
    }


    // - - - - - - - SCHOOLCHILDREN
    public void GetCurrentStudent()
    {
        Debug.Log("<school> = GetCurrentStudent()");
        if (!string.IsNullOrEmpty(DataManager.OPEN_CHILD_SET_APP)
            && !string.IsNullOrEmpty(DataManager.SCHOOL_LEVEL_SET_APP)
            && !string.IsNullOrEmpty(DataManager.SCHOOL_COURSE_SET_APP))
        {
            Debug.Log("<school> - Exist student CHILD SET " + DataManager.OPEN_CHILD_SET_APP);
            // CARGAR DE LAS PREFERENCIAS EL CHILD
            currentStudent = GetStudentInSchool(
                DataManager.SCHOOL_LEVEL_SET_APP,
                DataManager.SCHOOL_COURSE_SET_APP,
                DataManager.OPEN_CHILD_SET_APP);

            if (currentStudent == null)
            {
                SetFirstStudent();
            }
        }
        else
        {
            SetFirstStudent();
        }
    }

    /// <summary>
    /// Walks levels in order and, within each level, courses in order. It chooses the first student
    /// of the first course whose list is non-empty. All three key pairs are written, in PlayerPrefs
    /// and in DataManager. If no student is found, currentStudent and the keys keep their previous
    /// values.
    /// </summary>
    public void SetFirstStudent()
    {
        Debug.LogWarning("<school> = SetFirstStudent() - Not exist CHILD_SET, set the first.");
        studentFounded = false;

        School aux = DataManager.instance.school;
        if (aux != null)
        {
            if (aux.levels != null)
            {
                List<Level> levels = aux.levels;
                if (levels.Count > 0)
                {
                    foreach (Level lv in levels)
                    {
                        if (lv.courses != null)
                        {
                            List<Course> courses = lv.courses;
                            if (courses.Count > 0)
                            {
                                foreach (Course course in courses)
                                {
                                    if (course.children != null)
                                    {
                                        List<Student> students = course.children;
                                        if (students.Count > 0)
                                        {
                                            studentFounded = true;
                                            currentStudent = students[0];
                                            currentStudentLevel = lv;
                                            currentStudentCourse = course;
                                            string schoolKey = currentStudent.childId.ToString();
                                            Debug.Log("<school><student> - childId: " + schoolKey + " lv.id: " + lv.schoolLevelId +
                                                " cr.id: " + course.courseId);
                                            PlayerPrefs.SetString(DataManager.OPEN_CHILD_SET, schoolKey); // CLave de holders
                                            DataManager.OPEN_CHILD_SET_APP = schoolKey; // La NO CLASE
                                            PlayerPrefs.SetString(DataManager.SCHOOL_LEVEL_SET, lv.schoolLevelId.ToString()); // CLave de holders
                                            DataManager.SCHOOL_LEVEL_SET_APP = lv.schoolLevelId.ToString(); // La NO CLASE
                                            PlayerPrefs.SetString(DataManager.SCHOOL_COURSE_SET, course.courseId); // CLave de holders
                                            DataManager.SCHOOL_COURSE_SET_APP = course.courseId; // La NO CLASE
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogWarning("<school><student> - Students Course NULL.");
                                    }
                                    // Leaves the course loop once a student is chosen. The same
                                    // check after this loop stops the level loop, so later levels
                                    // cannot overwrite the choice.
                                    if (studentFounded) break;
                                }
                            }
                        }
                        if (studentFounded) break;
                    }
                } // no levels
            }
            else
            {
                Debug.LogWarning("<school><student> - Levels NULL");
            }
        }
        else
        {
            Debug.LogError("<school><student> - School NULL");
        }
    }

    // HACE UNA BUSQUEDA POR LEVEL ID (UNICO) Y POR COURSE ID (UNICO)
    // LUEGO VA A BUSCAR EL ID DEL STUDENT
    // DEVUELVE EL STUDENT O NULL
    public Student GetStudentInSchool(string levelId, string courseId, string studentId)
    {
        Debug.LogWarning("<school><student> = GetStudentInSchool() - levelId " + levelId 
            + " courseId: " + courseId + " studentId: "+ studentId);
        School aux = DataManager.instance.school;
        if (aux != null)
        {
            if (aux.levels != null)
            {
                List<Level> levels = aux.levels;
                if (levels.Count > 0)
                {
                    foreach (Level lv in levels)
                    {
                        // LEVEL FOUNDED
                        if (lv.schoolLevelId.ToString() == levelId)
                        {
                            if (lv.courses != null)
                            {
                                List<Course> courses = lv.courses;
                                if (courses.Count > 0)
                                {
                                    foreach (Course course in courses)
                                    {
                                        if (course.courseId == courseId)
                                        {
                                            if (course.children != null)
                                            {
                                                List<Student> students = course.children;
                                                if (students.Count > 0)
                                                {
                                                    foreach (Student student in students)
                                                    {
                                                        if (student.childId.ToString() == studentId)
                                                        {
                                                            Debug.Log("<school><student> - Founded Student " + studentId);
                                                            return student;
                                                        }
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                Debug.LogWarning("<school><student> - Students Course NULL.");
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogWarning("<school><student> - Courses NULL");
                            }
                            break;
                        }
                    }
                } // no levels
            }
            else
            {
                Debug.LogWarning("<school><student>- Levels NULL");
            }
        }
        else
        {
            Debug.LogError("<school><student> - School NULL");
        }
        return null;

    }

    /// <summary>
    /// Finds the slot through the stored keys, not through studentUpdated.childId. It replaces
    /// every entry with the stored student id and calls SaveSchoolData after each replacement.
    /// </summary>
    public Student SetStudentInSchool(Student studentUpdated)
    {
        string levelId = DataManager.SCHOOL_LEVEL_SET_APP;
        string courseId = DataManager.SCHOOL_COURSE_SET_APP;
        string studentId = DataManager.OPEN_CHILD_SET_APP;
        Debug.LogWarning("<school><student> = SetStudentInSchool() - levelId " + levelId
        + " courseId: " + courseId + " studentId: " + studentId);
        School aux = DataManager.instance.school;
        if (aux != null)
        {
            if (aux.levels != null)
            {
                List<Level> levels = aux.levels;
                if (levels.Count > 0)
                {
                    foreach (Level lv in levels)
                    {
                        // LEVEL FOUNDED
                        if (lv.schoolLevelId.ToString() == levelId)
                        {
                            if (lv.courses != null)
                            {
                                List<Course> courses = lv.courses;
                                if (courses.Count > 0)
                                {
                                    foreach (Course course in courses)
                                    {
                                        if (course.courseId == courseId)
                                        {
                                            if (course.children != null)
                                            {
                                                List<Student> students = course.children;
                                                if (students.Count > 0)
                                                {
                                                    for (int i=0; i< students.Count; i++)
                                                    {
                                                        if (studentId == students[i].childId.ToString())
                                                        {
                                                            students[i] = studentUpdated;
                                                            DataManager.instance.SaveSchoolData();
                                                        }
                                                    }
                                                        

                                                }
                                            }
                                            else
                                            {
                                                Debug.LogWarning("<school><student> - Students Course NULL.");
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogWarning("<school><student> - Courses NULL");
                            }
                            break;
                        }
                    }
                } // no levels
            }
            else
            {
                Debug.LogWarning("<school><student>- Levels NULL");
            }
        }
        else
        {
            Debug.LogError("<school><student> - School NULL");
        }
        return null;

    }

    // DEVUELVE EL TOTAL DE ESTUDIANTES EN EL COLEGIO
    public int GetTotalStudentInSchool()
    {
        Debug.LogWarning("<school><student> = GetTotalStudentInSchool()");
        int total = 0;
        School aux = DataManager.instance.school;
        linealStudentInSchool = new List<Student>();
        if (aux != null)
        {
            if (aux.levels != null)
            {
                List<Level> levels = aux.levels;
                if (levels.Count > 0)
                {
                    foreach (Level lv in levels)
                    {
                        if (lv.courses != null)
                        {
                            List<Course> courses = lv.courses;
                            if (courses.Count > 0)
                            {
                                foreach (Course course in courses)
                                {
                                    if (course.children != null)
                                    {
                                        total += course.children.Count;
                                        foreach (Student st in course.children)
                                        {
                                            linealStudentInSchool.Add(st);
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogWarning("<school><student> - Students Course NULL. " + course.courseId);
                                    }
                                }
                            }
                        }

                    }
                } // no levels
            }
            else
            {
                Debug.LogWarning("<school><student>- Levels NULL");
            }
        }
        else
        {
            Debug.LogError("<school><student> - School NULL");
        }
        return total;

    }

    public void CalculateSchoolIntelligence()
    {
        Debug.LogWarning("<school><intelligence> = CalculateSchoolIntelligence()");
        intelligencesStudent = new List<IntelligenceDataChild>();
        schoolIntelligenceData = new IntelligenceDataChild();
        // The flat list is rebuilt only when it is missing or empty, so students added after an
        // earlier call are not picked up here until GetTotalStudentInSchool runs again.
        if (linealStudentInSchool == null) GetTotalStudentInSchool();
        if (linealStudentInSchool.Count == 0) GetTotalStudentInSchool();
        // The current language is passed as the enum name text, and each student's data is loaded
        // for that language.
        string language = DataManager.lang.ToString();
        foreach (Student st in linealStudentInSchool)
        {
            Debug.LogWarning("<school><intelligence> - " + st.name);
            inteAuxPrimary = DataManager.instance.GetIntelligencesChildInFile(st.childId.ToString(), language);
            if (inteAuxPrimary != null)
            {
                intelligencesStudent.Add(inteAuxPrimary);
                foreach (Intelligence inte in inteAuxPrimary.intelligences)
                {
                    // Each intelligence is merged into the school totals through
                    // AddSameIntelligence. Students with no data in this language add nothing.
                    schoolIntelligenceData.AddSameIntelligence(inte);// Create copy and add the same
                }
            }
        }
    }
}
