/*
 * Holds the Japanese display names of the rooms, keyed BG_01 to BG_08. A second class names the
 * extended stages BG_04 to BG_09.
 */
using UnityEngine;

public static class StageConstans
{

    //ステージ名

    public const string BG_01 = "さくらの部屋";

    public const string BG_02 = "廊下_南";

    public const string BG_03 = "広間";

    public const string BG_04 = "土間";

    public const string BG_05 = "庭";

    public const string BG_06 = "廊下_北";

    public const string BG_07 = "玄関";

    public const string BG_08 = "裏門";
}

///拡張系のステージ名
public static class StageConstansEx
{

    /// <summary>
    /// This class uses the same key names as StageConstans but holds different values, so BG_04
    /// here is not the room BG_04.
    /// </summary>
    public const string BG_04 = "アジア";

    public const string BG_05 = "アジアの建物";


    public const string BG_06 = "西洋";

    public const string BG_07 = "西洋の建物";

    public const string BG_08 = "和風";

    public const string BG_09 = "和風の建物";


}
