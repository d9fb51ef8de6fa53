/*
 * Numbers the worlds with explicit integer values, with None as 0.
 */
using UnityEngine;


public class WorldConstants {

    public enum WORLD
    {
        None =  0,
        PK_LIN_World = 1,
        PK_MAT_World = 2,
        PK_KIN_World = 3,
        PK_MUS_World = 4,
        PK_NAT_World = 5,
        PK_VIS_World = 6,
        PK_INTRA_World = 7,
        PK_INTER_World = 8
    }
}
