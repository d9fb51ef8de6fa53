/*
 * Table of the context buttons, keyed by ButtonOptions. Each entry is a WelvelorUIButton record
 * holding the card code, color, shape sprite path, icon name, clip name and a sprite path.
 * WelvelorUIButton.PrepareButton looks up an entry here and passes its fields to SetButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

public class WelvelorButtonOptions
{
    /// <summary>
    /// Argument order is card, color as #RRGGBBAA hex, shape path, icon name, clip name, and last
    /// path. The record's id is set to the clip name. Every entry uses the circle shape.
    /// </summary>
    public static Dictionary<ButtonOptions, WelvelorUIButton> buttonOptions = new Dictionary<ButtonOptions, WelvelorUIButton>() {
        { ButtonOptions.UMBRELLA_BUTTON_OPTION, new WelvelorUIButton("UAC_RPCE", "#33D9A4FF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_umbrella", "umbrella", "sprites/icons/umbrella") },
        { ButtonOptions.COAT_BUTTON_OPTION, new WelvelorUIButton("UAC_RPCE", "#39D9FDFF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_shirt", "coat", "sprites/icons/shirt") },
        { ButtonOptions.BOOTS_BUTTON_OPTION, new WelvelorUIButton("UAC_RPCE", "#FD8687FF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_boot", "boots", "sprites/icons/boot") },
        { ButtonOptions.BOOK_BUTTON_OPTION, new WelvelorUIButton("UAC_RPE", "#F1C300FF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_book", "books", "sprites/icons/book") },
        { ButtonOptions.KITCHEN_BUTTON_OPTION, new WelvelorUIButton("UAC_RPE", "#39D9FDFF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_kitchen", "cutlery", "sprites/icons/kitchen") },
        { ButtonOptions.LIFESAVER_BUTTON_OPTION, new WelvelorUIButton("UAC_RPE", "#FD8687FF", WelveLorButtonShape.buttonShape[WelveLorButtonShape.shape.CIRCLE], "icon_context_lifesaver", "lifeguard", "sprites/icons/lifesaver") }
    };

}
