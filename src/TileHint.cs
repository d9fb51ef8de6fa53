/*
 * Marks an object with one hint identifier picked in the Inspector from a fixed list; the
 * component holds data only and runs no code.
 */
using UnityEngine;

public class TileHint : MonoBehaviour
{
    [SerializeField]
    public enum HINT_NAME
    {
        none,
        hint_bubble_tile_coin,
        hint_bubble_tile_portal_activity,
        hint_bubble_tile_portal_minigame,
        hint_naturalist_eggs,
        hint_inter_hot_air_balloon,
        hint_inter_park_swing,
        hint_inter_school,
        hint_intra_bullet_cannon,
        hint_intra_roller_coaster,
        hint_intra_tornado,
        hint_kinesthetic_athletics_rings,
        hint_kinesthetic_slide_helix,
        hint_linguistic_pergamine,
        hint_logical_calculator,
        hint_music_disc_player,
        hint_music_piano_floor,
        hint_music_speaker_dance,
        hint_naturalist_canoa,
        hint_question_mark,
        hint_tetrislogical_tetris_shape,
        hint_visual_atril,
        hint_visual_biped,
        hint_visual_jumper_splash,
        hint_tile_visual_paint_drops,
        hint_naturalist_leave_lagoon,
        hint_kinesthetic_pool_handles,
        hint_tile_letters_linguistic,
        hint_naturalist_telescope,
        hint_linguistic_pleiq_cubes,
    }

    /// <summary>
    /// Defaults to none, the enum's first value, until it is set in the Inspector.
    /// </summary>
    public HINT_NAME hintName;
}
