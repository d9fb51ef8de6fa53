/*
 * Inspector-editable pairing of a language with its on and off sprites.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UILanguageIcon
{
    public DataManager.LANGUAGE lang;
    public Sprite iconOn;
    public Sprite iconOff;
    public string ui18 = "ui_lang";
}
