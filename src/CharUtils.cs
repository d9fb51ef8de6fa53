/*
 * Maps acute-accented vowels of both cases to plain letters and returns every other character
 * unchanged, so 'é' gives 'e' but 'ã' or 'ç' stay as they are.
 */
using UnityEngine;

public class CharUtils
{
    public static char RemoveSimpleDiacritics(char c) {
        switch (c) {
            case 'á':
                c = 'a';
            break; 
            case 'Á':
                c = 'A';
            break;
            case 'É':
                c = 'E';
            break;
            case 'é':
                c = 'e';
            break;
            case 'Í':
                c = 'I';
            break;
            case 'í':
                c = 'i';
            break;
            case 'ó':
                c = 'o';
            break;
            case 'Ó':
                c = 'O';
            break;
            case 'ú':
                c = 'u';
            break;
            case 'Ú':
                c = 'U';
            break;
        }

        return c;
    }
}
