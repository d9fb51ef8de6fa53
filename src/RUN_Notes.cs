/*
 * Turns a randomly chosen song text into a row of hidden 3D letter words, one per note, and hands
 * them out one by one along the run. Init fills the note-to-letters table for the language, picks
 * the instrument clip, then builds the song, so it must run before any placement.
 * PutANoteAndObstacle attaches the next note, and maybe an obstacle, to each new chunk. PlayNote
 * plays a one-second slice of the instrument clip for a note name and records the hit.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class RUN_Notes : MonoBehaviour
{
    public enum INSTRUMENT
    {
        random,
        tube,
        orchestra,
        flute,
        accordeon

    }
    public INSTRUMENT instrument;
    /// <summary>
    /// Maps a note name to the letter prefabs that spell it. "#" maps to an empty array, so its
    /// object carries a collider but shows no letters.
    /// </summary>
    private Dictionary<string, GameObject[]> lettersNote3D = new Dictionary<string, GameObject[]>();
    /// <summary>
    /// Built notes in song order. noteCount marks the next one to place.
    /// </summary>
    private List<Transform> finalSongNotes3D = new List<Transform>();
    public Color emissionColor;
    public AudioSource musicPlayer;
    public List<TextAsset> playlist = new List<TextAsset>();

    /// <summary>
    /// How many notes have been handed out so far. It is never reset, so each song is placed only
    /// once.
    /// </summary>
    int noteCount;
    public void Init()
    {
        if(DataManager.lang == DataManager.LANGUAGE.ES)
        {
            GameObject d_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_d");
            GameObject o_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_o");
            GameObject r_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_r");
            GameObject e_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_e");
            GameObject m_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_m");
            GameObject i_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_i");
            GameObject f_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_f");
            GameObject a_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_a");
            GameObject s_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_s");
            GameObject l_es = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_l");

            // Spanish and the fallback branch both spell notes as solfège syllables (C is "do", G
            // is "sol"). English and Arabic use single note letters.
            lettersNote3D.Add("#", new GameObject[] { });
            lettersNote3D.Add("C", new[] { d_es, o_es });
            lettersNote3D.Add("D", new[] { r_es, e_es });
            lettersNote3D.Add("E", new[] { m_es, i_es });
            lettersNote3D.Add("F", new[] { f_es, a_es });
            lettersNote3D.Add("G", new[] { s_es, o_es, l_es });
            lettersNote3D.Add("A", new[] { l_es, a_es });
            lettersNote3D.Add("B", new[] { s_es, i_es });
        }
        else if (DataManager.lang == DataManager.LANGUAGE.EN ||
            DataManager.lang == DataManager.LANGUAGE.AR)
        {
            GameObject c_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_c");
            GameObject d_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_d");
            GameObject e_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_e");
            GameObject f_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_f");
            GameObject g_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_g");
            GameObject a_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_a");
            GameObject b_en = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_b");

            lettersNote3D.Add("#", new GameObject[] { });
            lettersNote3D.Add("C", new[] { c_en });
            lettersNote3D.Add("D", new[] { d_en });
            lettersNote3D.Add("E", new[] { e_en });
            lettersNote3D.Add("F", new[] { f_en });
            lettersNote3D.Add("G", new[] { g_en });
            lettersNote3D.Add("A", new[] { a_en });
            lettersNote3D.Add("B", new[] { b_en });
        }
        else //FOR OTHER LANG DEF ARE USE
        {
            GameObject d_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_d");
            GameObject o_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_o");
            GameObject r_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_r");
            GameObject e_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_e");
            GameObject m_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_m");
            GameObject i_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_i");
            GameObject f_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_f");
            GameObject a_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_a");
            GameObject s_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_s");
            GameObject l_other = ABManager.GetInstance().GetAsset<GameObject>("prefabs/letter/yellow_3d", "letter_l");

            lettersNote3D.Add("#", new GameObject[] { });
            lettersNote3D.Add("C", new[] { d_other, o_other });
            lettersNote3D.Add("D", new[] { r_other, e_other });
            lettersNote3D.Add("E", new[] { m_other, i_other });
            lettersNote3D.Add("F", new[] { f_other, a_other });
            lettersNote3D.Add("G", new[] { s_other, o_other, l_other });
            lettersNote3D.Add("A", new[] { l_other, a_other });
            lettersNote3D.Add("B", new[] { s_other, i_other });
        }
        if(instrument == INSTRUMENT.random)
        {
            // Flute is listed twice, so a random pick gives flute half the time. Tube is never
            // chosen this way.
            INSTRUMENT[] instrumentsRandom = new INSTRUMENT[]{
                INSTRUMENT.accordeon,
                INSTRUMENT.flute,
                INSTRUMENT.orchestra,
                INSTRUMENT.flute};
            instrument = instrumentsRandom[UnityEngine.Random.Range(0, instrumentsRandom.Length)];
        }

        // The instrument's enum name is used as the clip name in the notes folder.
        AudioClip musicClip = ABManager.GetInstance().GetAsset<AudioClip>
            ("scenes/game/k5_gme_run/sounds/notes", instrument.ToString());
        musicPlayer.clip = musicClip;

        CreateSong();
    }

    void CreateSong()
    {
        // Splitting on '\n' alone leaves '\r' on CRLF files, which is why every line is trimmed.
        // Trailing whitespace is removed first so a trailing newline does not yield an empty final line.
        string[] noteList = playlist[UnityEngine.Random.Range(0, playlist.Count)].text.TrimEnd().Split('\n');

        int i = 0;
        foreach (var item in noteList)
        {
            string note = item.Trim();
            // The first line holds the song speed, not a note. It is applied only when the game
            // asks for song speed, and skipped otherwise.
            if (i == 0)
            {
                if (K5_GME_RUN.instance.useSongSpeed)
                {
                    K5_GME_RUN.instance.speed = int.Parse(note);
                }
                i++;
                continue;
            }
            GameObject go = new GameObject();
            // Every line after the first must be a key of lettersNote3D (C–B or "#"); any other
            // value throws KeyNotFoundException.
            GameObject[] letters = lettersNote3D[note];
            float offX = 0;
            int letter_count = 0;

            List<Color> strongs = ViewManager.instance.GetStrongColors();
            Color color = strongs[UnityEngine.Random.Range(0, strongs.Count)];

            foreach (var item1 in letters)
            {

                GameObject letter = Instantiate(item1);
                letter.transform.SetParent(go.transform);
                letter.transform.localScale = Vector3.one;
                letter.transform.localRotation = Quaternion.Euler(0, 180, 0);
                // Centres the word on its parent one unit per letter. Two letters sit at -0.5 and
                // 0.5, three at -1, 0 and 1.
                offX = (letter_count - 0.5f * (letters.Length - 1));
                letter.transform.localPosition = new Vector3(offX, 0, 0);

                MeshRenderer mr = letter.GetComponent<MeshRenderer>();
                // If the random pick is blueStrong, the prefab's own material is kept unchanged.
                if (color != ViewManager.instance.blueStrong)
                {
                    mr.material.SetColor("_EmissionColor", emissionColor);
                    mr.material.color = color;
                }
                mr.shadowCastingMode = ShadowCastingMode.On;

                letter_count++;
            }
            // The trigger collider sits on the parent. Since the box is added before any mesh is
            // attached to the parent itself, its size comes from Unity's defaults.
            go.AddComponent<BoxCollider>().isTrigger = true;
            // i counts the speed line too, so this matches the final line of noteList. That object
            // is tagged "LastNote", all earlier ones "Note".
            go.tag = (i == noteList.Length - 1 ? "LastNote" : "Note");
            go.name = note;
            // Kept inactive and unparented until PutANoteAndObstacle places it.
            go.SetActive(false);
            finalSongNotes3D.Add(go.transform);
            i++;
        }
    }

    public void PutANoteAndObstacle(Transform theParentChunk)
    {
        if (noteCount < finalSongNotes3D.Count)
        {
            // Range(0,100) gives 0–99, so values 51–99 (49%) put the note on the +X side and the
            // rest on -X.
            int xSide = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;
            // Records the side of the first placed note; later notes leave it as it is.
            if (K5_GME_RUN.instance.firstNoteAtPosition == 0)
            {
                K5_GME_RUN.instance.firstNoteAtPosition = xSide;
            }
            finalSongNotes3D[noteCount].SetParent(theParentChunk);
            finalSongNotes3D[noteCount].localPosition =
                new Vector3(xSide * K5_GME_RUN.instance.sideStepSize, 1.2f, 0);
            finalSongNotes3D[noteCount].gameObject.SetActive(true);

            // The obstacle position depends on the prefab name, which GetObstacle copies onto the
            // clone. A box goes on the note's side 3.5 units back, a cone across from the note,
            // and anything else at the chunk's origin.
            Transform obstacle = K5_GME_RUN.instance.runObstacles.GetObstacle();
            if (obstacle != null)
            {
                obstacle.SetParent(theParentChunk);
                if (obstacle.name == "music_box")
                {
                    obstacle.localPosition = new Vector3(xSide * K5_GME_RUN.instance.sideStepSize, 0.5f, -3.5f);
                }
                else if (obstacle.name == "music_cone")
                {
                    obstacle.localPosition = new Vector3(-xSide * K5_GME_RUN.instance.sideStepSize, 0.5f, 0);
                }
                else
                {
                    obstacle.localPosition = new Vector3(0, 0, 0);
                }
            }

            noteCount++;
        }

    }

    public void PlayNote(string note)
    {
        // Each note starts at its own second in the instrument clip: C at 0 s up to B at 6 s.
        // Names outside C–B keep -1 and nothing happens.
        float offsetTime = -1;
        float soundDuration = 1;
        switch (note)
        {
            case "C": offsetTime = 0; break;
            case "D": offsetTime = 1; break;
            case "E": offsetTime = 2; break;
            case "F": offsetTime = 3; break;
            case "G": offsetTime = 4; break;
            case "A": offsetTime = 5; break;
            case "B": offsetTime = 6; break;
        }

        if (offsetTime >= 0)
        {
            // Checked before the increment, so the congrats sound plays on the first note and then
            // on every seventh (scores 0, 7, 14…).
            if (K5_GME_RUN.instance.score % 7 == 0)
            {
                K5_GME_RUN.instance.runWelveLor.PlayCongratsSound();
            }
            K5_GME_RUN.instance.score++;
            K5_GME_RUN.lastNote = note;
            ActivityManager.instance.SetOptionInCard(true, K5_GME_RUN.cards.UAC_OTLN.ToString(), note);
            ActivityManager.instance.AddAttempt(K5_GME_RUN.cards.UAC_OTLN.ToString(), note, true);
            musicPlayer.time = offsetTime;
            musicPlayer.Play();
            // Ends playback one second later on the audio DSP clock, so only that note's slice of
            // the clip is heard.
            musicPlayer.SetScheduledEndTime(AudioSettings.dspTime + soundDuration);
        }
    }

}
