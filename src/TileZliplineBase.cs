using UnityEngine;

/// <summary>
/// Marker only; TileZipline finds it by tag and reads its position.
/// </summary>
public class TileZliplineBase : MonoBehaviour
{
    /// <summary>
    /// ATENCIÓN PROGRAMADORES !! 
    /// ESTE SCRIPT NO EJECUTA ACCIONES, SOLO DEVUELVE DATOS DE ENTRADA... 
    /// LA ACCIÓN SE EJECUTA DESDE TileZipline.cs  !!
    /// </summary>
}
