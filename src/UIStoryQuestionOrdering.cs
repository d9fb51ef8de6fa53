/*
 * Runs a story question where numbered cards are dragged onto option rows to put the options in
 * order. Start wires the drag callbacks, records the option slot positions in sortedPos, and
 * scatters the options. SetQuestion fills the cards and options for a question and asks it. While
 * a card is dragged, Update tracks which option is under it, and onRelease pairs card and option
 * both ways, swapping cards when the option is taken. Once every option holds a card the next
 * button turns on. TouchButtonNext then compares each option's index with its card's
 * numOrderSequence and runs Right or Wrong.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryQuestionOrdering : MonoBehaviour
{
    public RectTransform optionsContainer;
    public RectTransform cardsContainer;
    public Action onWrong;
    public Action onRight;

    private UICardOrderSequence[] cardsDrag;
    private UIOptionOrderSequence[] options;

    private UICardOrderSequence currentDrag;
    private UIOptionOrderSequence currentOption;

    private BestFitNormalizer normalizer = new BestFitNormalizer();
    public UIButtonNextStory buttonNext;
    public AudioSource audioSource;
    public AudioSource optionsAudioSource;
    public AudioSource wrongAudio;
    public AudioSource rightAudio;
    AudioClip wrongOptions;
    AudioClip introClip, introClip2;
    string introText, introText2;
    bool attempt1;

    /// <summary>
    /// One entry per direct child, in child order, holding the first T found on that child or below
    /// it. Later code pairs options and cards by these indices.
    /// </summary>
    private T[] GetChildComponentsInOrder<T>(Transform parent)
    {
        T[] components = new T[parent.childCount];
        for (int i = 0; i < parent.childCount; i++)
            components[i] = parent.GetChild(i).GetComponentInChildren<T>();
        return components;
    }
    /// <summary>
    /// Swaps both the slot a pair of options moves to and their index. Because index decides which
    /// card is correct, the correct answers swap along with the positions.
    /// </summary>
    private void SwapOption(UIOptionOrderSequence a, UIOptionOrderSequence b, bool swapCards = false)
    {

        Vector3 aTargetPos = a.targetPos;
        a.targetPos = b.targetPos;
        b.targetPos = aTargetPos;

        int aindex = a.index;
        a.index = b.index;
        b.index = aindex;
    }

    private Vector3[] sortedPos;
    public void DisorderOptions()
    {
        // Each option moves to the slot the permutation gives for its index, and it moves at once
        // instead of gliding. The log line reads the first four entries of the permutation.
        int[] perm = MathUtils.RandomPermut(options.Length);
        Debug.Log(perm[0] + " " + perm[1] + " " + perm[2] + " " + perm[3]);
        foreach (var option in options)
        {


            option.targetPos = sortedPos[perm[option.index]];
            option.transform.position = option.targetPos;
        }
    }

    public void OrderSequences()
    {
        foreach (var option in options)
        {
            // Reached only after every option's index has matched its card, so each option goes to
            // the slot whose number equals its index.
            option.targetPos = sortedPos[option.cardOrderSequence.numOrderSequence];
        }
    }
    public void TouchButtonNext()
    {
        bool allcorrect = true;
        foreach (var option in options)
        {
            // An option counts as correct when the card's numOrderSequence equals the option's
            // index. Options and their cards are marked, and everything is locked until Wrong
            // unlocks it.
            if (option.index != option.cardOrderSequence.numOrderSequence)
            {
                allcorrect = false;
                option.SetIncorrect();
                option.cardOrderSequence.SetIncorrect();
            }
            else option.SetCorrect();
            option.SetDisabled(true);
        }

        foreach (var drag in cardsDrag)
        {
            drag.enableDrag = false;
        }
        buttonNext.SetDisable();

        if (!allcorrect)
        {
            StartCoroutine(Wrong());
        }
        else StartCoroutine(Right());
    }
    IEnumerator Right()
    {
        audioSource.Stop();
        rightAudio.Play();
        OrderSequences();

        yield return new WaitForSeconds(4f);
        onRight();
    }
    IEnumerator Wrong()
    {

        // onWrong is called before any sound or banner. Cards stay on their options, so the player
        // can rearrange them after the pause.
        onWrong();

        wrongAudio.Play();

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(DataManager.instance.GetTextCompanion("companion_story_question_try_again"));
        ViewManager.instance.bannerCompanion.ShowMessage(0, false
        );
        audioSource.clip = wrongOptions;
        audioSource.Play();


        // Waits for the try-again clip plus one second before options and cards are re-enabled and
        // the question is asked again.
        yield return new WaitForSeconds(1 + audioSource.clip.length);
        foreach (var option in options)
        {
            option.SetNormal();
            option.SetDisabled(false);
        }
        foreach (var drag in cardsDrag)
        {
            drag.enableDrag = true;
            drag.SetNormal();
        }
        AskQuestion();
    }

    public void SetQuestion(Story.OrderingQuestion question, VFS audioVfs)
    {
        attempt1 = false;
        wrongOptions = audioVfs.Get<AudioClip>("companion_story_question_try_again", true);
        // Cards are fetched only if Start has not already done so, while options are always
        // fetched again.
        if (cardsDrag == null) cardsDrag = GetChildComponentsInOrder<UICardOrderSequence>(cardsContainer);
        options = GetChildComponentsInOrder<UIOptionOrderSequence>(optionsContainer);

        introClip = audioVfs.Get<AudioClip>("companion_story_question_ordering", true);
        introText = DataManager.instance.GetTextCompanion("companion_story_question_ordering");
        introClip2 = audioVfs.Get<AudioClip>("companion_story_question_ordering_2", true);
        introText2 = DataManager.instance.GetTextCompanion("companion_story_question_ordering_2");

        optionsContainer.GetComponent<StaticGridLayout>().Arrange();
        // The slots recorded on the first arrangement are reused, so later calls never measure
        // positions again.
        if (sortedPos == null)
        {
            sortedPos = new Vector3[options.Length];
            for (int i = 0; i < options.Length; i++)
                sortedPos[i] = options[i].targetPos = options[i].transform.position;
        }

        MathUtils.Shuffle(cardsDrag);
        // Needs at least question.options.Length cards and options. After the shuffle, card i
        // shows the label N minus i and has numOrderSequence i.
        for (int i = 0; i < question.options.Length; i++)
        {

            cardsDrag[i].transform.SetParent(cardsDrag[i].referenceSlot);
            cardsDrag[i].SetNormal();
            cardsDrag[i].enableDrag = true;
            cardsDrag[i].option = null;
            cardsDrag[i].SetNormal();
            cardsDrag[i].text.text = (question.options.Length - i).ToString();
            cardsDrag[i].numOrderSequence = i;
            cardsDrag[i].audioSource.clip = audioVfs.Get<AudioClip>(cardsDrag[i].text.text, true);

            options[i].text.text = LocalizedText.Prepare(question.options[i].text);
            options[i].audioSource = audioSource;
            options[i].clip = audioVfs.Get<AudioClip>(question.options[i].audioId, true);
            // Option i is correct with the card whose numOrderSequence is N-i-1, which shows the
            // label i+1. With 4 options, option 0 has index 3 and needs the card labelled 1.
            options[i].index = question.options.Length - i - 1;

            options[i].SetNormal();
            options[i].cardOrderSequence = null;
        }
        normalizer.Clear();
        foreach (var option in options)
        {
            normalizer.AddText(option.text);
        }

        DisorderOptions();
        AskQuestion();
    }

    private bool AllSelected()
    {
        foreach (var option in options)
        {
            if (option.cardOrderSequence == null) return false;
        }
        return true;
    }
    private void AskQuestion()
    {

        ViewManager.instance.bannerCompanion.PutInTop();
        ViewManager.instance.bannerCompanion.SetDobleLineSize(attempt1 ? introText2 : introText);
        ViewManager.instance.bannerCompanion.ShowMessage(0, false
        );
        audioSource.clip = attempt1 ? introClip2 : introClip;
        audioSource.Play();
    }

    private void Awake()
    {
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
        {
            // In landscape the options are inset by a quarter of the width on each side and the
            // cards by an eighth. For example, a width of 1600 gives insets of 400 and 200.
            float gap = DataManager.instance.width / 4f;
            optionsContainer.offsetMin = new Vector2(gap, optionsContainer.offsetMin.y);
            optionsContainer.offsetMax = new Vector2(-gap, optionsContainer.offsetMax.y);
            cardsContainer.offsetMin = new Vector2(gap / 2, cardsContainer.offsetMin.y);
            cardsContainer.offsetMax = new Vector2(-gap / 2, cardsContainer.offsetMax.y);
        }
    }

    void Start()
    {
        cardsDrag = GetChildComponentsInOrder<UICardOrderSequence>(cardsContainer);
        options = GetChildComponentsInOrder<UIOptionOrderSequence>(optionsContainer);


        foreach (UICardOrderSequence drag in cardsDrag)
        {
            drag.onDrag = () =>
            {
                currentDrag = drag;
                // The card's parent before the drag is kept so that release can put it, or a card
                // it displaces, back there.
                lastParent = drag.transform.parent;

                drag.transform.SetParent(this.transform);
                drag.audioSource.Play();
                Debug.Log("dragging");
            };
            drag.onRelease = () =>
            {
                if (currentOption)
                {
                    currentOption.SetPressed(false);
                    // On a drop onto an option that already holds a card, the two cards swap. Take
                    // card A on option X and card B on option Y, and drag A onto Y. X's link is
                    // cleared, B moves to A's old slot with its option set to X, and Y gets A. If
                    // A came from a reference slot, B returns there with no option.
                    if (currentDrag.option) currentDrag.option.cardOrderSequence = null;
                    if (currentOption.cardOrderSequence)
                    {
                        currentOption.cardOrderSequence.option = currentDrag.option;
                        if (currentOption.cardOrderSequence.option == null)
                            currentOption.cardOrderSequence.transform.SetParent(lastParent);
                        else
                        {
                            currentOption.cardOrderSequence.transform.SetParent(lastParent);
                            currentOption.cardOrderSequence.option.cardOrderSequence = currentOption.cardOrderSequence;
                        }
                    }
                    currentOption.cardOrderSequence = currentDrag;


                    currentDrag.transform.SetParent(currentOption.cardSlot);
                    currentDrag.option = currentOption;
                }
                else
                {
                    currentDrag.transform.SetParent(lastParent);
                }
                currentDrag = null;

                // The next button turns on only when every option has a card; nothing here turns
                // it off again.
                if (AllSelected()) buttonNext.SetEnable();

            };
        }
        optionsContainer.GetComponent<StaticGridLayout>().Arrange();

        sortedPos = new Vector3[options.Length];
        for (int i = 0; i < options.Length; i++)
            sortedPos[i] = options[i].targetPos = options[i].transform.position;

        DisorderOptions();
    }

    Transform lastParent = null;


    void Update()
    {

        normalizer.Update();

        if (currentDrag)
        {

            // First checks that the card is inside the options container, in the container's local
            // space. It then tests each option's rect in that option's own space; if the rects
            // overlap, the last option that matches wins.
            Vector3 relCardPosition = optionsContainer.transform.worldToLocalMatrix.MultiplyPoint(currentDrag.transform.position);

            UIOptionOrderSequence newOption = null;
            if (relCardPosition.x > optionsContainer.rect.xMin && relCardPosition.x < optionsContainer.rect.xMax &&
            relCardPosition.y > optionsContainer.rect.yMin && relCardPosition.y < optionsContainer.rect.yMax)
            {
                foreach (var option in options)
                {

                    if (option.GetComponent<RectTransform>().rect.Contains(option.transform.worldToLocalMatrix.MultiplyPoint(currentDrag.transform.position)))
                    {
                        newOption = option;
                    }
                }
            }
            if (newOption != currentOption)
            {

                if (currentOption) currentOption.SetPressed(false);
                currentOption = newOption;
                if (currentOption) currentOption.SetPressed(true);
            }
        }
    }
}
