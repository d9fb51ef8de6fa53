/*
 * Runs a colouring activity. For each of four levels, it plays two drawings chosen after a
 * shuffle, and the player paints each shape in a target colour from a palette. Start sets up asset
 * lookup, shuffles the levels, registers with ActivityManager, hooks Drawer.onDrawingComplete and
 * loads the first drawing. NextDrawing sets the pen, card, drawer and palette, and the palette's
 * first callback starts drawing after a short delay. Completion advances the bar, plays
 * congratulations and then loads the next drawing or the finish view. Companion instructions run
 * as coroutines and turn off the input blocker when they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class K5_LVN_DCC : LearningActivity
{
    public enum cards {UAC_IAC_}
    
    public UIHandMove handHindPaint;
    [Tooltip("Activity audiosource")]
    public AudioSource audioSource;
    public Image blocker;


    public LinearProgressBar progressBar;

   
    /// <summary>
    /// colors holds palette indices, and color_id is the first of them, fixed at construction as
    /// the target colour; an empty array throws here. The card id defaults to "fc_" + id + "_1",
    /// for example "fc_sun_1", unless the second constructor supplies one, as ball does.
    /// </summary>
    struct Drawing
    {
        public string id;
        public string card_id;
        public int[] colors;
        public int color_id;

        public Drawing(string id, int[] colors)
        {
            this.id = id;
            this.card_id = "fc_" + id + "_1";
            this.colors = colors;
            color_id = colors[0];
        }
        
        public Drawing(string id, int[] colors, string cid)
        {
            this.id = id;
            this.card_id = cid;
            this.colors = colors;
            color_id = colors[0];
        }
    }

    /// <summary>
    /// Pen size as a fraction of the canvas for each level, indexed by levelId; it shrinks from
    /// 0.04 to 0.02 as the levels advance.
    /// </summary>
    private float[] levelsBS = new float[] {0.04f,0.04f,0.03f,0.02f};

    /// <summary>
    /// Each inner array is one level. After the shuffle in Start, only its first two entries are
    /// played, because DrawingFinishCR moves to the next level after two drawings.
    /// </summary>
    Drawing[][] levels = new Drawing[][]
    {

        new Drawing[]
        {
            new Drawing("dolphin", new int[] {0, 5}),
            new Drawing("sun", new int[] {5, 0, 2}),
            new Drawing("zeppelin", new int[] {4, 0}),
            new Drawing("yeti", new int[] {0, 4}),
        },
        
        new Drawing[]
        {
            new Drawing("jaguar", new int[] {5, 0, 1,}),
            new Drawing("xylophone", new int[] {3, 6, 7}),
            new Drawing("planet", new int[] {0, 5, 3}),
            new Drawing("karate", new int[] {1, 0, 4})
        },

        new Drawing[]
        {
            new Drawing("ball", new int[] {2, 0, 3, 6},"fc_ball_2"),
            new Drawing("nest", new int[] {6, 3, 2, 1}),
            new Drawing("windsurf", new int[] {4, 6, 3, 0}),
            new Drawing("lizard", new int[] {1, 0, 4, 5}),
        },
        
        new Drawing[]
        {
            new Drawing("quixote", new int[] {2, 1, 3, 6, 7}),
            new Drawing("turtle", new int[] {6, 0, 1, 2, 5}),
            new Drawing("flower", new int[] {1, 0, 4, 6, 7}),
            new Drawing("magic", new int[] {7, 1, 3, 0, 2})
        }
      
    };


    #region VirtualFileSystem

    VFS textVfs;

    #endregion

    
    private int levelId = 0;
    private int drawingId = 0;

    bool begin = true;

    bool isDrawing = false;

    void Awake()
    {
        ViewManager.instance.bannerCompanion.SetBannerBlue();
    }

    void Start()
    {
        textVfs = new VFS();

        // With an asset bundle manager present, assets load from bundle locations; otherwise they
        // load from project folder paths, both including the current language.
        if (ABManager.GetInstance() != null)
        {
            textVfs.useAB = true;

            textVfs.AddLocation("Drawings/");
            textVfs.AddLocation("/" + DataManager.lang + "/");
        }
        else
        {
            textVfs.AddLocation("AssetBundle/K5_LVN_DCC/Drawings/");
            textVfs.AddLocation("AssetBundle/Experiences/Sounds/"+DataManager.lang+"/");
            textVfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/"+ DataManager.lang +"/");
            
        }



        foreach (var drawing in levels)
        {
            // Shuffling in place changes which two drawings of each level are played on each run.
            MathUtils.Shuffle(drawing);
        }


        SetUpElementsUIChallenge();
       
        // Four levels times two drawings gives eight steps, and DrawingFinishCR increases the bar
        // once per completed drawing.
        ActivityManager.instance.bar.SetInfo(levels.Length * 2,false);
            
        ActivityManager.instance.LoadInfoIntelligenceSimulate("K5_LVN_DCC", false);
        ActivityManager.instance.InitAttemps("K5_LVN_DCC", false);
        PrepareInstructions();
        ActivityManager.instance.PrepareCongratsCompanion();
        
        drawer.onDrawingComplete = () =>
        {
            StartCoroutine(DrawingFinishCR());
        };



       ActivityManager.instance.PlayTimer();
       StartCoroutine(PlayHelpMePaintCorrectColor());
        // The blocker stays on until PlayPaintWhitColor finishes the spoken instruction.
        blocker.enabled = true;
        NextDrawing();
      
    }

    void Update()
    {
        if (isDrawing)
        {
            // The drawer reports a fraction, so 0.42 shows as 42 %. Any progress above zero hides
            // the painting hand hint.
            progressBar.SetProgress(drawer.progress * 100f);

            if (drawer.progress > 0)
            {
                handHindPaint.HideHand();
            }
        }
    }

    private void SetUpElementsUIChallenge()
    {
        var progressBarRT = progressBar.GetComponent<RectTransform>();
        
        //CONSTRAINTS BANNER
        var constraint = progressBar.transform.parent.gameObject.GetComponent<RectTransform>();
        // The bar takes the parent's width and an eighth of it as height, placed above centre; an
        // 800-wide parent gives 800 by 100 at y ≈ 551.7.
        progressBarRT.sizeDelta = new Vector2(constraint.rect.width, constraint.rect.width / 8f);
        progressBarRT.anchoredPosition = new Vector2(0f, constraint.rect.width / 1.45f);
        
        ViewManager.instance.ReviewSizeDevice();
        ViewManager.instance.bannerCompanion.ResizeUIElements();
    }

    void NextDrawing()
    {
        // The pen size for the current level is set before the drawing is prepared, and SetPenSize
        // initialises the drawer if needed.
        drawer.SetPenSize(levelsBS[levelId]);
        Drawing data = levels[levelId][drawingId];
       
        card.mainScript = this;
        
        card.SetParameters(data.id, data.card_id,GetAudioClipName(data.id));

        // The palette order is shuffled in place; color_id was fixed at construction, so the
        // target colour does not change.
        MathUtils.Shuffle(data.colors);
        
        // The "_fill" texture serves as the drawer's tester and highlight, and "_prefill" serves
        // as the outline, for example "sun_fill" and "sun_prefill".
        drawer.PrepareDrawing(textVfs.Get<Texture2D>(data.id + "_fill", true), textVfs.Get<Texture2D>(data.id + "_prefill", true));
        // The shape is tinted with the target palette colour through the color setter, so it is
        // not darkened.
        drawer.color = palette.colors[data.color_id].color;

        palette.LoadNamesColorsPalette();
        
        palette.GeneratePalette(data.color_id, data.colors.Length, data.colors,(() =>
        {
            StartCoroutine(StartDrawing());
        }),(() =>
        {
            
        })
            
            );

        isDrawing = true;

        
        // The first drawing skips this because PlayHelpMePaintCorrectColor already chains into
        // PlayPaintWhitColor. Later drawings start it here and keep it in coPaintWithColor so
        // StopMsgCompanion can stop it.
        if (begin)
        {
            begin = false;
        }
        else
        {
            coPaintWithColor = PlayPaintWhitColor();
            StartCoroutine(coPaintWithColor);
        }

        if (!handHint.showed)
        {
            StartCoroutine(handHint.ShowHandHint(1));
        }
    }
    
    public Drawer drawer;


    void Finish()
    {
        ActivityManager.instance.DisplayFinishView();
    }

    public Texture2D testLine;
    public Texture2D testFill;


    IEnumerator DrawingFinishCR()
    {
        // The bar step, card pop, full progress and fill happen at once; congratulations follow
        // after 0.5 s, and the next drawing comes 1.5 s later.
        ActivityManager.instance.bar.Increase();
        isDrawing = false;
        card.CardPop();
        progressBar.SetProgress(100f);
        drawer.FillAll();

        yield return new WaitForSeconds(0.5f);
        PlayCongratsSound();
        
        yield return new WaitForSeconds(1.5f);
      


        // After two drawings the level advances; for example, levelId 1 with drawingId 1 becomes
        // level 2 with drawing 0.
        drawingId++;
        if (drawingId == 2)
        {
            drawingId = 0;
            levelId++;
        }

        // Four levels exist, so reaching levelId 4 shows the finish view instead of another
        // drawing.
        if (levelId != 4)
        {
            NextDrawing();
        }
        else
        {
            Finish();
        }
        
    }

    IEnumerator StartDrawing()
    {
        // A 0.3 s pause comes before the drawing state is pushed; that state clears the canvas and
        // begins reading the mouse.
        yield return new WaitForSeconds(0.3f);
        drawer.GoDraw();
    }

    
    public K5_LVN_DCC_Scripts.ColorPalette palette;
    public K5_LVN_DCC_Scripts.Card card;
    
    private void PrepareInstructions()
    {
        // The clips are stored in a fixed order: index 0 is the intro and index 1 is the
        // paint-with-colour prompt used by the coroutines below.
        instructionsCompanion = new List<AudioClip>();

        AudioClip audio = textVfs.Get<AudioClip>("companion_intro_help_me_paint_correct_color", true);
        instructionsCompanion.Add(audio);
        audio = textVfs.Get<AudioClip>("companion_paint_with_color", true);
        instructionsCompanion.Add(audio);
    }
    

    IEnumerator PlayHelpMePaintCorrectColor()
    {
        audioSource.clip = instructionsCompanion[0];
        audioSource.Play();
        // The banner stays 2 s longer than the clip, while the chained prompt starts 0.5 s after
        // the clip ends.
        ViewManager.instance.bannerCompanion.SetDobleLineSize((DataManager.instance.GetTextActivities(audioSource.clip.name)));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2f, false);
        yield return new WaitForSeconds(audioSource.clip.length + 0.5f);
        StartCoroutine(PlayPaintWhitColor());
    }
    
    public IEnumerator coPaintWithColor; 
    IEnumerator PlayPaintWhitColor()
    {
        audioSource.clip = instructionsCompanion[1];
        audioSource.Play();
        // The banner joins the prompt text with the word for the correct colour, which is looked
        // up from the static clip held on ColorButton.
        ViewManager.instance.bannerCompanion.SetOneLine(DataManager.instance.GetTextActivities(audioSource.clip.name)+ " "+ DataManager.instance.GetTextWords(K5_LVN_DCC_Scripts.ColorButton.audioNameCorrectOption.name));
        ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2f, false);
        yield return new WaitForSeconds(audioSource.clip.length + 0.3f);
        audioSource.clip = K5_LVN_DCC_Scripts.ColorButton.audioNameCorrectOption;
        audioSource.Play();
        // Input is unblocked only after both the prompt and the colour name have started playing.
        blocker.enabled = false;
    }

    public void StopMsgCompanion()
    {
        audioSource.Stop();
        // Only the coroutine kept in coPaintWithColor can be stopped here; the audio is stopped in
        // every case.
        if (coPaintWithColor != null)
        {
            StopCoroutine(coPaintWithColor);
            Debug.Log("STOP");
        }
    }
    
    public void PlayCongratsSound()
    {
        ActivityManager.instance.NextCongrat();
        ActivityManager.instance.audioCompanion.Play();
    }
    
    
    AudioClip GetAudioClipName(string id)
    {
        // For example, "sun" loads the clip named "name_sun".
        return textVfs.Get<AudioClip>("name_" + id, true);
    }
    
}
