/*
 * Runs a painting activity: on start it sets up asset lookup, builds a scrolling grid of template
 * choices, creates a tool bar plus colour and width pickers over a drawing canvas, and plays a
 * spoken prompt. SetCurrentTemplate clears the strokes and shows the chosen template image behind
 * them, awarding the activity result the first time it runs. CreateFolderOptionSelector fills a
 * second grid from folderSelected, and indexCanvas records which grid GoBackSelector steps back
 * to. ToolBar turns taps into one selected ToolButton and reports each change by name through two
 * callbacks, which SetTool and UnsetTool map onto brush settings or panels. ToolButton only
 * animates its pressed state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.EventSystems;


public class K5_GME_PMC : LearningActivity
{
	[HideInInspector]
	public enum cards{ 
	UAC_PMCP
	}       
	/// <summary>
	/// Lower end of the brush base size that Update interpolates to; the brush tools change it, the
	/// eraser does not.
	/// </summary>
	private float minBase = 0.5f;

	/// <summary>
	/// Static, so once set it stays set for later instances of the activity in the same run, and
	/// the reward in SetCurrentTemplate is given once.
	/// </summary>
	[HideInInspector]
	public static bool played;
	
	public GameObject drawingCanvas;
    const string folder = "AssetBundle/K5_GME_PMC/";
	
    public BrushDrawer drawer;
    
    GameObject colorSelector;
    GameObject sizeSelector;
    
    /// <summary>
    /// Option label sent with the card id when the first template is applied.
    /// </summary>
    [HideInInspector]
    public static string LABEL_PAINTED = "masterpiece_painted";

    [Header("IMG TEMPLATE")]
    public RawImage rawImageTemplate;    

    public GameObject buttonBack;

    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    GameObject toolBar;
    public AudioSource audioTakePhoto;
        
    /// <summary>
    /// Asset lookup; every vfs.Get in Start and PrepareInstructions relies on the locations being
    /// added first.
    /// </summary>
    VFS vfs;

    [Header("TEMPLATE SELECTOR")]
    public CanvasGroup canvasGroupSelector;
    /// <summary>
    /// 0 while the initial grid is shown, 1 while a folder grid is shown; GoBackSelector reads and
    /// lowers it.
    /// </summary>
    [HideInInspector]
    public int indexCanvas;
    public Transform contentInitial;
    public CanvasGroup canvasGroupFolder;
    public Transform contentFolder;
    public GameObject rowSelector;
    public GameObject templateNew;
    public GameObject templateSingle;
    public GameObject templateFolder;
    /// <summary>
    /// Running y offset of the next row; each grid builder resets it and then lowers it by one row
    /// height per row.
    /// </summary>
    float currentPosYInitial;
    /// <summary>
    /// The NEW entry has no image, and the folder entries carry the option count that
    /// CreateFolderOptionSelector later uses as the number of slots to fill from the matching list
    /// below.
    /// </summary>
    public List<TemplateInfo> templateInfoInitial = new List<TemplateInfo>{        
        new TemplateInfo(TypeTemplateOption.NEW,null),
        new TemplateInfo(TypeTemplateOption.FOLDER_DRAW,"template_artwork_davinci_monalisa", FolderDrawOption.MASTERPIECES, 5),
        new TemplateInfo(TypeTemplateOption.FOLDER_DRAW,"template_redcap_basket",FolderDrawOption.REDCAP, 7),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_vangogh_starring_night"),
    };
    /// <summary>
    /// Indexed from 0 up to the folder's count, so that count must not exceed this list's length (7
    /// entries here).
    /// </summary>
    public List<TemplateInfo> templateRedCap = new List<TemplateInfo>{
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_basket"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_grandma"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_mother_giving"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_mother_kiss"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_wolf_shaken_woodcutter"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_wolf_sleeping"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_redcap_woodcutter"),
    };
    /// <summary>
    /// Same rule as the list above, with 5 entries.
    /// </summary>
    public List<TemplateInfo> templateMasterpieces = new List<TemplateInfo> {
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_davinci_monalisa"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_edmunch_grito"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_magrite_son_of_man"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_picasso_woman"),
        new TemplateInfo(TypeTemplateOption.SINGLE_DRAW,"template_artwork_vangogh_starring_night"),
    };

    /// <summary>
    /// Row and option sizes shared by the two grid builders and SetSizeAndPosition; each builder
    /// recomputes them before use.
    /// </summary>
    float wRow;
    float hRow;
    float wOpt;
    float hOpt;
    /// <summary>
    /// Scratch reference reused for whichever option is being sized.
    /// </summary>
    RectTransform rectTemp;

	UITemplateDrawOption template;
	/// <summary>
	/// Set by SetInfoTemplate to the option just created, so the grid builders can configure that
	/// option right after the call.
	/// </summary>
	UITemplateDrawOption tdo;

	/// <summary>
	/// Must be assigned before CreateFolderOptionSelector runs, which reads its folder and option
	/// count.
	/// </summary>
	[HideInInspector]
	public UITemplateDrawOptionFolder folderSelected;

    /// <summary>
    /// Describes one grid slot; entries built with the two-argument constructor keep the default
    /// folder value and a folder count of 0.
    /// </summary>
    public class TemplateInfo{
        public string idImg;
        public TypeTemplateOption type;
        public FolderDrawOption folderOption;
        public int numOptionsFolder;

        public TemplateInfo(TypeTemplateOption type, string id){
            this.type = type;
            this.idImg = id;
        }
        public TemplateInfo(TypeTemplateOption type, string id, FolderDrawOption folder, int num){
            this.type = type;
            this.idImg = id;
            this.folderOption = folder;
            this.numOptionsFolder = num;
        }
    }

    /// <summary>
    /// Banner styling is set in Awake so it is in place before Start builds the rest.
    /// </summary>
    void Awake()
    {
    	ViewManager.instance.bannerCompanion.SetBannerWhite();
    }
    /// <summary>
    /// Step order matters: asset locations first, then the grids and audio that load through them,
    /// then the drawer, whose canvas the colour selector needs.
    /// </summary>
    void Start()
    {
        ActivityManager.isGame = true;
        ActivityManager.instance.DisplayButtonExitFirst();
        
        ActivityManager.activityIntelligence = "VIS";
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_GME_PMC",true);
        ActivityManager.instance.InitAttemps("K5_GME_PMC",true);

        vfs = new VFS();

        // With the bundle manager present, assets are looked up under the language folder first
        // and then the root; otherwise local folders are used, including a language-specific sound
        // folder.
        if(ABManager.GetInstance()!=null)
        {
            vfs.useAB = true;
            vfs.AddLocation("/"+DataManager.lang.ToString()+"/");
            vfs.AddLocation("/");
        }
        else // IDE
        {        
            vfs.AddLocation(folder);
            vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/"+DataManager.lang.ToString()+"/");
        }
        
        // Builds the grid before the prompt coroutine starts, and PrepareInstructions must run
        // before PlayChooseTemplate, which reads clips 0 and 1 from its list.
        CreateInitialSelector();
        PrepareInstructions();
        drawer.Init();

        // The callbacks are assigned right after AddComponent; the ToolBar's own Start, which
        // selects the first button and fires onToolSelect, runs later, so SetTool receives that
        // first selection.
        toolBar = Instantiate(vfs.Get<GameObject>("toolBar"));
        toolBar.transform.SetParent(drawingCanvas.transform, false);
        toolBar.AddComponent<ToolBar>();
        toolBar.GetComponent<ToolBar>().onToolSelect = SetTool;
        toolBar.GetComponent<ToolBar>().onToolUnselect = UnsetTool;

        // rescale the tool bar if too big
        float maxSize = GetComponent<RectTransform>().rect.width;
        // Shrinks uniformly to fit the activity width, e.g. a 1350-wide bar in a 1080-wide panel
        // gets scale 1080/1350 = 0.8; a narrower bar is left at scale 1.
        float sz = toolBar.GetComponent<RectTransform>().rect.width;
        if(sz > maxSize)
        {
            toolBar.transform.localScale = maxSize/sz*Vector3.one;
        }

        colorSelector = Instantiate(vfs.Get<GameObject>("ColorSelector"));
        colorSelector.transform.SetParent(drawingCanvas.transform, false);
        ColorSelector c = colorSelector.AddComponent<ColorSelector>();
        // The selector is given the drawer's canvas before Init so it can act on that canvas; it
        // starts hidden until the palette tool is chosen.
        c.dcanvas = drawer.drawingCanvas;
        c.Init();
        colorSelector.SetActive(false);

        sizeSelector = Instantiate(vfs.Get<GameObject>("WidthSelector"));
        sizeSelector.transform.SetParent(drawingCanvas.transform, false);
        sizeSelector.SetActive(false);
        // Update maps this value to the brush size: with minBase 0.5, 1 - 0.8333333 ≈ 0.1667 gives
        // 0.5 + 1.5 × 0.1667 ≈ 0.75.
        sizeSelector.GetComponent<Slider>().value = .8333333f;

        (drawingCanvas.transform.GetObject("undoButton")).GetComponent<Image>().sprite = vfs.Get<Sprite>("UI/icon_paint_2d_button_arrow_left_undo");
        (drawingCanvas.transform.GetObject("redoButton")).GetComponent<Image>().sprite = vfs.Get<Sprite>("UI/icon_paint_2d_button_arrow_right_redo");

        StartCoroutine(PlayChooseTemplate());

		ActivityManager.instance.ShowButtonExit(false);
    	ActivityManager.instance.PlayTimer();
    }

    /// <summary>
    /// Recomputes the brush base size every frame from the slider, reversed: slider 1 gives
    /// minBase, slider 0 gives 2.0; with minBase 0.1 the default slider gives about 0.42.
    /// </summary>
    private void Update()
    {
        if(sizeSelector!=null)
            drawer.baseSize = Mathf.Lerp(minBase, 2.0f, 1.0f-sizeSelector.GetComponent<Slider>().value);
    }

    /// <summary>
    /// The texture is refreshed after Undo and Redo so the change shows on screen.
    /// </summary>
    public void Undo()
    {
        drawer.drawingCanvas.Undo();
        drawer.UpdateTexture();
    }
    public void Redo()
    {
        drawer.drawingCanvas.Redo();
        drawer.UpdateTexture();
    }

    /// <summary>
    /// Called by ToolBar for the tool being left, before SetTool for the new one, so leaving the
    /// eraser turns eraser mode off before the next brush is set; leaving a brush tool changes
    /// nothing, so its settings persist while the palette or size panel is open.
    /// </summary>
    void UnsetTool(string name)
    {
        if(name == "palette"){
            colorSelector.SetActive(false);
            return;
        }

        if(name == "size")
        {
            sizeSelector.SetActive(false);
            return;
        }

        if(name=="eraser")
        {
            drawer.drawingCanvas.eraserMode = false;
            return;
        }

        if(name == "camera")
        {
            return;
        }
    }

    /// <summary>
    /// Maps a tool button name to brush settings or to a panel; names not matched do nothing.
    /// </summary>
    void SetTool(string name)
    {
        if(name == "regular"){
            minBase = 0.1f;
            drawer.drawingCanvas.brushNoise = 0.0f;
            drawer.SetPenSize(0.03f);
            drawer.drawingCanvas.brushFade = 1.0f/10000;
            return;
        }

        // Only the eraser sets eraser mode; UnsetTool clears it when another tool is picked.
        if(name == "eraser"){
            drawer.drawingCanvas.eraserMode = true;
            drawer.drawingCanvas.brushNoise = 0.0f;
            drawer.SetPenSize(0.03f);
            drawer.drawingCanvas.brushFade = 0f;
            return;
        }

        if(name == "wide"){
            minBase = 0.1f;
            drawer.drawingCanvas.brushNoise = 0.0f;
            drawer.SetPenSize(0.05f);
            drawer.drawingCanvas.brushFade = 1.0f/10000;
            return;
        }

        // Pencil is the only tool with full brush noise, and it restores minBase to 0.5 after
        // regular or wide lowered it to 0.1.
        if(name == "pencil"){
            minBase = 0.5f;
            drawer.drawingCanvas.brushNoise = 1.0f;
            drawer.drawingCanvas.brushFade = 0.0f;
            drawer.SetPenSize(0.005f);
            return;
        }

        // Panels stay open only while their tool is selected, because UnsetTool hides them on the
        // next selection.
        if(name == "palette"){
            colorSelector.SetActive(true);
            return;
        }

        if(name == "size"){
            sizeSelector.SetActive(true);
            return;
        }

        // Camera is a one-shot action: the coroutine returns to the previous tool when it
        // finishes.
        if(name == "camera")
        {
            TakePicture();
            return;
        }
    }

    /// <summary>
    /// Locks the tool bar for about one second so taps cannot change tools mid-capture, with
    /// half-second pauses before and after the capture.
    /// </summary>
    IEnumerator TakePictureCR()
    {
        toolBar.GetComponent<ToolBar>().locked = true;
        yield return new WaitForSeconds(0.5f);
        audioTakePhoto.Play();
        // The file name is built from the current time down to seconds, so captures in different
        // seconds get different names.
        ScreenshotManager.SaveScreenshot("bridelor_draw_"+System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),"BrideLor","png");
        yield return new WaitForSeconds(0.5f);
        toolBar.GetComponent<ToolBar>().locked = false;
        // Selecting the previous tool unselects the camera and re-applies that tool's settings
        // through SetTool.
        toolBar.GetComponent<ToolBar>().GoPrevTool();
    }

    public void TakePicture()
    {
        Debug.Log(" - TakePicture()");
        StartCoroutine(TakePictureCR());
    }

    /// <summary>
    /// Clears existing strokes before showing the new template behind them.
    /// </summary>
    public void SetCurrentTemplate(Texture texture)
    {
        drawer.Clear();

        rawImageTemplate.texture = texture;      

        // Gives coins and records the card option and attempt once per run, guarded by the static
        // flag.
        if(!played){
			played = true;
			ActivityManager.instance.coins.coinsTotalWon = 5;
			ActivityManager.instance.SetOptionInCard(true,K5_GME_PMC.cards.UAC_PMCP.ToString(),LABEL_PAINTED,false);
			ActivityManager.instance.AddAttempt(K5_GME_PMC.cards.UAC_PMCP.ToString(),LABEL_PAINTED,true); 
		}

    }

    /// <summary>
    /// Fades a panel fully in or out and toggles input on it with the same flag, so a hidden panel
    /// neither shows nor catches taps.
    /// </summary>
    public void ShowTemplateSelector(CanvasGroup canvasGroup, bool show)
    {
        if(show){
            canvasGroup.alpha = 1;
        }
        else{
            canvasGroup.alpha = 0;
        }   

        canvasGroup.interactable =  show;
        canvasGroup.blocksRaycasts = show;
    }

    /// <summary>
    /// From the initial grid (0) it closes the activity; from 1 it returns to the initial grid and
    /// replays the prompt; from 2 it returns to the folder grid. Values above 2 are only lowered,
    /// and negative values change nothing.
    /// </summary>
    public void GoBackSelector()
    {
        if(indexCanvas==0){
            ActivityManager.instance.CloseActivity(ActivityManager.CLOSE_ACTIVITY.IN_ACTIVITY);
            return;
        }
        else if(indexCanvas>0){
            indexCanvas --;
        }

        Debug.Log("- GoBackSelector() "+indexCanvas);

        switch(indexCanvas){
            case 0:
                ShowTemplateSelector(canvasGroupSelector, true);
                ShowTemplateSelector(canvasGroupFolder, false);
                StartCoroutine(PlayChooseTemplate());
            break;
            case 1:
                ShowTemplateSelector(canvasGroupFolder, true);
                ShowTemplateSelector(canvasGroupSelector, false);
            break;
        }
    }

    /// <summary>
    /// Lays out templateInfoInitial two per row, top to bottom, creating the option object that
    /// matches each entry's type.
    /// </summary>
    public void CreateInitialSelector()
    {
        // For a 1080×1920 screen this starts rows at y = -384, with rows 1080 × 702, options 432 ×
        // 631.8, and the content 2 × 702 + 384 = 1788 tall for the four entries.
        currentPosYInitial = -DataManager.instance.height * 20 / 100; // Dependiendo del toolbar y banner
        Debug.Log("<ui> w: "+DataManager.instance.width+" "+DataManager.instance.height);
        RectTransform rectInitialContent = contentInitial.GetComponent<RectTransform>();
        wRow = DataManager.instance.width;
        hRow = DataManager.instance.width * 65 /100;
        wOpt = wRow * 40 / 100;
        hOpt = hRow * 90 / 100;
        Debug.Log("<ui> - wRow: "+wRow+" hRow: "+hRow);
        int numOptions = templateInfoInitial.Count;
        int indexOption = 0;
        int numRows = 0;
        // Rounds up so an odd count still gets a row for its last entry, e.g. 5 options give 3
        // rows.
        if(numOptions %2 == 0)
            numRows = numOptions / 2;
        else
            numRows = numOptions / 2 + 1;
        Debug.Log("<ui> - numRows: "+numRows+" numOptions: "+numOptions);
        float totalHeightContent = numRows * hRow + -1 * currentPosYInitial;
        contentInitial.GetComponent<RectTransform>();
        rectInitialContent.sizeDelta = new Vector2(rectInitialContent.rect.xMin, totalHeightContent);
        
        for (int r = 0; r < numRows; r++)
        {
            GameObject go = Instantiate(rowSelector);
            go.name = "row_"+r;
            go.transform.SetParent(contentInitial, false);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(wRow, hRow);
            rect.anchoredPosition = new Vector2(0, currentPosYInitial);
            // Each row holds exactly two slots; a slot beyond the last entry gets an invisible,
            // non-interactive placeholder.
            for (int o = 0; o < 2; o++)
            {
                TemplateInfo tem = null;
                if(indexOption < numOptions){
                    tem = templateInfoInitial[indexOption];

                    // SetInfoTemplate must run before the tdo lines below, since it is what points
                    // tdo at the new option.
                    switch(tem.type){
                        case TypeTemplateOption.NEW:
                            GameObject go1 = Instantiate(templateNew);
                            go1.transform.SetParent(rect.transform, false);
                            SetSizeAndPosition(go1);
                            SetInfoTemplate(go1, tem);
                        break;
                        case TypeTemplateOption.SINGLE_DRAW:
                            GameObject go2 = Instantiate(templateSingle);
                            go2.transform.SetParent(rect.transform, false);
                            SetSizeAndPosition(go2);
                            SetInfoTemplate(go2, tem);
                            tdo.idImage = tem.idImg;
                            tdo.SetTemplateSingle();
                        break;
                        case TypeTemplateOption.FOLDER_DRAW:
                            GameObject go3 = Instantiate(templateFolder);
                            go3.transform.SetParent(rect.transform, false);
                            SetSizeAndPosition(go3);
                            SetInfoTemplate(go3, tem);
                            tdo.idImage = tem.idImg;
                            // Folder options copy their folder and count onto the folder
                            // component, which CreateFolderOptionSelector later reads through
                            // folderSelected.
                            UITemplateDrawOptionFolder folder = tdo.GetComponent<UITemplateDrawOptionFolder>();
                            folder.folder = tem.folderOption;
                            folder.numOptions = tem.numOptionsFolder;
                            switch(folder.folder){
                                case FolderDrawOption.REDCAP:
                                    tdo.SetTemplateSingleFromFolder(FolderDrawOption.REDCAP);
                                    folder.textBarName.text = DataManager.instance.GetTextActivities("folder_name_templates_redcap");
                                    folder.SetColorBar("#A483FB");
                                break;
                                case FolderDrawOption.MASTERPIECES:
                                    tdo.SetTemplateSingleFromFolder(FolderDrawOption.MASTERPIECES);
                                    folder.textBarName.text = DataManager.instance.GetTextActivities ("folder_name_templates_masterpieces");
                                    folder.SetColorBar("#EB6E69");
                                break;
                            }
                        break;
                    }                                    
                    indexOption ++;
                }
                else{
                    GameObject go4 = Instantiate(templateNew);
                    go4.transform.SetParent(rect.transform, false);
                    rectTemp = go4.GetComponent<RectTransform>();
                    rectTemp.sizeDelta = new Vector2(wOpt, hOpt);
                    CanvasGroup cg = go4.GetComponent<CanvasGroup>();
                    cg.alpha = 0;
                    cg.interactable = false;
                    cg.blocksRaycasts = false;
                }                
            }
            // Rows step downward by one row height.
            currentPosYInitial = currentPosYInitial - hRow;
        }
    }

    /// <summary>
    /// Only sets the size; positioning comes from the row object it is parented to.
    /// </summary>
    void SetSizeAndPosition(GameObject obj){
        rectTemp = obj.GetComponent<RectTransform>();
        rectTemp.sizeDelta = new Vector2(wOpt, hOpt);
    }
    /// <summary>
    /// Also stores the option in tdo for the caller and links it back to this script.
    /// </summary>
    void SetInfoTemplate(GameObject obj, TemplateInfo tem){
        tdo = obj.GetComponent<UITemplateDrawOption>();
        tdo.type = tem.type;
        tdo.mainScript = this;
    }

    /// <summary>
    /// Builds the grid for folderSelected, taking entries from the matching list; its count must
    /// not exceed that list's length.
    /// </summary>
    public void CreateFolderOptionSelector()
    {
        Debug.LogWarning(">> CreateFolderOptionSelector()");
        // Starts nearer the top (5 % of height) than the initial grid, and takes row width from
        // the content rect rather than the screen width.
        currentPosYInitial = -DataManager.instance.height * 5 / 100; // Dependiendo del toolbar y banner
        RectTransform rectInitialContent = contentFolder.GetComponent<RectTransform>();
        wRow = rectInitialContent.rect.width;
        hRow = rectInitialContent.rect.width * 65 /100;
        wOpt = wRow * 40 / 100;
        hOpt = hRow * 90 / 100;
        Debug.Log(" - wRow: "+wRow+" hRow: "+hRow);
        List<TemplateInfo> listTemplateInfo = new List<TemplateInfo>();
        // Any other folder value leaves the list empty, and indexing it would then fail for a
        // positive count.
        switch(folderSelected.folder){
            case FolderDrawOption.REDCAP:
            listTemplateInfo = templateRedCap;
            break;
            case FolderDrawOption.MASTERPIECES:
            listTemplateInfo = templateMasterpieces;
            break;
        }
        // For the red cap folder 7 options give 4 rows, the last row holding one template and one
        // hidden placeholder.
        int numOptions = folderSelected.numOptions;
        int indexOption = 0;
        int numRows = 0;
        if(numOptions %2 == 0)
            numRows = numOptions / 2;
        else
            numRows = numOptions / 2 + 1;
        Debug.Log(" - numRows: "+numRows+" numOptions: "+numOptions);
        float totalHeightContent = numRows * hRow + -1 * currentPosYInitial;
        contentFolder.GetComponent<RectTransform>();
        rectInitialContent.sizeDelta = new Vector2(rectInitialContent.rect.xMin, totalHeightContent);
        // Rows from an earlier opening are deactivated, not destroyed, before the new rows are
        // added.
        foreach (Transform t in contentFolder)
        {
            t.gameObject.SetActive(false);
        }
        for (int r = 0; r < numRows; r++)
        {

            GameObject go = Instantiate(rowSelector);
            go.name = "row_"+r;
            go.transform.SetParent(contentFolder, false);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(wRow, hRow);
            rect.anchoredPosition = new Vector2(0, currentPosYInitial);
            for (int o = 0; o < 2; o++)
            {
                TemplateInfo tem = null;
                if(indexOption < numOptions){
                    tem = listTemplateInfo[indexOption];

                    GameObject go1 = Instantiate(templateSingle);
                    go1.transform.SetParent(rect.transform, false);
                    SetSizeAndPosition(go1);
                    SetInfoTemplate(go1, tem);
                    tdo.idImage = tem.idImg;

                    switch(folderSelected.folder){
                        case FolderDrawOption.REDCAP:
                        tdo.SetTemplateSingleFromFolder(FolderDrawOption.REDCAP);
                        break;
                        case FolderDrawOption.MASTERPIECES:
                        tdo.SetTemplateSingleFromFolder(FolderDrawOption.MASTERPIECES);
                        break;
                    }
                    indexOption ++;
                }
                else{
                    GameObject go2 = Instantiate(templateNew);
                    go2.transform.SetParent(rect.transform, false);
                    rectTemp = go2.GetComponent<RectTransform>();
                    rectTemp.sizeDelta = new Vector2(wOpt, hOpt);
                    CanvasGroup cg = go2.GetComponent<CanvasGroup>();
                    cg.alpha = 0;
                    cg.interactable = false;
                    cg.blocksRaycasts = false;
                }
            }
            currentPosYInitial = currentPosYInitial - hRow;
        }
    }

    /// <summary>
    /// Order of the two clips fixes their indices: 0 for the choose-template prompt, 1 for the
    /// paint prompt.
    /// </summary>
    void PrepareInstructions()
    {   
        instructionsCompanion = new List<AudioClip>();

        AudioClip a = vfs.Get<AudioClip>("companion_choose_template_or_start_scrath");
        instructionsCompanion.Add(a);
        a = vfs.Get<AudioClip>("companion_lets_paint");
        instructionsCompanion.Add(a);        
    }

     /// <summary>
     /// The clip's name doubles as the key for the banner text, so text and audio keys must match.
     /// </summary>
     public IEnumerator PlayChooseTemplate()
    {
        audioSource.clip = instructionsCompanion[0]; 
        audioSource.Play();
        if(!audioSource.clip)
        {
            Debug.Log("NULL");
        }
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextActivities(audioSource.clip.name));          
        ViewManager.instance.bannerCompanion.ShowMessage();
        yield return new WaitForSeconds(audioSource.clip.length);
    }
    /// <summary>
    /// Same pattern as PlayChooseTemplate, but on one line, with the banner kept up one second
    /// longer than the clip.
    /// </summary>
    public IEnumerator PlayLetsPaint()
    {
        audioSource.clip = instructionsCompanion[1]; 
        audioSource.Play();
        if(!audioSource.clip)
        {
            Debug.Log("NULL");
        }
           
        ViewManager.instance.bannerCompanion.SetOneLine(DataManager.instance.GetTextActivities(audioSource.clip.name));   
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length+1);
        yield return new WaitForSeconds(audioSource.clip.length);
    }
}

/// <summary>
/// Holds one selected ToolButton at a time and reports selection changes by name; child objects
/// whose names start with '_' are decoration, not buttons.
/// </summary>
public class ToolBar : MonoBehaviour, IPointerDownHandler
{
    public float yOffset = 12;

    /// <summary>
    /// Filled once in Init, in child order.
    /// </summary>
    ToolButton[] buttons;
    ToolButton current;
    Canvas canvas;
    /// <summary>
    /// The tool active before the current one; GoPrevTool returns to it after the camera action.
    /// </summary>
    ToolButton prev;
    Transform highl;

    /// <summary>
    /// While true, taps are ignored; the activity sets it during a picture.
    /// </summary>
    [HideInInspector]
    public bool locked;

    /// <summary>
    /// Called with the new tool's name, after onToolUnselect for the old one.
    /// </summary>
    public System.Action<string> onToolSelect;
    public System.Action<string> onToolUnselect;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Does nothing until a second tool has been selected.
    /// </summary>
    public void GoPrevTool()
    {
        if(prev != null)
            SetTool(prev);
    }

    /// <summary>
    /// Reselecting the current tool is ignored, so callbacks fire only on a real change.
    /// </summary>
    public void SetTool(ToolButton b)
    {
        if(b == current)
            return;

        // The highlight moves only horizontally, to the new button's x.
        prev = current;
        var pos = highl.position;
        pos.x = b.transform.position.x;
        highl.position = pos;

        // On the first call in Init there is no current tool, so only onToolSelect fires.
        if(current != null)
        {
            current.SetPressed(false);
            if(onToolUnselect != null)
                onToolUnselect(current.name);
        }

        current = b;
        b.SetPressed(true);

        if(onToolSelect != null)
            onToolSelect(b.gameObject.name);
    }

    #region EventSystems

    /// <summary>
    /// A tap anywhere on the bar picks the nearest button, even between buttons.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(locked)
            return;
        
        // A null camera treats the screen point as lying directly on the canvas plane.
        Vector3 worldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), eventData.position, null, out worldPos);

        // works better than collider based on basic test
        
        float minDist = 1e16f;
        // Compares squared distances, which keep the same order as real distances without a square
        // root; the large start value lets the first button always win its comparison.
        ToolButton minButton = null;
        Vector2 bp = (Vector2)worldPos;
        foreach(var b in buttons)
        {
            float dist = ((Vector2)b.transform.position - bp).sqrMagnitude;
            if(dist < minDist)
            {
                minDist = dist;
                minButton = b;
            }
        }

        SetTool(minButton);        
    }

    /// <summary>
    /// Guarded so a manual call and the call from Start set up the bar only once.
    /// </summary>
    public void Init()
    {
        if(started)
            return;

        started = true;

        highl = transform.Find("_highlight");
        canvas = GetComponentInParent<Canvas>();
        int n = 0;
        // Two passes: the first counts the buttons so the array can be sized, the second adds the
        // ToolButton components.
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).name[0] != '_')
                n++;
        }

        buttons = new ToolButton[n];
        n = 0;
        for(int i = 0; i < transform.childCount; i++)
        {
            if(transform.GetChild(i).name[0] != '_')
            {
                buttons[n] = transform.GetChild(i).gameObject.AddComponent<ToolButton>();
                buttons[n].yOffset = yOffset;
                n++;
            }
        }

        // The first non-underscore child becomes the starting tool and triggers onToolSelect.
        SetTool(buttons[0]);
    }

    private bool started = false; // for manual init
    #endregion
}

/// <summary>
/// Eases its own local y toward a raised position while pressed and back to its start height
/// otherwise.
/// </summary>
public class ToolButton : MonoBehaviour
{
    /// <summary>
    /// Overwritten by ToolBar.Init with the bar's own offset.
    /// </summary>
    public float yOffset = 10.0f;
    float startY;
    GameObject highlight;
    
    bool pressed;
    public void SetPressed(bool p)
    {   
        Debug.Log(" - press!");
        pressed = p;      
    }

    /// <summary>
    /// The resting height is read once at Start, after layout has placed the button.
    /// </summary>
    void Start() {
        startY = transform.localPosition.y;
    }

    /// <summary>
    /// Each frame closes a fraction 2 × deltaTime of the gap, about 3.3 % per frame at 60 fps, so
    /// motion slows as it nears the target.
    /// </summary>
    void Update()
    {
        transform.localPosition = new Vector3(transform.localPosition.x,
            Mathf.Lerp(transform.localPosition.y, startY + (pressed ? yOffset : 0), Time.deltaTime * 2),
            transform.localPosition.z);
    }

}
